/*
 * Names releases by their labels. The integer values rise strictly in declared order, so comparing
 * members with < or >= follows the declared order.
 */
namespace AlbeLix.Helper
{
    public enum Windows10Version
    {
        Win10_1507 = 10240,
        Win10_1511 = 10586,
        Win10_1607 = 14393,
        Win10_1703 = 15063,
        Win10_1709 = 16299,
        Win10_1803 = 17134,
        Win10_1809 = 17763,
        Win10_1903 = 18362,
        Win10_1909 = 18363,
        Win10_2004 = 19041,
        Win10_20H2 = 19042,
        Win10_21H1 = 19043,
        Win10_21H2 = 19044,
        Win10_22H2 = 19045
    }
}
