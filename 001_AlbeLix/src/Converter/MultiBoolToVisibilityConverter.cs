/*
 * Combines several bound boolean values into one Visibility for a WPF multi-binding. The
 * MultiBoolToVisibilityOption parameter chooses between one-of and all-of rules. Convert returns
 * Visible in the designer, when the design-mode check throws, and on empty input. Otherwise it
 * takes a tolerant path when some binding is unset and a strict bool path when none is.
 * ConvertBack is unsupported, so bindings must be one-way.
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
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class MultiBoolToVisibilityConverter : IMultiValueConverter
    {

        /// <summary>
        /// Formats a boolean value using a MultiBoolToVisibilityOption.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible is the fallback result for design mode, a failed design-mode check and null
            // or empty input.
            var visibility = Visibility.Visible;

            // Without a main window the design-mode check is skipped and the real values are
            // evaluated.
            if (Application.Current.MainWindow != null)
            {
                try
                {
                    var isDesignMode = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow);
                    if (isDesignMode) return visibility;
                }
                catch
                {
                    // Any exception from the design-mode check also yields Visible instead of
                    // reaching the binding.
                    return visibility;
                }
            }


            if (values == null || values.Length == 0) return visibility;
            // The direct cast means the parameter must be a boxed MultiBoolToVisibilityOption,
            // since any other type throws. Without a parameter the rule is VisibleWhenOneFalse.
            var multiBoolToVisibilityOption = parameter != null
                ? (MultiBoolToVisibilityOption)parameter
                : MultiBoolToVisibilityOption.VisibleWhenOneFalse;

            //handle DependencyProperty.UnsetValue
            if (values.Any(c => c == DependencyProperty.UnsetValue))
            {
                // Some source is unset, so values are compared with Equals instead of being cast,
                // and an unset entry counts as neither true nor false. For example, {true,
                // UnsetValue} under VisibleWhenAllTrue finds no false and returns Visible.
                switch (multiBoolToVisibilityOption)
                {
                    case MultiBoolToVisibilityOption.VisibleWhenOneFalse:
                        return values.Any(c => false.Equals(c)) ? Visibility.Visible : Visibility.Collapsed;
                    case MultiBoolToVisibilityOption.VisibleWhenOneTrue:
                        return values.Any(c => true.Equals(c)) ? Visibility.Visible : Visibility.Collapsed;
                    case MultiBoolToVisibilityOption.VisibleWhenAllFalse:
                        return values.Any(c => true.Equals(c)) ? Visibility.Collapsed : Visibility.Visible;
                    case MultiBoolToVisibilityOption.VisibleWhenAllTrue:
                    default:
                        return values.Any(c => false.Equals(c)) ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            // Cast is lazy, so an entry that is not a bool throws only when Any enumerates it.
            var bools = values.Cast<bool>();
            switch (multiBoolToVisibilityOption)
            {
                case MultiBoolToVisibilityOption.VisibleWhenOneFalse:
                    return bools.Any(c => c == false) ? Visibility.Visible : Visibility.Collapsed;
                case MultiBoolToVisibilityOption.VisibleWhenOneTrue:
                    return bools.Any(c => c == true) ? Visibility.Visible : Visibility.Collapsed;
                case MultiBoolToVisibilityOption.VisibleWhenAllFalse:
                    return bools.Any(c => c == true) ? Visibility.Collapsed : Visibility.Visible;
                case MultiBoolToVisibilityOption.VisibleWhenAllTrue:
                default:
                    // Default covers VisibleWhenAllTrue and any other enum value: {true, false}
                    // gives Collapsed.
                    return bools.Any(c => c == false) ? Visibility.Collapsed : Visibility.Visible;              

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
