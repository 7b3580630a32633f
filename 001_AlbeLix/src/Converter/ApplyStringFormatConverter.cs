using System;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace AlbeLix.Converter
{

    /// <summary>
    /// Converter for applying a string format on a value.
    /// </summary>
    [ValueConversion(typeof(object[]), typeof(string))]
    public class ApplyStringFormatConverter : IMultiValueConverter
    {

        #region Implementation of IMultiValueConverter

        /// <summary>
        /// Convert. The value is considered in first position, the format string in second position.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A single value is converted straight to the target type with no format applied, and
            // it throws if the value is not convertible.
            if (values.Length == 1)
            {
                return System.Convert.ChangeType(values[0], targetType, culture);
            }
            else if (values.Length >= 2 && values[0] is IFormattable)
            {
                // Index 0 holds the value and index 1 holds the format. The cast throws if the
                // format is not a string, and a null format gives the default formatting.
                return (values[0] as IFormattable).ToString((string) values[1], culture);
            }

            // When the first value does not implement IFormattable, or when there are no values at
            // all, the result is null.
            return null;
        }

        /// <summary>
        /// Conversion is not supported.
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

        #endregion
    }

}
