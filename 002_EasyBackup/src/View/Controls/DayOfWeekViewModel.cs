/*
 * Holds one weekday's selection flag, short localised name and sort position; the name comes from
 * DayOfWeekPickerControl's static table, which must already be loaded when the constructor or
 * RefreshLanguage runs.
 */
using AlbeLix.ViewModels;
using System;

namespace EasyBackup.View.Controls
{
    public class DayOfWeekViewModel : BaseViewModel
    {
        private DayOfWeek _dayOfWeek;
        private int _order;
        private bool _isSelected;
        private string _abbreviatedDayName;

        public DayOfWeek DayOfWeek { get => _dayOfWeek; private set => SetProperty(ref _dayOfWeek, value); }
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        public string AbbreviatedDayName { get => _abbreviatedDayName; private set => SetProperty(ref _abbreviatedDayName, value); }
        public int Order { get => _order; private set => SetProperty(ref _order, value); }

        public DayOfWeekViewModel(DayOfWeek dayOfWeek, bool isSelected)
        {
            this.DayOfWeek = dayOfWeek;
            this.IsSelected = isSelected;
            this.AbbreviatedDayName = DayOfWeekPickerControl.GetAbbreviatedDayName(this.DayOfWeek);
        }

        public override string ToString()
        {
            return String.Format("{0} IsSelected: {1}", this.DayOfWeek, this.IsSelected);
        }

        public void RefreshLanguage()
        {
            this.AbbreviatedDayName = DayOfWeekPickerControl.GetAbbreviatedDayName(this.DayOfWeek);
        }

        public void UpdateFirstDayOfTheWeek(DayOfWeek dayOfWeek)
        {
            // Counts days from the given first day and wraps negative differences: Sunday (0) with
            // Monday (1) first gives -1 + 7 = 6, and Monday itself gives 0.
            var order = this.DayOfWeek - dayOfWeek;
            this.Order = order < 0 ? order + 7 : order;
        }
    }
}
