using System;
using System.Windows.Data;

namespace EasyBackup.Model
{
    /// <summary>
    /// Drives radio-button style bindings: Convert is true when the bound value equals the
    /// parameter, e.g. Weekly against Weekly. ConvertBack writes the parameter back only when
    /// checked, and DoNothing otherwise.
    /// </summary>
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
      System.Globalization.CultureInfo culture)
        {
            if ((bool)value == false)
                return System.Windows.Data.Binding.DoNothing;

            return parameter;
        }
    }
}
