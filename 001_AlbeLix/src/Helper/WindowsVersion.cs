/*
 * UnknownVersion is 0, which is also the enum's default value. The values jump from 11 to 24, so
 * the members are not contiguous.
 */
namespace AlbeLix.Helper
{
    public enum WindowsVersion
    {
        UnknownVersion = 0,
        Win98 = 1,
        WinME = 2,
        Win2000 = 3,
        WinNT = 4,
        WinServer2003 = 5,
        WinXP = 6,
        WinVista = 7,
        Win7 = 8,
        Win8 = 9,
        Win81 = 10,
        Win10 = 11,
        WinServer2016 = 24,
        WinServer2019 = 25,
        Win11 = 26,
        WinServer2022 = 27
    }
}
