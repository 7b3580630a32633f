/*
 * Maps a calendar column index to an upper-case abbreviated day name. The index is shifted by the
 * first day of the week, taken from a second binding value or, failing that, from the culture.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EasyBackup.View.Converters;

public sealed class CalendarDayNameConverter : IMultiValueConverter
{
    public object Convert(
        object[] values,
        Type targetType,
        object parameter,
        CultureInfo culture)
    {
        if (values == null || values.Length == 0)
        {
            return DependencyProperty.UnsetValue;
        }

        // --------------------
        // Day index (0…6)
        // --------------------
        if (values[0] is not int dayIndex)
        {
            return DependencyProperty.UnsetValue;
        }

        var names = culture?.DateTimeFormat?.AbbreviatedDayNames;
        if (names == null || names.Length == 0)
        {
            return DependencyProperty.UnsetValue;
        }

        // --------------------
        // Optional FirstDayOfWeek
        // --------------------
        var firstDayOfWeek =
            values.Length > 1 && values[1] is DayOfWeek dow
                ? dow
                : culture!.DateTimeFormat.FirstDayOfWeek;

        // With an English culture and Monday first, index 0 gives (0 + 1) % 7 = 1, which is Mon
        // and is returned as MON; index 6 wraps to 0, which is Sun.
        var dayNameIndex = (dayIndex + (int)firstDayOfWeek) % names.Length;
        return names[dayNameIndex].ToUpper();
    }

    public object[] ConvertBack(
        object value,
        Type[] targetTypes,
        object parameter,
        CultureInfo culture)
    {
        // Not needed and intentionally unsupported
        return null;
    }
}
