/*
 * Exposes three application settings to the settings screen, reading and writing App.Settings
 * directly and raising a change notification after each write. The collect-system-information
 * command declared here hides the one from the base class: it keeps the base command's enable
 * check, but first puts the backup log files into AdditionalLogFiles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AbDefault;
using AbDefault.Model;
using AbDefault.ViewModel.ViewModels;
using AbDefault.ViewModel.ViewModels.Settings;
using AbRegistration;
using EasyBackup.Model;
using ZetaLongPaths;

namespace EasyBackup.ViewModel.ViewModels
{
    public class SettingsViewModel : SettingsViewModelBase
    {
        public bool DoNotShowAgainWarningDialogForVersion16
        {
            get => App.Settings.DoNotShowAgainWarningDialogForVersion16;
            set
            {
                App.Settings.DoNotShowAgainWarningDialogForVersion16 = value;
                InvokePropertyChanged(nameof(DoNotShowAgainWarningDialogForVersion16));
            }
        }
        
        public bool IgnoreCloudFolder
        {
            get => App.Settings.IgnoreCloudFolder;
            set
            {
                App.Settings.IgnoreCloudFolder = value;
                InvokePropertyChanged(nameof(IgnoreCloudFolder));
            }
        }
        
        public bool ShowNonNTFSDialog
        {
            get => App.Settings.ShowNonNTFSDialog;
            set
            {
                App.Settings.ShowNonNTFSDialog = value;
                InvokePropertyChanged(nameof(ShowNonNTFSDialog));
            }
        }
        public ICommand CollectSystemInformationCommand { get; }
        
        public ICommand BackCommand { get; }
        /// <summary>
        /// Builds the base settings model from the shared application services and the registered
        /// user email.
        /// </summary>
        public SettingsViewModel() : base(AbstractApplication.AppInformation, App.Settings,
            AbstractApplication.Log, AbstractApplication.Language,
            AbRegistrationFacade.GetUserEmail())
        {
            CollectSystemInformationCommand = new RelayCommand(p => CollectSystemInformation(), CanCollectSystemInformation);
            // Back reuses the main view model's settings command instead of a separate navigation
            // command.
            BackCommand = MainViewModel.GetInstance().SettingsCommand;
        }

        private bool CanCollectSystemInformation(object obj)
        {
            // base. reaches the inherited command that the property declared here hides, so
            // enablement always follows it.
            return base.CollectSystemInformationCommand.CanExecute(null);
        }

        private void CollectSystemInformation()
        {
            // The file list has to be refreshed before the base command runs, otherwise that
            // command would see the list from an earlier run.
            SetAdditionalLogfiles();
            base.CollectSystemInformationCommand.Execute(null);
        }

        private void SetAdditionalLogfiles()
        {
            // Cleared first, so repeated collections don't add the same files twice.
            AdditionalLogFiles.Clear();
            var localAppData = ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation);
            AdditionalLogFiles.AddRange(GatherBackupLogFiles(localAppData));
        }

        private static List<string> GatherBackupLogFiles(string localAppDataPath)
        {
            var directoryInfo = new ZlpDirectoryInfo(ZlpPathHelper.Combine(localAppDataPath, StringConstants.BACKUP_LOG_FOLDER_NAME));
            // A missing log folder yields an empty list instead of an error.
            return (directoryInfo.Exists ? directoryInfo.GetFiles() : new ZlpFileInfo[0]).Select(fi => fi.FullName).ToList();
        }
    }
}
