/*
 * Notification that shows the shared OngoingBackupViewModel's progress during a backup. When that
 * view model has no total yet, the constructor counts the files in the given folders, sets the
 * progress maximum and registers itself as the view model's UserControl. Both buttons close it
 * through the view model and show the tray window, and one also opens the ongoing-backup view for
 * the same folders.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using EasyBackup.Helpers;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Notifications
{
    /// <summary>
    /// Interaction logic for OngoingBackupNotification.xaml
    /// </summary>
    public partial class OngoingBackupNotification
    {
        private readonly List<string> _folders;
        private readonly MainViewModel _mainViewModel;

        public OngoingBackupNotification(List<string> folders)
        {
            InitializeComponent();
            _mainViewModel = MainViewModel.GetInstance();
            var ongoingBackupViewModel = _mainViewModel.OngoingBackupViewModel;
            DataContext = ongoingBackupViewModel;
            _folders = folders;

            // A MaxCount of 0 means no total has been set, so the file count runs here,
            // synchronously on the UI thread.
            if (ongoingBackupViewModel.MaxCount == 0)
            {
                var numberOfFiles = AbMftHelper.CountAllFilesInPaths(folders);

                // Two is added to the file count, so 100 files give a maximum of 102.
                ongoingBackupViewModel.MaxCount = numberOfFiles + 2;
                ongoingBackupViewModel.UserControl = this;
                DataContext = ongoingBackupViewModel;
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _mainViewModel.SetCurrentView(EBViewKind.OngoingBackup, _folders);
            (DataContext as OngoingBackupViewModel)?.CloseNotification();
            TrayViewModel.Show(null);
        }

        private void AbortButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as OngoingBackupViewModel)?.CloseNotification();
            TrayViewModel.Show(null);
        }
    }
}
