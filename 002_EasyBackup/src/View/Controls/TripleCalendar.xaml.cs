/*
 * Shows three month calendars side by side, so the user can choose a backup to restore from the
 * timestamps found in the backup folders on the configured drive. The constructor gathers these
 * timestamps into a list and a timestamp-to-path map. It then centres the display on the latest
 * month and preselects the latest backup. SyncCalenders keeps the months consecutive when the left
 * or right calendar is moved. SelectionChanged writes the chosen day's backups, path and date into
 * the RestoreBackupViewModel that every handler relies on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EasyBackup.Helpers;
using EasyBackup.ViewModel.Commands;
using EasyBackup.ViewModel.ViewModels;
using ZetaLongPaths;

namespace EasyBackup.View.Controls
{
    public partial class TripleCalendar : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds the day part of each backup timestamp and is filled once in the constructor from
        /// _highlightDates.
        /// </summary>
        public static readonly DependencyProperty BackupDatesProperty = DependencyProperty.Register(
                                                                                                    nameof(BackupDates),
                                                                                                    typeof(ObservableCollection<DateTime>),
                                                                                                    typeof(TripleCalendar),
                                                                                                    new PropertyMetadata(default(ObservableCollection<DateTime>)));

        /// <summary>
        /// The drive root with a trailing backslash, used as the base when combining the folder
        /// names read from the config.
        /// </summary>
        private readonly string _backupDrive;
        private readonly RestoreBackupViewModel _restoreBackupViewModel;
        /// <summary>
        /// Every backup timestamp found, including its time of day. Duplicates are kept here,
        /// unlike in _dateToPathMap.
        /// </summary>
        private readonly List<DateTime> _highlightDates = new List<DateTime>();
        /// <summary>
        /// Maps a timestamp to the first folder path seen for it. A later path with the same
        /// timestamp is skipped.
        /// </summary>
        private readonly Dictionary<DateTime, string> _dateToPathMap = new Dictionary<DateTime, string>();

        /// <summary>
        /// Set while a left or right move is being copied to the other calendars. When that copy
        /// re-enters SyncCalenders for the opposite outer calendar, the flag is found set and only
        /// cleared, so nothing moves twice.
        /// </summary>
        private bool _alreadyModified;
        public ObservableCollection<DateTime> BackupDates
        {
            get => (ObservableCollection<DateTime>)GetValue(BackupDatesProperty);
            set => SetValue(BackupDatesProperty, value);
        }

        #endregion

        #region Constructors

        public TripleCalendar(BackupCommand backup, object viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;

            _restoreBackupViewModel = viewModel as RestoreBackupViewModel;
            _backupDrive = backup.Settings.Drive.EnsureTrailingBackslash();
            LeftHighlightCalendar.IsTodayHighlighted = false;
            RightHighlightCalendar.IsTodayHighlighted = false;
            MiddleHighlightCalendar.IsTodayHighlighted = false;

            // Highlights are added only when all four folder names can be read from the drive's
            // config. Otherwise no backup dates are shown.
            if (DateFolderHelper.GetFolderNamesFromConfig(_backupDrive, out var latestRegular, out var firstOfMonth, out var firstOfYear, out var firstOfDecade))
                AddHighlightDatesForBackupFolders(latestRegular, firstOfMonth, firstOfYear, firstOfDecade);

            // The handlers are attached before the display and selected dates below are assigned,
            // so those assignments already run SyncCalenders and SelectionChanged.
            LeftHighlightCalendar.DisplayDateChanged += SyncCalenders;
            LeftHighlightCalendar.SelectedDatesChanged += SelectionChanged;

            RightHighlightCalendar.DisplayDateChanged += SyncCalenders;
            RightHighlightCalendar.SelectedDatesChanged += SelectionChanged;

            MiddleHighlightCalendar.DisplayDateChanged += SyncCalenders;
            MiddleHighlightCalendar.SelectedDatesChanged += SelectionChanged;

            // Cleared even when no backups are found, so the list holds nothing unless the latest
            // backup is preselected below.
            _restoreBackupViewModel.DisplayBackups.Clear();

            if (_highlightDates.Any())
            {
                // The latest timestamp decides the months shown: a latest backup in May puts April
                // on the left, May in the middle and June on the right.
                var latestDate = _highlightDates.OrderByDescending(d => d).FirstOrDefault();

                MiddleHighlightCalendar.DisplayDate = latestDate;
                BackupDates = new ObservableCollection<DateTime>(_highlightDates.Select(c => c.Date));

                LeftHighlightCalendar.DisplayDate = latestDate.AddMonths(-1);
                RightHighlightCalendar.DisplayDate = latestDate.AddMonths(1);

                _restoreBackupViewModel.DisplayBackups.Add(latestDate);
                // An empty path stands for a timestamp that has no entry in the map.
                _restoreBackupViewModel.ChosenBackupPath = _dateToPathMap.TryGetValue(latestDate, out var latestPath) ? latestPath : string.Empty;
                _restoreBackupViewModel.ChosenBackupDate = latestDate;

                // Each assignment raises SelectionChanged, which reloads DisplayBackups with every
                // backup on that day.
                LeftHighlightCalendar.SelectedDate = latestDate;
                RightHighlightCalendar.SelectedDate = latestDate;
                MiddleHighlightCalendar.SelectedDate = latestDate;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Expands each folder name under the drive root into its backup folder paths. The
        /// timestamp parsed from each folder name is recorded in both the list and the map.
        /// </summary>
        private void AddHighlightDatesForBackupFolders(params string[] folderNames)
        {
            var datesToAdd = folderNames
                             .Select(f => ZlpPathHelper.Combine(_backupDrive, f))
                             .SelectMany(folderPath => DateFolderHelper.GetBackupFolderPathsFromPath(folderPath))
                             .ToList();

            foreach (var path in datesToAdd)
            {
                var date = DateFolderHelper.GetTimestampFromFolderName(path);

                _highlightDates.Add(date);

                if (!_dateToPathMap.ContainsKey(date))
                    _dateToPathMap.Add(date, path);
            }
        }

        /// <summary>
        /// Keeps the three calendars on consecutive months. Moving the left one to March sets the
        /// middle to April and the right to May; moving the right one to May sets the left to March
        /// and the middle to April.
        /// </summary>
        private void SyncCalenders(
            object                         sender,
            CalendarDateChangedEventArgs e)
        {
            var calendar = sender as Calendar;

            var newDate = e.AddedDate.Value;

            if (calendar.Name == "RightHighlightCalendar")
            {
                RightHighlightCalendar.DisplayDate = newDate;
                // The first call sets the flag and moves the other two calendars. The nested call
                // raised for the opposite outer calendar clears the flag again. A change on the
                // middle calendar matches neither branch and moves nothing.
                if (!_alreadyModified)
                {
                    _alreadyModified = true;
                    LeftHighlightCalendar.DisplayDate = newDate.AddMonths(-2);
                    MiddleHighlightCalendar.DisplayDate = newDate.AddMonths(-1);
                }
                else _alreadyModified = false;
            }
            else if (calendar.Name == "LeftHighlightCalendar")
            {
                LeftHighlightCalendar.DisplayDate = newDate;
                if (!_alreadyModified)
                {
                    _alreadyModified = true;
                    RightHighlightCalendar.DisplayDate = newDate.AddMonths(2);
                    MiddleHighlightCalendar.DisplayDate = newDate.AddMonths(1);
                }
                else _alreadyModified = false;
            }
        }

        private void SelectionChanged(
            object                         sender,
            SelectionChangedEventArgs e)
        {
            // Releases any mouse capture the calendar still holds after the click.
            Mouse.Capture(null);

            if (e.AddedItems.Count > 0)
            {
                var item = e.AddedItems[0];

                if (item is DateTime newDate)
                {
                    _restoreBackupViewModel.DisplayBackups.Clear();

                    // Dates are matched by day, so every backup taken that day is listed.
                    // ChosenBackupPath is overwritten on each pass and ends as the path of the
                    // last match in _highlightDates order. A day without backups leaves the list
                    // empty and the path unchanged.
                    _highlightDates.Where(date => date.Date == newDate.Date).ToList().ForEach(date =>
                                                                                              {
                                                                                                  var path = string.Empty;
                                                                                                  _restoreBackupViewModel.DisplayBackups.Add(date);
                                                                                                  _restoreBackupViewModel.ChosenBackupPath = _dateToPathMap.TryGetValue(date, out path ) ? path : string.Empty;
                                                                                              });

                    // Stores the date the calendar reported, which need not equal a backup
                    // timestamp with its time of day.
                    _restoreBackupViewModel.ChosenBackupDate = newDate;
                }
            }

            // The calendar that raised the event gets ChosenBackupDate back as its selection,
            // while the other two are cleared.
            if (sender.Equals(LeftHighlightCalendar))
            {
                RightHighlightCalendar.SelectedDate = null;
                MiddleHighlightCalendar.SelectedDate = null;
                LeftHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
            }
            else if (sender.Equals(RightHighlightCalendar))
            {
                LeftHighlightCalendar.SelectedDate = null;
                MiddleHighlightCalendar.SelectedDate = null;
                RightHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
            }
            else if (sender.Equals(MiddleHighlightCalendar))
            {
                LeftHighlightCalendar.SelectedDate = null;
                RightHighlightCalendar.SelectedDate = null;
                MiddleHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Moves the left calendar one month forward, and its DisplayDateChanged lets SyncCalenders
        /// move the others too: a left January gives a middle February and a right March. The
        /// chosen date is then reapplied to all three.
        /// </summary>
        public void IncrementDisplayDate(
            object          sender,
            RoutedEventArgs e)
        {
            var newDisplayDate = LeftHighlightCalendar.DisplayDate.AddMonths(1);

            LeftHighlightCalendar.DisplayDate = newDisplayDate;
            LeftHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
            RightHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
            MiddleHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
        }

        public void DecrementDisplayDate(
            object          sender,
            RoutedEventArgs e)
        {
            // Works like IncrementDisplayDate, but one month back; the left calendar leads and
            // SyncCalenders brings the other two along.
            var newDisplayDate = LeftHighlightCalendar.DisplayDate.AddMonths(-1);
            LeftHighlightCalendar.DisplayDate = newDisplayDate;
            LeftHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
            RightHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
            MiddleHighlightCalendar.SelectedDate = _restoreBackupViewModel.ChosenBackupDate;
        }

        #endregion
    }
}
