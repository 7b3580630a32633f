/*
 * A picker that edits a nullable date through three scrollable lists: days, localized month names
 * and years, each selected through an index property. The selected parts are kept in three 1-based
 * fields. Changing any index rebuilds the valid days, clamps the day and writes a new
 * SelectedDate. A change to SelectedDate flows back through OnSelectedDateChanged into
 * SetIndicesFromDate. Two flags stop this round trip from looping: _isUpdatingDate marks a date
 * the picker wrote itself, and _isUpdatingIndices marks indices being set from the date.
 */
using System;
using System.Windows;
using AbDefault;
using EasyBackup.Helpers;
using System.Collections.Generic;
using System.Linq;
using AbLanguage.Model;

namespace EasyBackup.View.Controls
{
    public class ScrollableDatePicker : BasePickerButton
    {
        /// <summary>
        /// Hides the base SelectedDate with its own registration. The default is the date taken
        /// when the property is registered rather than null, which the constructor relies on when
        /// it reads SelectedDate.Value.
        /// </summary>
        public new static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register(nameof(SelectedDate), typeof(DateTime?),
                typeof(ScrollableDatePicker),
                new PropertyMetadata(DateTime.Today, OnSelectedDateChanged));

        /// <summary>
        /// Both year counts are relative to the current year, and changing either one rebuilds the
        /// year list. With the defaults of 0 and 2, the list runs from the current year to two
        /// years ahead.
        /// </summary>
        public static readonly DependencyProperty PastYearCountProperty =
            DependencyProperty.Register(nameof(PastYearCount), typeof(int),
                typeof(ScrollableDatePicker), new PropertyMetadata(0, OnYearRangeChanged));

        public static readonly DependencyProperty FutureYearCountProperty =
            DependencyProperty.Register(nameof(FutureYearCount), typeof(int),
                typeof(ScrollableDatePicker), new PropertyMetadata(2, OnYearRangeChanged));

        private int _selectedDay;
        private int _selectedMonth;
        private int _selectedYear;
        /// <summary>
        /// Set by UpdateSelectedDate and cleared in OnSelectedDateChanged, so SetIndicesFromDate
        /// skips the date the picker has just written.
        /// </summary>
        private bool _isUpdatingDate;
        /// <summary>
        /// True while SetIndicesFromDate assigns the index properties, so their setters don't write
        /// SelectedDate back.
        /// </summary>
        private bool _isUpdatingIndices;
        private IEnumerable<string> _months;
        private IEnumerable<int> _days;
        private IEnumerable<int> _years;

        public ScrollableDatePicker()
        {
            // Follows the language only while shown, so a closed view's picker can be collected.
            Loaded += (s, e) => AbstractApplication.Language.LanguageChanged += OnLanguageChanged;
            Unloaded += (s, e) => AbstractApplication.Language.LanguageChanged -= OnLanguageChanged;

            UpdateMonths();

            _selectedDay = SelectedDate.Value.Day;
            _selectedMonth = SelectedDate.Value.Month;
            _selectedYear = SelectedDate.Value.Year;
            UpdateYears(_selectedYear);

            SetIndicesFromDate();
        }

        public new DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public int PastYearCount
        {
            get => (int)GetValue(PastYearCountProperty);
            set => SetValue(PastYearCountProperty, value);
        }

        public int FutureYearCount
        {
            get => (int)GetValue(FutureYearCountProperty);
            set => SetValue(FutureYearCountProperty, value);
        }

        public IEnumerable<string> Months
        {
            get => _months;
            private set => SetProperty(ref _months, value);
        }

        public IEnumerable<int> Days
        {
            get => _days;
            private set => SetProperty(ref _days, value);
        }

        public IEnumerable<int> Years
        {
            get => _years;
            private set => SetProperty(ref _years, value);
        }

        public int SelectedMonthIndex
        {
            get => NumberToIndex(_selectedMonth);
            set
            {
                // Index 0 is January. For example, moving from day 31 to index 1 in a leap year
                // sets month 2, UpdateDays clamps the day to 29, and the new date falls on day 29.
                // UpdateDays must run first, because the DateTime constructor throws for a day
                // past the end of the month.
                if (SetProperty(ref _selectedMonth, value + 1))
                {
                    UpdateDays(_selectedYear, _selectedMonth);
                    UpdateSelectedDate();

                    // _selectedDay is 1-based, while SelectedDayIndex is 0-based, so no need to call UpdateSelectedDate
                    SelectedDayIndex = NumberToIndex(_selectedDay);
                }
            }
        }

        public int SelectedDayIndex
        {
            get => NumberToIndex(_selectedDay);
            set
            {
                if (SetProperty(ref _selectedDay, value + 1))
                {
                    UpdateSelectedDate();
                }
            }
        }

        public int SelectedYearIndex
        {
            get => YearToYearIndex(_selectedYear);
            set
            {
                // The index is mapped through the current Years list, so Years must already
                // contain the year being selected.
                if (SetProperty(ref _selectedYear, Years.ElementAt(value)))
                {
                    UpdateDays(_selectedYear, _selectedMonth);
                    UpdateSelectedDate();

                    // _selectedDay is 1-based, while SelectedDayIndex is 0-based, so no need to call UpdateSelectedDate
                    SelectedDayIndex = NumberToIndex(_selectedDay);
                }
            }
        }

        /// <summary>
        /// Rebuilds Days for the given month and year, for example 28 entries for a February
        /// outside a leap year.
        /// </summary>
        private void UpdateDays(int year, int month)
        {
            int numberOfDays = DateTime.DaysInMonth(year, month);

            Days = Enumerable.Range(1, numberOfDays);

            //Setting the SelectedDayIndex will update the SelectedDate, which will return a new DateTime, hence
            //setting '_selectedDay' is enough.
            _selectedDay = Math.Min(_selectedDay, numberOfDays);
            RaisePropertyChanged(nameof(SelectedDayIndex));
        }

        private void UpdateMonths()
        {
            // Month names come from the culture of the current language, which is why
            // OnLanguageChanged calls this again to refresh the list.
            Months = Enumerable
                     .Range(1, 12)
                     .Select(m => Language.GetEquivalentCulture().DateTimeFormat.GetMonthName(m));
        }

        private void UpdateYears(int? year = null)
        {
            year = year ?? _selectedYear;

            // For a current year Y, the default counts 0 and 2, and a selected year of Y-3, from
            // is Y-3 and to is Y+2, so six years are listed. _selectedYear is then clamped into
            // that range, and SelectedYearIndex is notified if it moved.
            var currentYear = DateTime.Now.Year;
            int from = Math.Min(year.Value, currentYear - PastYearCount);
            int to = Math.Max(year.Value, currentYear + FutureYearCount);

            Years = Enumerable.Range(from, to - from + 1);

            int clampedSelectedYear = MathHelper.Clamp(_selectedYear, from, to);
            if (clampedSelectedYear != _selectedYear)
            {
                _selectedYear = clampedSelectedYear;
                RaisePropertyChanged(nameof(SelectedYearIndex));
            }
        }

        private void SetIndicesFromDate()
        {
            // For a null date this returns early and leaves the lists and indices as they were.
            if (_isUpdatingDate || !SelectedDate.HasValue)
            {
                return;
            }

            // Days and Years are rebuilt for the new date before the indices are set, so the index
            // setters find the target year in Years and a valid day count.
            DateTime selectedDate = SelectedDate.Value;
            UpdateDays(selectedDate.Year, selectedDate.Month);
            UpdateYears(selectedDate.Year);

            _isUpdatingIndices = true;
            SelectedYearIndex = YearToYearIndex(selectedDate.Year);
            SelectedMonthIndex = NumberToIndex(selectedDate.Month);
            SelectedDayIndex = NumberToIndex(selectedDate.Day);
            _isUpdatingIndices = false;
        }

        private void UpdateSelectedDate()
        {
            if (_isUpdatingIndices)
            {
                return;
            }

            _isUpdatingDate = true;
            // The time is set to local midnight, so once the user changes any part, the time of
            // day on an incoming date is dropped.
            SelectedDate = new DateTime(_selectedYear, _selectedMonth, _selectedDay, 0, 0, 0, DateTimeKind.Local);
        }

        /// <summary>
        /// Converts a 1-based day or month to a 0-based list index, so day 1 becomes index 0.
        /// </summary>
        private int NumberToIndex(int number)
        {
            return number - 1;
        }

        private int YearToYearIndex(int year)
        {
            // Returns the position of the year in the current Years list.
            return Years.IndexOf(year);
        }

        private void OnLanguageChanged(LanguageMeta newLanguage)
        {
            UpdateMonths();
        }

        private static void OnSelectedDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var datePicker = (ScrollableDatePicker)d;
            datePicker.SetIndicesFromDate();
            // Cleared only after SetIndicesFromDate, so a change the picker caused itself is
            // skipped there while later outside changes still update the indices.
            datePicker._isUpdatingDate = false;
        }

        private static void OnYearRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ScrollableDatePicker)d).UpdateYears();
        }
    }
}
