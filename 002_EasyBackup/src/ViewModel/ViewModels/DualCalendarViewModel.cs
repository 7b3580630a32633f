/*
 * Holds the backup times that DualCalendar lists for the selected day. The calendar clears and
 * refills the collection, and its setter raises a change only when the whole collection is
 * replaced.
 */
using AlbeLix.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace EasyBackup.ViewModel.ViewModels
{
    class DualCalendarViewModel : BaseViewModel
    {
        private ObservableCollection<DateTime> _displayBackups = new ObservableCollection<DateTime>();

        public ObservableCollection<DateTime> DisplayBackups
        {
            get
            {
                return _displayBackups;
            }
            set
            {
                _displayBackups = value;
                InvokePropertyChanged("DisplayBackups");
            }
        }
    }
}
