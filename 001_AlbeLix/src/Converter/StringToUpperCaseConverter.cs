using System;
using System.Windows.Data;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter that makes a string uppercase
    /// </summary>
    public class StringToUpperCaseConverter : IValueConverter
    {

        /// <summary>
        /// Converts a string to upper case
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string) return (value as string).ToUpper(culture);
            return value;
        }


        /// <summary>
        /// Conversion back to source values is not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
