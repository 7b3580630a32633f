using System;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace AlbeLix.Converter
{
    /// <summary>
    /// Class converting multiple bindings to a string by string format.
    /// </summary>
    [ValueConversion(typeof(string[]), typeof(string))]
    public class MultiStringFormatConverter : IMultiValueConverter
    {

        /// <summary>
        /// Makes a string formatted with other values
        /// </summary>     
        /// <param name="values">Values to bind</param>
        /// <param name="targetType"> </param>
        /// <param name="parameter"> </param>
        /// <param name="culture">Language culture</param>
        /// <returns>Formatted string</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values must hold at least one entry, because an empty array makes this length -1 and
            // throws. Index 0 is the format string and the remaining entries fill its
            // placeholders.
            var arr = new object[values.Length - 1];
            var stringFormat = values[0] as string;
            // If the first value is not a string, the result is an empty string rather than an
            // error.
            if (stringFormat == null) return "";

            for (int i = 1; i < values.Length; i++)
            {
                arr[i - 1] = values[i];
            }
            // The placeholders are zero-based over the remaining values, so {"{0} of {1}", 3, 10}
            // gives "3 of 10". A placeholder index at or beyond the number of those values throws
            // FormatException.
            return string.Format(stringFormat, arr);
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
