using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Data;
using AlbeLix.Helper;

// ReSharper disable once CheckNamespace
namespace AlbeLix.Converter
{

    /// <summary>
    /// Converter for converting enum values with description
    /// </summary>
    public class StringToEnumConverter : IValueConverter
    {
        #region Overrides of IValueConverter

        /// <summary>
        /// Converts an enum value to the Desciption attribute if that exists, otherwise to the Name
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (DebugHelper.IsDesignTime()) return value;
            // The value must be a defined enum member. A null value, a value that is not an enum,
            // or an undefined number such as a flags combination makes the lookup throw.
            return GetDescriptionFromEnumValue(value);
        }


        private static object GetDescriptionFromEnumValue(object value)
        {
            // The field is found by the member name. When two members share a numeric value,
            // Enum.GetName returns only one of their names.
            FieldInfo field = value.GetType().GetField(Enum.GetName(value.GetType(), value));
            var attribute = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attribute != null && attribute.Length > 0)
            {
                // Only the first DescriptionAttribute is used.
                return attribute[0].Description;
            }
            // Without a description the member name is the label.
            return Enum.GetName(value.GetType(), value);
        }



        /// <summary>
        /// Converts the Description attribute back to an enum value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (DebugHelper.IsDesignTime()) return value;
            // Each member is matched by its label, that is, its description or else its name. When
            // two members have the same label, the first in GetValues order wins.
            foreach (object enumValue in Enum.GetValues(targetType))
            {
                if (GetDescriptionFromEnumValue(enumValue).Equals(value))
                {
                    return enumValue;
                }
            }
            // If no label matches, the text is parsed as a member name or a number, and unknown
            // text throws. A null value throws before this point, at the Equals call.
            return Enum.Parse(targetType, value.ToString());
        }

        #endregion
    }
}
