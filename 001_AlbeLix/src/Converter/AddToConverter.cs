using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converts some DoubleValue by another double value using +
    /// </summary>
    public class AddToConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double addto;
            {
                // The parameter may be a string from XAML, written with a dot whatever the culture,
                // or a boxed double.
                if (parameter is string s)
                    addto = double.Parse(s, CultureInfo.InvariantCulture);
                else
                    addto = (double)parameter;
            }

            // The value must be a boxed double; an int or other type makes the cast throw.
            return (double)value + addto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
