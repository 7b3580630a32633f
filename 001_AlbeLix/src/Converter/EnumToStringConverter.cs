/*
 * Turns an enum value into display text. With a string parameter it looks up a resource keyed
 * "parameter:MemberName"; otherwise, or if that resource is missing, it uses the member's
 * Description attribute, tried as a resource key first, and then the plain member name.
 * ConvertBack runs the same lookup for every member of the target type to find the one whose text
 * matches. At design time both directions return fixed values without reading resources.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using AlbeLix.Helper;

namespace AlbeLix.Converter
{
    /// <summary>
    /// Converts an Enum translated from a resource value
    /// </summary>
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DebugHelper.IsDesignTime())
                return "Enum";

            if (parameter is string param)
            {
                return TryGetResourceOrEnumValue(value, param);
            }

            return GetEnumValue(value);
        }

        private static object GetEnumValue(object value)
        {
            // Enum.GetName gives null for a value that is no declared member, so GetField throws
            // for undefined or combined flag values.
            var field = value.GetType().GetField(Enum.GetName(value.GetType(), value));
            var descriptions = (System.ComponentModel.DescriptionAttribute[]) field.GetCustomAttributes(
                typeof(System.ComponentModel.DescriptionAttribute), false);
            if (descriptions.Length > 0)
            {
                // When no resource has the description as its key, the description text itself is
                // shown.
                var res = (string)Application.Current.TryFindResource(descriptions[0].Description);
                return res ?? descriptions[0].Description;
            }
            return Enum.GetName(value.GetType(), value);
        }

        private static object TryGetResourceOrEnumValue(object value, string param)
        {
            // For example, parameter "Status" and member Running look up the key "Status:Running".
            var res = Application.Current.TryFindResource(param + ":" + Enum.GetName(value.GetType(), value));
            return res ?? GetEnumValue(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DebugHelper.IsDesignTime())
                return null;

            // Turns display text back by comparing it with each member's shown text, looked up
            // with the parameter prefix as in Convert.
            foreach (var en in Enum.GetValues(targetType))
            {
                if ((parameter is string param ? TryGetResourceOrEnumValue(en, param) : GetEnumValue(en)).Equals(value)) return en;
            }

            // When no member's text matches, the value is parsed as a member name, which throws if
            // it names none.
            return Enum.Parse(targetType, value.ToString());
        }
    }
}
