/*
 * Selects the mapping VisibilityConverter applies. Members take implicit values from 0 in declared
 * order, so inserting a member shifts the value of every member after it. This matters wherever an
 * Option is stored or cast from an int.
 */
namespace AlbeLix.Converter
{
    public enum Option
    {
        ToBoolHidden,
        ToBoolCollapsed,
        ToInverseBoolHidden,
        ToInverseBoolCollapsed,
        ToCounterToNullHidden,
        ToCounterToNullCollapsed,
        ToCounterToNullVisible,
        ToNullHidden,
        ToNullCollapsed,
        ToNullVisible,
        ToNullOrEmptyHidden,
        ToNullOrEmptyCollapsed,
        ToNullOrWhitespaceHidden,
        ToNullOrWhitespaceCollapsed,
        ToInverseNullOrWhitespaceHidden,
        ToInverseNullOrWhitespaceCollapsed,
        ToInverseVisibilityHidden,
        ToInverseVisibilityCollapsed,
        ToCounterToOne,
        ToCounterToOneOrHigher,
        ToCounterToTwoOrHigher,
        ToNullVisibleElseCollapsed
    }
}
