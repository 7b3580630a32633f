/*
 * Runs the screen that waits for a USB drive. Callers first set the return view, the
 * backup-or-restore mode and optionally a preselected job; a drive detector then reacts to
 * inserted drives. A recognized or preselected job is either run against the new drive, switching
 * to the ongoing-backup view just before it executes, or opened in the restore view. An unknown
 * backup on a drive is adopted after confirmation in backup mode and wrapped in a bare job in
 * restore mode. Cleanup detaches the handlers, and since only the constructor subscribes to the
 * detector, a cleaned-up instance no longer reacts to drives.
 */
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.ViewModels;
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using Dolinay;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.View.Controls;
using EasyBackup.ViewModel.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using ZetaLongPaths;

namespace EasyBackup.ViewModel.ViewModels
{
    public class WaitForUSBViewModel : BaseViewModel
    {
        private readonly DriveDetector _detector = new();
        private readonly MainViewModel _mainViewModel;
        private bool _isBackup;
        private BackupCommand _currentBackup;
        private EBViewKind _returnView;
        private bool _showForwardButton = true;
        public bool ShowForwardButton
        {
            get => _showForwardButton;
            set => SetProperty(ref _showForwardButton, value);
        }
        public ICommand BackCommand { get; }
        public ICommand GoToExpertModeCommand { get; }
        public WaitForUSBViewModel()
        {
            _mainViewModel = MainViewModel.GetInstance();

            _detector.DeviceArrived += OnDriveArrived;

            BackCommand = new RelayCommand(Back);
            GoToExpertModeCommand = new RelayCommand(GoToExpertMode);
        }

        public void ChangeView(object sender, EventArgs e)
        {
            // The sender is the BackupCommand whose WillBeExecuted event fired; the handler
            // detaches itself so it runs once per subscription.
            var backup = (BackupCommand)sender;
            backup.WillBeExecuted -= ChangeView;
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                // Passes the job's effective folders so the ongoing view can list them.
                _mainViewModel.SetCurrentView(EBViewKind.OngoingBackup, backup.Settings.GetEffectiveBackupFolders());
            });
        }

        //Setters
        public void SetReturnToView(EBViewKind returnToView)
        {
            _returnView = returnToView;
            ShowForwardButton = _returnView != EBViewKind.Expert;
        }

        public void SetBackupOrRestore(bool isBackup)
        {
            _isBackup = isBackup;
        }

        public void SetInitializeBackup(BackupCommand newBackup)
        {
            _currentBackup = newBackup;
        }

        //Commands
        private void Back(object o)
        {
            // Returns to the view set by SetReturnToView, passing along the stored backup/restore
            // flag.
            ViewHelper.ExecuteOnGuiThread(() => { _mainViewModel.SetCurrentView(_returnView, _isBackup); });
        }

        private void GoToExpertMode(object o)
        {
            ViewHelper.ExecuteOnGuiThread(() => { _mainViewModel.SetCurrentView(EBViewKind.Expert); });
        }

        private void OnDriveArrived(object sender, DriveDetectorEventArgs e)
        {
            try
            {
                string backupRoot = ZlpPathHelper.Combine(e.Drive, "EasyBackup");

                BackupCommand identifiedBackup = IdentifyBackup(backupRoot);

                // A job found on the drive replaces any preselected one; when nothing is found,
                // the preselected job, if any, is kept.
                if (identifiedBackup != null)
                {
                    _currentBackup = identifiedBackup;
                    _currentBackup.Settings.Drive = backupRoot;
                }

                // In backup mode the kept job runs even on a drive without a config file,
                // targeting that drive's EasyBackup folder.
                if (_isBackup)
                {
                    if (_currentBackup != null)
                    {
                        _currentBackup.Settings.Drive = backupRoot;
                        // Remove-then-add keeps a single subscription if a drive arrives again
                        // before the job starts.
                        _currentBackup.WillBeExecuted -= ChangeView;
                        _currentBackup.WillBeExecuted += ChangeView;
                        _currentBackup.Execute(null);
                    }
                }
                else
                {
                    if (_currentBackup != null)
                    {
                        ViewHelper.ExecuteOnGuiThread(() =>
                        {
                            // Restore needs an identified or preselected job; a drive with nothing
                            // matching is ignored.
                            _mainViewModel.SetCurrentView(EBViewKind.Restore, _currentBackup);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reading the config or running the job are logged here rather
                // than escaping the detector event.
                AbstractApplication.Log?.Error("Error while connecting USB device on Drive: " + e.Drive, ex);
            }
        }

        //Public Helpers
        internal void Cleanup()
        {
            AbstractApplication.Log?.Info("Resetting `WaitForUSBViewModel` state fields and events...");

            if (_currentBackup != null)
            {
                // Detaches the view switch so a later run of the same job from elsewhere does not
                // jump to the ongoing view through this screen.
                _currentBackup.WillBeExecuted -= ChangeView;
                _currentBackup = null;
            }
            _detector.DeviceArrived -= OnDriveArrived;
        }

        //Private Helpers
        private BackupCommand IdentifyBackup(string backupPath)
        {
            string configPath = ZlpPathHelper.Combine(backupPath, StringConstants.CONFIG_FILE_NAME);

            if (ZlpIOHelper.FileExists(configPath))
            {
                XmlDocument document = new XmlDocument();
                document.Load(configPath);

                // A missing ID element throws here, and the exception reaches the catch in
                // OnDriveArrived.
                string id = document.GetElementsByTagName("ID")[0].InnerText;

                BackupJobs backupJobs = _mainViewModel.BackupJobs;
                // Unlike the tray lookup, jobs of every type match here.
                if (backupJobs.Jobs.ContainsKey(id))
                {
                    return backupJobs.Jobs[id];
                }
                else if (backupJobs.AutomaticBackupCommand.Settings.BackupID == id)
                {
                    return backupJobs.AutomaticBackupCommand;
                }
                // For an unknown ID, restore mode gets a throwaway job whose Drive is the folder
                // holding the config, which is the backupPath argument.
                if (!_isBackup)
                {
                    return new()
                    {
                        Settings = new()
                        {
                            Drive = configPath.Remove(configPath.LastIndexOf("\\"))
                        }
                    };
                }
                else
                {
                    AbstractApplication.Log?.Info("Prompting user whether or not to continue despite existing unknown backup.");
                    // In backup mode the user decides whether to take over the unknown backup.
                    // Cancel also drops the preselected job, so OnDriveArrived runs nothing.
                    if (AbMessageBox.ShowDialog(new UnknownBackupPopup()) == MessageBoxResult.Cancel)
                    {
                        AbstractApplication.Log?.Info("User answered Cancel.");
                        _currentBackup = null;
                    }
                    else if (_currentBackup != null)
                    {
                        // Rewrites the drive's ID to the preselected job's BackupID, so later
                        // lookups recognize the drive as that job.
                        document.GetElementsByTagName("ID")[0].InnerText = _currentBackup.Settings.BackupID;
                        document.Save(configPath);
                        return _currentBackup;
                    }
                }
            }
            // Reached when there is no config, after Cancel, or when no job was preselected.
            return null;
        }
    }
}
