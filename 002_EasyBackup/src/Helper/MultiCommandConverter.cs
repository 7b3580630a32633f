using System;
using System.Windows.Data;

namespace EasyBackup.Helper
{
    /// <summary>
    /// Used to pass multiple Binding values on to a single method
    /// </summary>
    public class MultiCommandConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a copy, so the command parameter does not share the array passed in.
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; nothing is written back.
            return null;
        }
    }
}
