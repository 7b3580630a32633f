/*
 * Lets radio buttons bind to one enum property. Each button passes a member name as parameter,
 * Convert reports whether the bound value equals that member, and ConvertBack writes that member
 * back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace AlbeLix.Converter
{
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            if (value == null)
                return DependencyProperty.UnsetValue;

            // Values that match no declared member, such as combined flags or out-of-range
            // numbers, give UnsetValue instead of false.
            if (!Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            // Throws if the parameter names no member of the value's enum type.
            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            return parameterValue.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            // Only a checked radio button writes its member back; an unchecked one leaves the value.
            return value is true ? Enum.Parse(targetType, parameterString) : Binding.DoNothing;
        }
    }
}
