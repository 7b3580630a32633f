/*
 * Six rules, each pairing all or one with Visible, Collapsed or Hidden inputs.
 */
namespace AlbeLix.Converter
{
    public enum MultiVisibilityToVisibilityOption
    {
        VisibleWhenAllVisible = 0,
        VisibleWhenOneVisible = 1,
        VisibleWhenAllCollapsed = 2,
        VisibleWhenOneCollapsed = 3,
        VisibleWhenAllHidden = 4,
        VisibleWhenOneHidden = 5
    }
}
