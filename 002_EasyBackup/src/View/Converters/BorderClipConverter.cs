/*
 * Multi-value converter that builds a frozen rounded-rectangle clip from a width, a height and a
 * corner radius, with a border thickness as an optional fourth value. Only the top-left corner
 * radius is used, as both the X and Y radius, so all four corners round alike.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace EasyBackup.View.Converters;

/// <summary>
///     Geometry-based rounded clip.
///     No Border is created, no decorators are altered.
/// </summary>
public class BorderClipConverter : IMultiValueConverter
{
    public object Convert(
        object[] values,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        // Expects width, height and corner radius in that order; any other count or type falls
        // through to UnsetValue.
        if (values.Length == 3 &&
            values[0] is double width &&
            values[1] is double height &&
            values[2] is CornerRadius radius)
        {
            // Early out: collapsed or invisible images → no clip
            if (width < double.Epsilon || height < double.Epsilon)
            {
                return Geometry.Empty;
            }

            var geometry = new RectangleGeometry(
                new Rect(0, 0, width, height),
                radius.TopLeft,
                radius.TopLeft);

            // Freezing makes the geometry read-only, so it can be shared and used across threads.
            geometry.Freeze();
            return geometry;
        }

        if (values.Length == 4 &&
            values[0] is double w &&
            values[1] is double h &&
            values[2] is CornerRadius outerRadius &&
            values[3] is Thickness thickness)
        {
            if (w < double.Epsilon || h < double.Epsilon)
            {
                return Geometry.Empty;
            }

            // optional inner radius logic
            outerRadius = new CornerRadius(outerRadius.TopLeft - thickness.Top);

            var geometry = new RectangleGeometry(
                new Rect(0, 0, w, h),
                outerRadius.TopLeft,
                outerRadius.TopLeft);

            geometry.Freeze();
            return geometry;
        }

        return DependencyProperty.UnsetValue;
    }

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
