#nullable disable

using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace EasyBackup.View.Converters;

/// <summary>
///     Converts a collection of bool values to a single result using And (&amp;&amp;).
/// </summary>
/// <seealso cref="System.Windows.Data.IMultiValueConverter"/>
[ValueConversion(typeof(bool[]), typeof(bool))]
public class MultiBooleanConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // In the designer the result is always true, and any failure in the design-mode check
            // also yields true.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return true;
            }
        }
        catch
        {
            return true;
        }

        if (values == null)
        {
            return false;
        }

        // A value that is not a bool, such as an unresolved binding's UnsetValue, counts as false.
        // An empty array yields true.
        return values.Select(x => x is true).ToArray().All(x => x);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
