/*
 * Lists four ways several bool inputs can decide visibility.
 */
namespace AlbeLix.Converter
{
    public enum MultiBoolToVisibilityOption
    {
        VisibleWhenAllFalse = 0,
        VisibleWhenAllTrue = 1,
        VisibleWhenOneTrue = 2,
        VisibleWhenOneFalse = 3
    }
}
