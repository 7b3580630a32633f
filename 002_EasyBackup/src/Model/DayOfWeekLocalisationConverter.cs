/*
 * Turns a DayOfWeek value into its day name for display, using the current thread culture rather
 * than the culture argument; string input gives null and converting back always gives null.
 */
using AbDefault;
using System;
using System.Globalization;
using System.Windows.Data;

namespace EasyBackup.Model
{
    public class DayOfWeekLocalisationConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value is string)
                return null;
            DayOfWeek day = (DayOfWeek)value;
            return DateTimeFormatInfo.CurrentInfo.GetDayName(day);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
