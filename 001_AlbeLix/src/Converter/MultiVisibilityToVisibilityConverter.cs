/*
 * Combines several bound Visibility values into one Visibility for a WPF multi-binding. A
 * MultiVisibilityToVisibilityOption parameter chooses whether one value or all values must be
 * Visible, Collapsed or Hidden. Convert returns Visible in the designer, when the design-mode
 * check throws, and on empty input. Otherwise it takes a partial path when some binding is unset
 * and a full path over cast values. ConvertBack is unsupported, so bindings must be one-way.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter that evaluates how the visibility of an object should be presented
    /// </summary>
    [ValueConversion(typeof(Visibility[]), typeof(Visibility))]
    public class MultiVisibilityToVisibilityConverter : IMultiValueConverter
    {

        /// <summary>
        /// Combines visibility values using a MultiVisibilityToVisibilityOption.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fallback result for design mode, a failed design-mode check and null or empty input.
            var visibility = Visibility.Visible;

            // Without a main window the design-mode check is skipped and the values are evaluated
            // directly.
            if (Application.Current.MainWindow != null)
            {
                try
                {
                    var isDesignMode = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow);
                    if (isDesignMode) return visibility;
                }
                catch
                {
                    // An exception while checking design mode is swallowed, and the element stays
                    // visible.
                    return visibility;
                }
            }


            if (values == null || values.Length == 0) return visibility;
            // The direct cast means the parameter must be a boxed
            // MultiVisibilityToVisibilityOption. When it is absent, VisibleWhenAllCollapsed
            // applies.
            var multivisToVisOption = parameter != null
                ? (MultiVisibilityToVisibilityOption)parameter
                : MultiVisibilityToVisibilityOption.VisibleWhenAllCollapsed;

            //handle DependencyProperty.UnsetValue
            if (values.Any(c => c == DependencyProperty.UnsetValue))
            {
                // ReSharper disable once SwitchStatementMissingSomeCases
                switch (multivisToVisOption)
                {
                    // With an unset source only the one-of rules are evaluated, matching with
                    // Equals so unset entries never match. For example, {Hidden, UnsetValue} under
                    // VisibleWhenOneHidden gives Visible.
                    case MultiVisibilityToVisibilityOption.VisibleWhenOneVisible:
                        return values.Any(c => Visibility.Visible.Equals(c)) ? Visibility.Visible : Visibility.Collapsed;
                    case MultiVisibilityToVisibilityOption.VisibleWhenOneCollapsed:
                        return values.Any(c => Visibility.Collapsed.Equals(c)) ? Visibility.Visible : Visibility.Collapsed;
                    case MultiVisibilityToVisibilityOption.VisibleWhenOneHidden:
                        return values.Any(c => Visibility.Hidden.Equals(c)) ? Visibility.Visible : Visibility.Collapsed;
                    case MultiVisibilityToVisibilityOption.VisibleWhenAllVisible:
                    // Every other option, including the default VisibleWhenAllCollapsed and
                    // VisibleWhenAllHidden, returns Collapsed here, because an unset entry cannot
                    // satisfy an all-of rule.
                    default:
                        return Visibility.Collapsed;
                }
            }
            // Every entry must now be a Visibility; Cast is lazy, so a non-Visibility entry throws
            // when Any reaches it.
            var visibilities = values.Cast<Visibility>();
            switch (multivisToVisOption)
            {
                case MultiVisibilityToVisibilityOption.VisibleWhenOneVisible:
                    return visibilities.Any(c => c == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
                case MultiVisibilityToVisibilityOption.VisibleWhenAllCollapsed:
                    // All-of rules search for a counterexample. {Collapsed, Hidden} contains
                    // Hidden, so the result is Collapsed, while {Collapsed, Collapsed} gives
                    // Visible.
                    return visibilities.Any(c => c != Visibility.Collapsed) ? Visibility.Collapsed : Visibility.Visible;
                case MultiVisibilityToVisibilityOption.VisibleWhenOneCollapsed:
                    return visibilities.Any(c => c == Visibility.Collapsed) ? Visibility.Visible : Visibility.Collapsed;
                case MultiVisibilityToVisibilityOption.VisibleWhenAllHidden:
                    return visibilities.Any(c => c != Visibility.Hidden) ? Visibility.Collapsed : Visibility.Visible;
                case MultiVisibilityToVisibilityOption.VisibleWhenOneHidden:
                    return visibilities.Any(c => c == Visibility.Hidden) ? Visibility.Visible : Visibility.Collapsed;
                case MultiVisibilityToVisibilityOption.VisibleWhenAllVisible:
                default:
                    // Default covers VisibleWhenAllVisible and any unlisted enum value: {Visible,
                    // Hidden} gives Collapsed.
                    return visibilities.Any(c => c != Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Conversion back to source values is not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
