/*
 * Same scheme as the Windows 10 list: the values rise in declared order.
 */
namespace AlbeLix.Helper
{
    public enum Windows11Version
    {
        Win11_21H2 = 22000,
        Win11_22H2 = 22621,
        Win11_23H2 = 22631
    }
}
