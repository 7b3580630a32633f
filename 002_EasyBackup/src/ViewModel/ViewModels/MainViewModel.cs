/*
 * Acts as the application's central view model. It holds the current and previous screen, loads
 * the backup jobs from a Jobs.json file next to the settings file, and drives scheduled backups
 * and reminders with timers. The constructor publishes the instance through a static field, and
 * other view models reach it through GetInstance. Screen changes go through SetCurrentView, which
 * cleans up some outgoing views, records the previous one for the settings and dev toggles, and
 * raises the CurrentView change. Each scheduled job gets a one-shot timer. When a timer fires, the
 * job runs unless OngoingBackup is set. Otherwise its ID is queued, and ApiFinished starts it
 * later.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.ViewModels;
using AbDefault;
using AbNotification;
using AbRsyncAPI;
using AbTelemetry;
using EasyBackup.Helpers;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.View.Notifications;
using EasyBackup.View.Views;
using EasyBackup.ViewModel.Commands;
using ZetaLongPaths;

namespace EasyBackup.ViewModel.ViewModels
{
    internal class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// The field is static, so it is shared across instances. CurrentView and SetCurrentView
        /// both write it.
        /// </summary>
        private static System.Windows.Controls.UserControl _currentView;
        /// <summary>
        /// The constructor assigns this field, so the most recently constructed instance is the one
        /// GetInstance returns.
        /// </summary>
        private static MainViewModel _instance;

        private readonly NotificationManager _manager;

        /// <summary>
        /// Holds the one-shot timers armed by ConfigureTimer. UpdateBackupTimers stops and disposes
        /// all of them before arming new ones.
        /// </summary>
        private readonly List<System.Timers.Timer> _backupTimers = new List<System.Timers.Timer>();
        /// <summary>
        /// Holds IDs of jobs whose timer fired while OngoingBackup was true. The queue is
        /// concurrent because System.Timers.Timer raises Elapsed on thread-pool threads.
        /// </summary>
        private readonly ConcurrentQueue<string> _backupQueue = new ConcurrentQueue<string>();

        /// <summary>
        /// Stores an EBViewKind name as a string. SetCurrentView parses it back with Enum.Parse, so
        /// it must always hold a valid member name.
        /// </summary>
        private string _selectedView;

        /// <summary>
        /// _previousViewEnum and _previousView let ToggleSettings and ToggleDevView restore the
        /// earlier screen object as it was.
        /// </summary>
        private EBViewKind _previousViewEnum;

        private System.Windows.Controls.UserControl _previousView;

        public BackupJobs BackupJobs { get; private set; }
        public string BackupConfigFilePath { get; set; }

        public bool OngoingBackup { get; set; }

        public bool OngoingIsManual { get; set; }

        public string ExpertViewButtonText { get; set; }

        public Style ExpertViewButtonStyle { get; set; }

        public Timer BackupReminderTimer { get; }

        public RsyncAPI RsyncAPI { get; }

        public bool IsDebug { get; }

        public OngoingBackupViewModel OngoingBackupViewModel { get; }

        public ICommand SettingsCommand { get; }

        public ICommand ToggleDevViewCommand { get; }

        public ICommand ExpertCommand { get; }

        public MainViewModel()
        {
            _manager = AbstractApplication.NotificationManager;
            // The instance is published before any view is built. Views created later in this
            // constructor, such as the expert view through SwitchExpertView, can then call
            // GetInstance.
            _instance = this;
            SelectedView = EBViewKind.Startup.ToString();
            CurrentView = new StartupView();
            AppTitle = AbstractApplication.AppInformation.Title;
            IsDebug = AbstractApplication.AppInformation.DebugMode;

            RsyncAPI = new RsyncAPI();

            OngoingBackupViewModel = new OngoingBackupViewModel(AbstractApplication.Log, RsyncAPI);

            ExpertViewButtonStyle = Application.Current.TryFindResource("EasyBackupButtonStyle") as Style;

            ExpertCommand = new RelayCommand(SwitchExpertView);
            ExpertViewButtonText = AbDefault.AbstractApplication.Language.GetTranslation("EasyBackup.Buttons.OpenExpertView");

            ToggleDevViewCommand = new RelayCommand(ToggleDevView);

            SettingsCommand = new RelayCommand(x => ToggleSettings());

            // The jobs file sits beside the settings file, for example …/Settings.json becomes
            // …/Jobs.json. Replace changes every occurrence of the name in the path.
            string configFilePath = ApplicationPathHelper.GetApplicationJsonSettingsPath(AbstractApplication.AppInformation).Replace("Settings.json", "Jobs.json");

            BackupJobs = BackupJobs.Load(configFilePath);

            // Every loaded job and the automatic backup command share the single RsyncAPI instance
            // that the ongoing-backup view model also uses.
            foreach (BackupCommand job in BackupJobs.Jobs.Values)
            {
                job.Settings.RsyncApi = RsyncAPI;
            }
            BackupJobs.AutomaticBackupCommand.Settings.RsyncApi = RsyncAPI;

            // Restores the expert screen from the last session. SelectedView is Startup at this
            // point, so SwitchExpertView goes to Expert. BackupJobs is already loaded, which the
            // expert view model needs.
            if (App.Settings.LastOpenView != EBViewKind.Startup)
            {
                SwitchExpertView(null);
            }

            // The backup timers are armed only after the jobs have loaded. The reminder timer is
            // created and its handler attached before UpdateReminderTimer may start it or fire the
            // handler directly.
            UpdateBackupTimers();
            BackupReminderTimer = new Timer();
            BackupReminderTimer.Elapsed += ShowReminderNotification;
            UpdateReminderTimer();
            CleanUpOldBackupLogFiles();
        }

        public static MainViewModel GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// Rebuilds the whole schedule: it disposes every armed timer, then calls ConfigureTimer
        /// once per NextBackups entry. Entries that are already due run at once.
        /// </summary>
        public void UpdateBackupTimers()
        {
            if (_backupTimers.Count > 0)
            {
                foreach (Timer t in _backupTimers)
                {
                    t.Stop();
                    t.Dispose();
                }
                _backupTimers.Clear();
            }

            if (BackupJobs.NextBackups.Count > 0)
            {
                foreach (string id in BackupJobs.NextBackups.Keys)
                {
                    ConfigureTimer(id);
                }
            }
        }

        public void SetCurrentView(EBViewKind view, object optionalArgument = null)
        {
            // Asking for the view already shown is a no-op. Nothing is rebuilt and no cleanup
            // runs.
            if (view.ToString() == SelectedView)
            {
                return;
            }

            _previousView = _currentView;
            _previousViewEnum = (EBViewKind)Enum.Parse(typeof(EBViewKind), SelectedView);
            // The ongoing-backup view model is kept when only the settings screen is opened over
            // it, so ToggleSettings can return to a live progress view. Switching to any other
            // view cleans it up. A WaitForUSB view is always cleaned up.
            if (_currentView is OngoingBackupView && view != EBViewKind.Settings)
            {
                (_currentView.DataContext as OngoingBackupViewModel).Cleanup();
            }
            else if (_currentView is WaitForUSBView)
            {
                (_currentView.DataContext as WaitForUSBViewModel).Cleanup();
            }

            AbDefault.AbstractApplication.Log?.Info($"Setting current view to: {view} [{optionalArgument}]");
            // Each case builds a fresh view. The optionalArgument type depends on the case:
            // BackupCommand, WaitForUSBViewSettings, IEnumerable<string> folders, a boxed
            // BackupType, or Tuple<BackupCommand, bool>. Startup and Expert also swap the toggle
            // button's style and text and save LastOpenView.
            switch (view)
            {
                case EBViewKind.Startup:
                    ExpertViewButtonStyle = Application.Current.TryFindResource("EasyBackupButtonStyle") as Style;
                    InvokePropertyChanged("ExpertViewButtonStyle");
                    ExpertViewButtonText = AbDefault.AbstractApplication.Language.GetTranslation("EasyBackup.Buttons.OpenExpertView");
                    InvokePropertyChanged("ExpertViewButtonText");
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.Startup);
                    _currentView = new StartupView();
                    App.Settings.LastOpenView = view;
                    App.Settings.Save();
                    break;
                case EBViewKind.BackupSettings:
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.BackupSettings);
                    _currentView = new BackupSettingsView();
                    break;
                case EBViewKind.SelectBackupType:
                    _currentView = new BackupTypeSelectionView(optionalArgument as BackupCommand);
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.SelectBackupType);
                    break;
                case EBViewKind.CreateBackup:
                    _currentView = new CreateBackupView(optionalArgument as BackupCommand, false);
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.CreateBackup);
                    break;
                case EBViewKind.EditBackup:
                    _currentView = new CreateBackupView(optionalArgument as BackupCommand, true);
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.EditBackup);
                    break;
                case EBViewKind.Settings:
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.Settings);
                    _currentView = new SettingsView();
                    break;
                case EBViewKind.WaitForUSB:
                    _currentView = new WaitForUSBView((WaitForUSBViewSettings)optionalArgument);
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.WaitForUSB);
                    break;
                case EBViewKind.Restore:
                    _currentView = new RestoreBackupView((BackupCommand)optionalArgument);
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.Restore);
                    break;
                case EBViewKind.OngoingBackup:
                    _currentView = new OngoingBackupView(optionalArgument as IEnumerable<string>);
                    // The progress view always gets the single shared OngoingBackupViewModel as
                    // its DataContext.
                    _currentView.DataContext = OngoingBackupViewModel;
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.OngoingBackup);
                    break;
                case EBViewKind.BackupFinished:
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.BackupFinished);
                    _currentView = new BackupFinishedView((BackupType)optionalArgument);
                    break;
                case EBViewKind.Expert:
                    ExpertViewButtonStyle = Application.Current.TryFindResource("EasyBackupRedButtonStyle") as Style;
                    InvokePropertyChanged("ExpertViewButtonStyle");
                    ExpertViewButtonText = AbDefault.AbstractApplication.Language.GetTranslation("EasyBackup.Buttons.CloseExpertView");
                    InvokePropertyChanged("ExpertViewButtonText");
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.Expert);
                    _currentView = new ExpertView();
                    App.Settings.LastOpenView = view;
                    App.Settings.Save();
                    break;
                case EBViewKind.DevView:
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.DevView);
                    _currentView = new DevView();
                    break;
                case EBViewKind.BackupAutomation:
                    SelectedView = Enum.GetName(typeof(EBViewKind), EBViewKind.BackupAutomation);
                    Tuple<BackupCommand, bool> arg = optionalArgument as Tuple<BackupCommand, bool>;
                    _currentView = new BackupAutomationView(arg.Item1, arg.Item2);
                    break;
            }

            // The switch writes the static field directly instead of using the CurrentView setter,
            // so the change notification is raised here.
            InvokePropertyChanged("CurrentView");
        }

        /// <summary>
        /// Closing settings restores the saved view object and name directly, bypassing
        /// SetCurrentView. The earlier screen comes back with its state, and no cleanup or logging
        /// runs.
        /// </summary>
        public void ToggleSettings()
        {
            AbstractApplication.Log?.Info("[CMD] Opening Settings View...");
            if (CurrentView is SettingsView)
            {
                SelectedView = _previousViewEnum.ToString();
                CurrentView = _previousView;
            }
            else
            {
                SetCurrentView(EBViewKind.Settings);
            }
        }

        /// <summary>
        /// If the scheduled date is in the future, it arms a one-shot BackupTimer that carries the
        /// job ID. Otherwise it runs the handler at once, using a throwaway BackupTimer only to
        /// pass the ID, with null event args.
        /// </summary>
        public void ConfigureTimer(string backupID)
        {
            // The indexer requires backupID to be in NextBackups. Its DateTime value converts
            // implicitly to DateTimeOffset.
            if (GetTimerIntervalUntil(BackupJobs.NextBackups[backupID], out double intv))
            {
                BackupTimer timer = new BackupTimer(backupID)
                {
                    AutoReset = false,
                    Interval = intv
                };
                timer.Elapsed += ExecuteManualBackup;
                timer.Start();
                _backupTimers.Add(timer);
            }
            else
            {
                ExecuteManualBackup(new BackupTimer(backupID), null);
            }
        }

        internal void UpdateReminderTimer()
        {
            // A future reminder date arms the one-shot timer. A past date shows the reminder right
            // away unless FirstBackup is set. If FirstBackup is set, no reminder is armed.
            if (GetTimerIntervalUntil(App.Settings.NextReminder, out double intv))
            {
                BackupReminderTimer.AutoReset = false;
                BackupReminderTimer.Interval = intv;
                BackupReminderTimer.Start();
            }
            else if (!App.Settings.FirstBackup)
            {
                ShowReminderNotification(this, null);
            }
        }

        /// <summary>
        /// Deletes files in the backup log folder under local app data whose creation time is more
        /// than 30 days before now. A file created 31 days ago is removed, and one created 29 days
        /// ago is kept. A missing folder is skipped.
        /// </summary>
        private static void CleanUpOldBackupLogFiles()
        {
            string backupLogLocation = ZlpPathHelper.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation), StringConstants.BACKUP_LOG_FOLDER_NAME);
            if (ZlpIOHelper.DirectoryExists(backupLogLocation))
            {
                ZlpFileInfo[] logFiles = ZlpIOHelper.GetFiles(backupLogLocation, "*.*");
                DateTime now = DateTime.Now;
                foreach (ZlpFileInfo file in logFiles)
                {
                    if (file.CreationTime < now.AddDays(-30))
                    {
                        file.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false with interval 0 when the date is not in the future. Otherwise it gives the
        /// milliseconds until the date, clamped to int.MaxValue because a larger Timer.Interval is
        /// rejected. For example, 30 days is 2,592,000,000 ms, which becomes 2,147,483,647 ms
        /// (about 24.86 days).
        /// </summary>
        private static bool GetTimerIntervalUntil(DateTimeOffset nextDate, out double interval)
        {
            interval = 0;
            DateTimeOffset now = DateTimeOffset.Now;

            if (nextDate <= now)
            {
                return false;
            }

            long milliseconds = now.ToUnixTimeMilliseconds();
            long resultMs = nextDate.ToUnixTimeMilliseconds() - milliseconds;
            interval = MathHelper.Clamp(resultMs, 0L, int.MaxValue);

            return true;
        }

        /// <summary>
        /// Unlike the settings screen, opening the dev view over a running backup goes through
        /// SetCurrentView's cleanup of the ongoing-backup view model.
        /// </summary>
        private void ToggleDevView(object obj)
        {
            AbstractApplication.Log?.Info("[CMD] Opening Dev View...");
            if (CurrentView is DevView)
            {
                SelectedView = _previousViewEnum.ToString();
                CurrentView = _previousView;
            }
            else
            {
                SetCurrentView(EBViewKind.DevView);
            }
        }

        private void ShowReminderNotification(object sender, ElapsedEventArgs e)
        {
            // Counts whole days from LastBackup to midnight today. A backup 10 days ago at 18:00
            // is 9 days 6 hours before today's midnight, so diff is 9.
            int diff = (DateTime.Today - App.Settings.LastBackup).Days;
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                BackupReminderNotification notification = new BackupReminderNotification(diff);
                _manager.AddNotification(notification, 15000, 0, 2000);
            });

            // After each reminder the next one is set seven days ahead and saved.
            // UpdateReminderTimer then re-arms the timer for that date.
            App.Settings.NextReminder = DateTime.Now.AddDays(7);
            App.Settings.Save();
            UpdateReminderTimer();
        }

        private void ExecuteManualBackup(object sender, ElapsedEventArgs e)
        {
            string id = ((BackupTimer)sender).BackupID;
            // The timer interval is capped, so a date further away sets the timer again.
            if (BackupJobs.NextBackups.TryGetValue(id, out DateTime next) && next > DateTime.Now)
            {
                ConfigureTimer(id);
            }
            else if (BackupJobs.Jobs.ContainsKey(id))
            {
                if (!OngoingBackup)
                {
                    BackupCommand job = BackupJobs.Jobs[id];
                    // ChangeView is attached before Execute and detaches itself on the first
                    // notification.
                    job.WillBeExecuted += ChangeView;
                    job.Execute(null);
                }
                else
                {
                    _backupQueue.Enqueue(((BackupTimer)sender).BackupID);
                }
            }
        }

        private void ChangeView(object sender, EventArgs e)
        {
            ViewHelper.ExecuteOnGuiThread(() =>
                SetCurrentView(EBViewKind.OngoingBackup, ((BackupCommand)sender).Settings.GetEffectiveBackupFolders()));
            ((BackupCommand)sender).WillBeExecuted -= ChangeView;
        }

        /// <summary>
        /// Called by a backup run after any end; starts the next queued job.
        /// </summary>
        internal void ApiFinished(object sender, EventArgs e)
        {
            // Clears the busy flag, then starts at most one queued job per finished run. The
            // dequeued ID goes through ExecuteManualBackup, which re-checks the schedule and
            // whether the job exists.
            OngoingBackup = false;
            if (_backupQueue.Count > 0)
            {
                string id;
                _ = _backupQueue.TryDequeue(out id);
                ExecuteManualBackup(new BackupTimer(id), null);
            }
        }

        /// <summary>
        /// Switches from Startup to Expert. From any other screen it goes back to Startup. Each
        /// direction records its own telemetry event.
        /// </summary>
        private void SwitchExpertView(object o)
        {
            AbstractApplication.Log?.Info("[CMD] Toggling Expert Mode...");
            if (SelectedView == EBViewKind.Startup.ToString())
            {
                SetCurrentView(EBViewKind.Expert);
                AbTelemetryFacade.AddLocalEventTelemetry("UsageData", "click", "ExpertModeActivated");
            }
            else
            {
                SetCurrentView(EBViewKind.Startup);
                AbTelemetryFacade.AddLocalEventTelemetry("UsageData", "click", "ExpertNormalActivated");
            }
        }

        public UserControl CurrentView
        {
            get { return _currentView; }
            // Both properties raise their change notification through SetProperty, even though the
            // CurrentView setter writes the shared static field.
            set { SetProperty(ref _currentView, value, "CurrentView"); }
        }

        public string SelectedView
        {
            get { return _selectedView; }
            set { SetProperty(ref _selectedView, value, "SelectedView"); }
        }

        public string AppTitle { get; }
    }
}
