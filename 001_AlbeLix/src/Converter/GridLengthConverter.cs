/*
 * Converts a double from the source into an absolute-pixel GridLength for a row or column size,
 * and turns it back into its numeric Value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace AlbeLix.Converter
{
    public class GridLengthConverter : IValueConverter
    {
        public GridLengthConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var doubleValue = (double) value;
            // The single-argument constructor makes a Pixel length; ConvertBack returns Value
            // whatever the unit, so a star length comes back as its factor.
            var length = new GridLength(doubleValue);
            return length;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((GridLength) value).Value;
        }
    }
}
