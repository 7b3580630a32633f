/*
 * Radio-button style binding converter: Convert returns true only when the bound value equals the
 * converter parameter. ConvertBack returns DoNothing for unchecked, so clearing one option leaves
 * the source unchanged, and returns the parameter for checked.
 */
using System;
using System.Windows.Data;

namespace EasyBackup.ViewModel.ViewModels
{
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
                        // Casting assumes the target sends a bool; a null or non-bool value makes
                        // the cast throw.
                        if ((bool) value == false)
                            return System.Windows.Data.Binding.DoNothing;
                        
                        return parameter;
                }
    }
}
