/*
 * Shows two adjacent months of backups found on the target drive and lets the user open one of
 * them in the shell. The constructor resolves the EasyBackup folder, reads four tier folder names
 * from its configuration file, scans those folders into highlightDates and dateToPathMap, and
 * marks every backup date on two overlay calendars. Each visible calendar has a highlight twin
 * whose display date follows it, and syncCalenders keeps the left one a month behind the right.
 * Picking a day fills the DualCalendarViewModel list with that day's backup times, and
 * openInExplorer maps the chosen time back to its folder.
 */
using AlbeLix.Helper;
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using EasyBackup.ViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EasyBackup.ViewModel.ViewModels;
using System.Xml;

namespace EasyBackup.View.Controls
{
    public partial class DualCalendar : UserControl
    {

        public DualCalendar(BackupCommand backup)
        {
            InitializeComponent();

            // Settings.Drive may already point at the EasyBackup folder or at its parent; both
            // cases end with a trailing separator so folder names can be appended directly.
            if (backup.Settings.Drive.EndsWith(Path.DirectorySeparatorChar + "EasyBackup"))
            {
                _backupDrive = backup.Settings.Drive + Path.DirectorySeparatorChar;
            }
            else
            {
                _backupDrive = backup.Settings.Drive + @"\EasyBackup" + Path.DirectorySeparatorChar;
            }
            // With today unhighlighted, only selected dates stand out on the overlays, so a
            // highlighted day always means a backup exists.
            LeftHighlightCalendar.IsTodayHighlighted = false;
            RightHighlightCalendar.IsTodayHighlighted = false;

            // All four tag names must be present in EasyBackupConf.xml, as only the first match of
            // each is read.
            XmlDocument doc = new XmlDocument();
            doc.Load(_backupDrive + "EasyBackupConf.xml");
            days = doc.GetElementsByTagName("DaysFolderName")[0].InnerText;
            weeks = doc.GetElementsByTagName("WeeksFolderName")[0].InnerText;
            months = doc.GetElementsByTagName("MonthsFolderName")[0].InnerText;
            years = doc.GetElementsByTagName("YearsFolderName")[0].InnerText;

            // Must run after the tier folder names are read, because the scan builds its paths
            // from them.
            addHighlightDates();
            foreach (DateTime dateTime in highlightDates)
            {
                LeftHighlightCalendar.SelectedDates.Add(dateTime);
                RightHighlightCalendar.SelectedDates.Add(dateTime);
            }

            // The right calendar keeps its default display date and the left is moved one month
            // back. The handlers are attached only afterwards, so this setup does not start a sync
            // round.
            LeftCalendar.DisplayDate = LeftCalendar.DisplayDate.AddMonths(-1);
            LeftHighlightCalendar.DisplayDate = LeftCalendar.DisplayDate;

            LeftCalendar.DisplayDateChanged += syncCalenders;
            LeftCalendar.SelectedDatesChanged += selectionChanged;
            RightCalendar.DisplayDateChanged += syncCalenders;
            RightCalendar.SelectedDatesChanged += selectionChanged;
            openInExplorerButton.IsEnabled = false;

        }
        /// <summary>
        /// The values of dates that should be highlighted
        /// </summary>
        private List<DateTime> highlightDates = new List<DateTime>();
        /// <summary>
        /// List of available backups so they can be displayed
        /// </summary>
        public ObservableCollection<string> DisplayBackups { get; set; }
        /// <summary>
        /// Maps datetimes to backup paths
        /// </summary>
        private Dictionary<DateTime, string> dateToPathMap = new Dictionary<DateTime, string>();

        /***Calendar logic**/

        /// <summary>
        /// Adds all dates that should be highlighted to highlightDate values
        /// </summary>
        private void addHighlightDates()
        {
            // The four loops below differ only in the tier folder. A time found in several tiers
            // is added to highlightDates once per tier, while dateToPathMap keeps the folder from
            // the first tier scanned, in the order days, weeks, months, years.
            string path = _backupDrive;
            foreach (string folder in System.IO.Directory.GetDirectories(path + days))
            {
                // The substring keeps the leading backslash, which is why the skip test looks for
                // a backslash followed by "!".
                string tempFolder = folder.Substring(folder.LastIndexOf("\\"));
                if (tempFolder.StartsWith("\\!"))
                {
                    continue;
                }
                DateTime date = getDateFromFolderName(tempFolder);
                highlightDates.Add(date);
                if (!dateToPathMap.ContainsKey(date))
                {
                    dateToPathMap.Add(date, folder);
                }
            }
            foreach (string folder in System.IO.Directory.GetDirectories(path + weeks))
            {
                string tempFolder = folder.Substring(folder.LastIndexOf("\\"));
                if (tempFolder.StartsWith("\\!"))
                {
                    continue;
                }
                DateTime date = getDateFromFolderName(tempFolder);
                highlightDates.Add(date);
                if (!dateToPathMap.ContainsKey(date))
                {
                    dateToPathMap.Add(date, folder);
                }
            }
            foreach (string folder in System.IO.Directory.GetDirectories(path + months))
            {
                string tempFolder = folder.Substring(folder.LastIndexOf("\\"));
                if (tempFolder.StartsWith("\\!"))
                {
                    continue;
                }
                DateTime date = getDateFromFolderName(tempFolder);
                highlightDates.Add(date);
                if (!dateToPathMap.ContainsKey(date))
                {
                    dateToPathMap.Add(date, folder);
                }
            }
            foreach (string folder in System.IO.Directory.GetDirectories(path + years))
            {
                string tempFolder = folder.Substring(folder.LastIndexOf("\\"));
                if (tempFolder.StartsWith("\\!"))
                {
                    continue;
                }
                DateTime date = getDateFromFolderName(tempFolder);
                highlightDates.Add(date);
                if (!dateToPathMap.ContainsKey(date))
                {
                    dateToPathMap.Add(date, folder);
                }
            }
        }

        /// <summary>
        /// Gets corresponding date from folder names
        /// </summary>
        /// <param name="folder">folder name</param>
        /// <returns>the represented date</returns>
        private DateTime getDateFromFolderName(string folder)
        {

            // A name of the form "\DD-MM-YYYY_hh~mm" splits on '-' into "\DD", "MM" and
            // "YYYY_hh~mm". The last part splits on '_' into year and "hh~mm", then on '~' into
            // hour and minute, and seconds are always 0.
            string[] split = folder.Split('-');
            string day = split[0].Substring(split[0].LastIndexOf('\\'));
            
            // With a "!" marker the two day digits start one character later, after both the
            // backslash and the marker.
            if (day.Contains("!"))
            {
                day = split[0].Substring((split[0].LastIndexOf('\\') + 2), 2);
            }
            else
            {
                day = split[0].Substring((split[0].LastIndexOf('\\') + 1), 2);

            }
            string month = split[1];

            string[] splitYear = split[2].Split('_');
            string year = splitYear[0];
            string[] splitHour = splitYear[1].Split('~');
            string hour = splitHour[0];
            string minute = splitHour[1];
            // Any part that is not a number, or any missing separator, makes this throw instead of
            // producing a date.
            return new DateTime(Int32.Parse(year), Int32.Parse(month), Int32.Parse(day), Int32.Parse(hour), Int32.Parse(minute), 0);

        }


        /// <summary>
        /// Keeps at most one selected day across the two calendars and shows the backups of that
        /// day.
        /// </summary>
        private void selectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the other calendar below raises this again with nothing added; that must
            // not clear the date just picked.
            if (e.AddedItems.Count == 0) return;

            // Clearing the other calendar raises its own SelectionChanged with no added items,
            // which the early return above ignores.
            if (sender.Equals(LeftCalendar))
            {
                RightCalendar.SelectedDate = null;
            }
            else
            {
                LeftCalendar.SelectedDate = null;
            }

            if(e.AddedItems.Count > 0)
            {
                if(e.AddedItems[0] != null)
                {
                    if(e.AddedItems[0] is DateTime)
                    {
                        DateTime newDate = (DateTime)e.AddedItems[0];

                        if(DisplayBackups == null)
                        {
                            DisplayBackups = new ObservableCollection<string>();
                        };
                        var model = this.DataContext as DualCalendarViewModel;
                        model.DisplayBackups.Clear();
                        // Matching is on the calendar day only, so every backup time taken that
                        // day is listed.
                        List<DateTime> backUps = highlightDates.Where((date) => (date.Year == newDate.Year && date.Month == newDate.Month && date.Day == newDate.Day)).ToList();
                        backUps.ForEach((date) => model.DisplayBackups.Add(date));
                        // The first backup is preselected so the open button always has a selected
                        // item to act on.
                        if (backupList.Items.Count > 0)
                        {
                            backupList.SelectedIndex = 0;
                            backupList.Focus();
                            openInExplorerButton.IsEnabled = true;
                        }
                        else
                        {
                            openInExplorerButton.IsEnabled = false;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by the handler that moves the other calendar, so the echoed DisplayDateChanged only
        /// clears the flag instead of moving the first calendar again.
        /// </summary>
        bool _alreadyModified = false;
        private string _backupDrive;
        string days = "";
        string weeks = "";
        string months = "";
        string years = "";

        /// <summary>
        /// A user move of the right calendar goes to the left as one month earlier, and a move of
        /// the left goes to the right as one month later. Each highlight twin follows its own
        /// calendar every time.
        /// </summary>
        private void syncCalenders(object sender, CalendarDateChangedEventArgs e)
        {
            Calendar calendar = sender as Calendar;
            DateTime newDate = e.AddedDate.Value;
            if (calendar.Name == "RightCalendar")
            {
                RightHighlightCalendar.DisplayDate = newDate;
                if (!_alreadyModified)
                {
                    _alreadyModified = true;
                    LeftCalendar.DisplayDate = newDate.AddMonths(-1);
                }
                else
                {
                    _alreadyModified = false;
                }


            }
            else if (calendar.Name == "LeftCalendar")
            {
                LeftHighlightCalendar.DisplayDate = newDate;
                if (!_alreadyModified)
                {
                    _alreadyModified = true;
                    RightCalendar.DisplayDate = newDate.AddMonths(1);

                }
                else
                {
                    _alreadyModified = false;
                }
            }
        }

        /// <summary>
        /// Moves the left calendar display a month forward every time the forward button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void IncrementDisplayDate(object sender, RoutedEventArgs e)
        {
            // Moving only the left calendar is enough, because syncCalenders then moves the right
            // one along.
            LeftCalendar.DisplayDate = LeftCalendar.DisplayDate.AddMonths(1);
        }
        /// <summary>
        /// Moves the left calendar display a month backwards every time the backwards button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DecrementDisplayDate(object sender, RoutedEventArgs e)
        {
            LeftCalendar.DisplayDate = LeftCalendar.DisplayDate.AddMonths(-1);
        }
        /// <summary>
        /// Opens the selected backup folder in the windows explorer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openInExplorer(object sender, RoutedEventArgs e)
        {
            // Relies on openInExplorerButton being enabled only after selectionChanged has
            // selected a DateTime that came from dateToPathMap keys.
            DateTime selected = (DateTime)backupList.SelectedItem;
            string path = dateToPathMap[selected];
            System.Diagnostics.ProcessStartInfo process = new System.Diagnostics.ProcessStartInfo();
            process.FileName = path;
            // Shell execution with the open verb hands the folder path to the system's default
            // handler instead of starting it as a program.
            process.UseShellExecute = true;
            process.Verb = "open";
            System.Diagnostics.Process.Start(process);
        }
    }
}
