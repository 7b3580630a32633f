/*
 * Turns a control length into a corner radius of half that length, so a control 40 units high gets
 * a radius of 20 and its ends round into full semicircles.
 */
#nullable disable

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EasyBackup.View.Converters
{
    [ValueConversion(typeof(double), typeof(CornerRadius))]
    public class ControlLengthToCircularCornerRadiusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter picks the rounded side: Left rounds top-left and bottom-left, Right
            // rounds top-right and bottom-right, and All, any other value or no parameter rounds
            // all four corners.
            if (parameter is CornerRadiusPosition)
            {
                switch ((CornerRadiusPosition)parameter)
                {
                    case CornerRadiusPosition.Left:
                        return new CornerRadius((double)value / 2, 0, 0, (double)value / 2);
                    case CornerRadiusPosition.Right:
                        return new CornerRadius(0, (double)value / 2, (double)value / 2, 0);
                    case CornerRadiusPosition.All:
                    default:
                        return new CornerRadius((double)value / 2);
                }
            }

            return new CornerRadius((double)value / 2);
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
