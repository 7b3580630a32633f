/*
 * Works out the date and time of the next scheduled backup from a job's period, its start date and
 * its hour and minute. All three periods first choose a base moment. That is the start date plus
 * the backup time if that moment is still in the future, otherwise tomorrow at the backup time.
 * Weekly and monthly schedules then move forward one day at a time from that base until the
 * weekday or day of month matches.
 */
namespace EasyBackup.Helpers
{
    using System;
    using System.Linq;
    using EasyBackup.Model;
    using EasyBackup.Model.Enums;

    internal static class BackupDateHelper
    {
        public static DateTime FindNextBackupDate(BackupCommandSettings settings)
        {
            // A BackupPeriod not matched by any case below returns today at midnight.
            var nextDate = DateTime.Today;
            var backupTime = new TimeSpan(settings.BackupHour, settings.BackupMinute, 0);

            switch (settings.BackupPeriod)
            {
                case Period.Daily:
                    // Example: the backup time is 20:00, there is no start date and it is now
                    // 10:00. The result is tomorrow at 20:00, not today, because the fallback
                    // always starts from Today.AddDays(1).
                    nextDate = GetStartDateOrNextDate(settings.StartingOn + backupTime, DateTime.Today.AddDays(1), backupTime);
                    break;

                case Period.Weekly:
                    var days = settings.BackupDays;
                    nextDate = FindNextDayOfWeek(days, GetStartDateOrNextDate(settings.StartingOn + backupTime, DateTime.Today.AddDays(1), backupTime));
                    break;

                case Period.Monthly:
                    var dayOfMonth = settings.MonthlyDay;
                    nextDate = FindNextDayOfMonth(dayOfMonth, GetStartDateOrNextDate(settings.StartingOn + backupTime, DateTime.Today.AddDays(1), backupTime));
                    break;
            }

            return nextDate;
        }

        private static DateTime GetStartDateOrNextDate(DateTime? startingOn, DateTime nextDateTime, TimeSpan ts)
        {
            // A start date that is null or not later than DateTime.Now is ignored, and the
            // caller's next-day value is used instead.
            if (startingOn.HasValue && startingOn.Value > DateTime.Now)
            {
                return startingOn.Value;
            }
            else
            {
                return nextDateTime += ts;
            }
        }

        private static DateTime FindNextDayOfWeek(System.Collections.Generic.List<DayOfWeek> days, DateTime startDate)
        {
            var startDayOfWeek = startDate.DayOfWeek;
            // The earliest selected weekday on or after the base weekday is taken. If there is
            // none, the search wraps to the earliest selected weekday of the following week.
            // Example: the base is Friday and the days are {Monday, Wednesday}. No day is at or
            // after Friday, so Monday is chosen and the loop adds three days.
            var laterDays = days.Where(x => x >= startDayOfWeek);
            // With an empty list, DefaultIfEmpty yields DayOfWeek's default, Sunday, so the result
            // is the next Sunday on or after the base.
            var day = laterDays.Any() ? laterDays.Min() : days.DefaultIfEmpty().Min();
            while (startDate.DayOfWeek != day)
            {
                startDate = startDate.AddDays(1);
            }

            return startDate;
        }

        private static DateTime FindNextDayOfMonth(int dayOfTheMonth, DateTime startDate)
        {
            // The loop keeps the base time of day and only advances the date. A day such as 31 is
            // reached only in a month that has it.
            while (startDate.Day != dayOfTheMonth)
            {
                startDate = startDate.AddDays(1);
            }

            return startDate;
        }
    }
}
