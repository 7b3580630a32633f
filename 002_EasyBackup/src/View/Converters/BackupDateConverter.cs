using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace EasyBackup.View.Converters
{
    /// <summary>
    /// True when the calendar day (values[0]) is one of the backup dates (values[1]).
    /// </summary>
    public class BackupDateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values[0] is DateTime day && values[1] is IEnumerable<DateTime> dates && dates.Contains(day.Date);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
