/*
 * Handles the main window's tray behavior. Minimizing hides the window from the taskbar as a tool
 * window, and the tray commands restore or close it. When a drive holding a known backup is
 * plugged in while the window is in the tray, a drive detector starts the matching backup. The
 * window is kept in a static field so the static Show can be called from other view models. Backup
 * progress and completion appear through the shared notification manager. _notificationOpen limits
 * the in-progress popup to one at a time until a close event arrives.
 */
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.ViewModels;
using AbDefault;
using AbDefault.Abstract;
using AbNotification;
using AbNotification.Model;
using AbNotification.Model.Notifications;
using Dolinay;
using EasyBackup.Model;
using EasyBackup.View.Controls;
using EasyBackup.View.Notifications;
using EasyBackup.View.Windows;
using EasyBackup.ViewModel.Commands;
using AbRsyncAPI;
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using ZetaLongPaths;
using EasyBackup.Model.Enums;

namespace EasyBackup.ViewModel.ViewModels
{
    public class TrayViewModel : BaseViewModel
    {
        /// <summary>
        /// Static so that Show and TryShowWindow work without an instance; each new TrayViewModel
        /// replaces the window used by all of them.
        /// </summary>
        private static MainWindow _window;
        /// <summary>
        /// Raises DeviceArrived for newly connected drives, which WaitForUSBOnMinimize handles.
        /// </summary>
        private readonly DriveDetector _detector = new();

        /// <summary>
        /// These four folders are used only to build the file list for the in-progress popup when
        /// no list exists yet.
        /// </summary>
        private readonly string _documentsLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private readonly string _imagesLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        private readonly string _musicLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
        private readonly string _videosLocation = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);


        private readonly NotificationManager _manager;
        /// <summary>
        /// True while the in-progress popup shown by ShowHide counts as open; any
        /// NotificationClosed event resets it.
        /// </summary>
        private bool _notificationOpen;
        public TrayViewModel(MainWindow window)
        {
            _window = window;
            CloseCommand = new RelayCommand(Close);
            ShowHideWindowCommand = new RelayCommand(ShowHide);
            ShowWindowCommand = new RelayCommand(Show);
            MinimizeToTrayCommand = new RelayCommand(MinimizeToTray);
            _detector.DeviceArrived += WaitForUSBOnMinimize;

            _manager = AbstractApplication.NotificationManager;
            _manager.NotificationClosed += NotificationClosed;
            _manager.ClearCurrentNotification();
        }

        public ICommand CloseCommand { get; }
        public ICommand ShowHideWindowCommand { get; }
        public ICommand ShowWindowCommand { get; }
        public ICommand MinimizeToTrayCommand { get; }

        private void MinimizeToTray(object o)
        {
            if (_window != null)
            {
                AbstractApplication.Log?.Info("[CMD] Minimizing window to tray...");

                // The USB and backup-finished handlers treat Minimized together with ToolWindow
                // style as being in the tray.
                _window.WindowState = WindowState.Minimized;
                _window.WindowStyle = WindowStyle.ToolWindow;
                _window.ShowInTaskbar = false;

                if (!App.Settings.HideMinimizeNotification)
                {
                    _manager.AddNotification(new WindowMinimizedNotification(), 5000, 0, 2000);
                }
            }
        }

        private void WaitForUSBOnMinimize(object sender, DriveDetectorEventArgs e)
        {
            // Reacts only while the window is in the tray state set by MinimizeToTray; otherwise
            // drive arrivals are ignored here.
            if (_window.WindowState == WindowState.Minimized && _window.WindowStyle == WindowStyle.ToolWindow)
            {
                // Backups live in an EasyBackup folder at the drive root, e.g. drive E:\ gives
                // E:\EasyBackup.
                string backupRoot = ZlpPathHelper.Combine(e.Drive, "EasyBackup");

                if (!IdentifyBackup(backupRoot, out BackupCommand cmd))
                {
                    return;
                }

                // Points the identified job at this drive's backup folder before it runs.
                cmd.Settings.Drive = backupRoot;

                // The popup lists the job's effective backup folders.
                ObservableCollection<string> filesToBackup = new(cmd.Settings.GetEffectiveBackupFolders());

                MainViewModel mainViewModel = MainViewModel.GetInstance();
                OngoingBackupNotification ongoingBackupNotification = new(filesToBackup.ToList());
                mainViewModel.OngoingBackupViewModel.UserControl = ongoingBackupNotification;

                // Removing before adding keeps exactly one subscription even if several drives
                // arrive in a row, so the finished handler runs once per process end.
                mainViewModel.RsyncAPI.ProcessFinished -= TrayBackupFinished;
                mainViewModel.RsyncAPI.ProcessFinished += TrayBackupFinished;
                // The popup is a WPF element, so it is added through the GUI thread helper.
                ViewHelper.ExecuteOnGuiThread(() =>
                {
                    _manager.AddNotification(mainViewModel.OngoingBackupViewModel, 10000, 0, 2000);
                });

                // The backup runs on a thread-pool task, so the drive event handler returns right
                // away.
                Task.Run(() =>
                {
                    cmd.Execute(null);
                });
            }
        }

        private void TrayBackupFinished(object sender, EventArgs e)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();

            // Unsubscribes itself so that a later process finish, such as one started from the
            // main window, does not trigger tray notifications.
            mainViewModel.RsyncAPI.ProcessFinished -= TrayBackupFinished;

            ViewHelper.ExecuteOnGuiThread(() =>
            {
                // If the user restored the window in the meantime, no completion notice is shown
                // and the ongoing view model is not cleaned up here.
                if (_window.WindowState == WindowState.Minimized && _window.WindowStyle == WindowStyle.ToolWindow)
                {
                    BackupFinishedNotification backupFinished = new();

                    _manager.AddNotification(backupFinished, 10000, 0, 2000);

                    mainViewModel.OngoingBackupViewModel.Cleanup();
                };
            });
        }

        private bool IdentifyBackup(string backupRoot, out BackupCommand cmd)
        {
            // A drive is recognized only through a config file in the backup root whose first ID
            // element names a job.
            string configPath = ZlpPathHelper.Combine(backupRoot, StringConstants.CONFIG_FILE_NAME);
            cmd = null;

            if (ZlpIOHelper.FileExists(configPath))
            {
                string ID;
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(configPath);

                    // A missing ID element makes this line throw, and the catch turns that into
                    // false, the same as for an unreadable or malformed file.
                    ID = document.GetElementsByTagName("ID")[0].InnerText;
                }
                catch (Exception ex)
                {
                    AbstractApplication.Log?.Error("Could not read the backup config: " + configPath, ex);
                    return false;
                }

                BackupJobs backupJobs = MainViewModel.GetInstance().BackupJobs;
                // Regular jobs match only if their type is neither Network nor Local; the
                // automatic backup is checked by BackupID as a fallback.
                if (
                    backupJobs.Jobs.ContainsKey(ID)
                    && backupJobs.Jobs[ID].Settings.Type != BackupType.Network && backupJobs.Jobs[ID].Settings.Type != BackupType.Local
                )
                {
                    cmd = backupJobs.Jobs[ID];
                    return true;
                }
                else if (backupJobs.AutomaticBackupCommand.Settings.BackupID == ID)
                {
                    cmd = backupJobs.AutomaticBackupCommand;
                    return true;
                }
            }

            // Also reached when the config file is absent or no job has that ID, leaving cmd null.
            return false;
        }

        private void Close(object o)
        {
            AbstractApplication.Log?.Info("[CMD] Closing window...");
            _window?.Close();
        }

        private void ShowHide(object o)
        {
            if (_window != null)
            {
                MainViewModel mainViewModel = MainViewModel.GetInstance();
                // With no backup running, the command toggles: it restores a minimized window and
                // otherwise minimizes it.
                if (!mainViewModel.OngoingBackup)
                {
                    if (!TryShowWindow())
                    {
                        // This path changes only WindowState, so the tray checks, which also
                        // require ToolWindow style, pass only if MinimizeToTray had already set
                        // that style.
                        _window.WindowState = WindowState.Minimized;
                        // Same remove-then-add pattern as in WaitForUSBOnMinimize, keeping a
                        // single subscription.
                        mainViewModel.RsyncAPI.ProcessFinished -= TrayBackupFinished;
                        mainViewModel.RsyncAPI.ProcessFinished += TrayBackupFinished;
                    }
                }
                else
                {
                    AbstractApplication.Log?.Info("[CMD] Cannot hide window: Backup is in progress.");
                    // Prevents stacking popups on repeated clicks while one is still open.
                    if (!_notificationOpen)
                    {
                        // A list already set by a tray-started backup is reused. Otherwise one is
                        // built from settings in this order: Documents, Music, Videos, Pictures,
                        // then custom folders.
                        if (mainViewModel.OngoingBackupViewModel.UserControl == null)
                        {
                            ObservableCollection<string> filesToBackup = new();
                            if (App.Settings.UseDocuments) filesToBackup.Add(_documentsLocation);
                            if (App.Settings.UseMusic) filesToBackup.Add(_musicLocation);
                            if (App.Settings.UseVideos) filesToBackup.Add(_videosLocation);
                            if (App.Settings.UseImages) filesToBackup.Add(_imagesLocation);

                            foreach (var entry in App.Settings.BackupFolders) filesToBackup.Add(entry);

                            OngoingBackupNotification ongoingBackupNotification = new(filesToBackup.ToList());
                            mainViewModel.OngoingBackupViewModel.UserControl = ongoingBackupNotification;
                        }

                        ViewHelper.ExecuteOnGuiThread(() =>
                        {

                            AbstractApplication.Log?.Info("Displaying 'Backup in progress' notification...");
                            _manager.AddNotification(mainViewModel.OngoingBackupViewModel, 10000, 0, 2000);
                        });
                        // Set right after the popup is queued; NotificationClosed sets it back to
                        // false.
                        _notificationOpen = true;
                    }
                }
            }
        }
        private void NotificationClosed(object sender, NotificationClosedEventArgs e)
        {
            AbstractApplication.Log?.Info("User closed a notification.");
            // Any closed notification resets the flag, not only the in-progress popup.
            _notificationOpen = false;
        }
        /// <summary>
        /// Static entry used by other view models, such as the trial notification, to bring the
        /// window back. It does nothing before a TrayViewModel has been constructed.
        /// </summary>
        public static void Show(object o)
        {
            if (_window != null)
            {
                TryShowWindow();
            }
        }

        private static bool TryShowWindow()
        {
            // Only a minimized window is restored. The ToolWindow style and hidden taskbar entry
            // set by MinimizeToTray are undone before the window is shown and focused.
            if (_window.WindowState == WindowState.Minimized)
            {
                if (_window.WindowStyle != WindowStyle.SingleBorderWindow)
                {
                    _window.WindowStyle = WindowStyle.SingleBorderWindow;
                }

                if (!_window.ShowInTaskbar)
                {
                    _window.ShowInTaskbar = true;
                }

                _window.WindowState = WindowState.Normal;
                _window.Show();
                _window.Activate();

                return true;
            }

            // False tells ShowHide that the window was already visible.
            return false;
        }
    }
}
