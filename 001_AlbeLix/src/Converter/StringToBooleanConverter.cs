using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace AlbeLix.Converter
{
    /// <summary>
    /// Converter that checks whether a string equals the converter parameter
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class StringToBooleanConverter : IValueConverter
    {

        /// <summary>
        /// Returns true when the value equals the parameter string.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {


            // Inside the designer, or if the design-mode check throws, the result is always true.
            if (Application.Current.MainWindow != null)
            {
                try
                {
                    var isDesignMode = DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow);
                    if (isDesignMode) return true;
                }
                catch (Exception)
                {
                    return true;
                    
                }
            }

            // A null value is never equal to the parameter, even when the parameter is null too.
            if (value == null) return false;
            // Both casts throw when value or parameter is not a string. The comparison is ordinal
            // and case-sensitive, so "Abc" does not match "abc".
            var strValue = (string)value;
            var parameterValue = (string)parameter;
            return strValue.Equals(parameterValue);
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
