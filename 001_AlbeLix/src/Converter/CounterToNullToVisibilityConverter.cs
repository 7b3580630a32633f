/*
 * Maps an int counter to Visibility: one value when the counter is 0 and another otherwise. The
 * pair is chosen by an int converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    [Obsolete("CounterToNullToVisibilityConverter is deprecated, please use VisibilityConverter instead.")]
    public class CounterToNullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility ifNull;
            Visibility visibility;

            // The parameter must be a boxed int; a string such as "2" from XAML throws on
            // unboxing. Null and any number outside 0 to 3 behave like case 0.
            switch (parameter == null ? 0 : (int) parameter)
            {
                case 0:
                    ifNull = Visibility.Visible;
                    visibility = Visibility.Collapsed;
                    break;
                case 1:
                    ifNull = Visibility.Visible;
                    visibility = Visibility.Hidden;
                    break;
                case 2:
                    ifNull = Visibility.Collapsed;
                    visibility = Visibility.Visible;
                    break;
                case 3:
                    ifNull = Visibility.Hidden;
                    visibility = Visibility.Visible;
                    break;
                default:
                    ifNull = Visibility.Visible;
                    visibility = Visibility.Collapsed;
                    break;
            }

            // Example: parameter 2 with value 0 gives Collapsed, and with value 5 gives Visible.
            // The value must also be a boxed int.
            Visibility result = (int) value == 0 ? ifNull : visibility;

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
