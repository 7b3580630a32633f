/*
 * Full view of a running backup, bound to the shared OngoingBackupViewModel. It sets the
 * current-file text to a translated placeholder. When no total is known yet, it sets a temporary
 * maximum and counts the folders' files on a BackgroundWorker, writing the real maximum back on
 * the GUI thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using AlbeLix.Helper;
using AbDefault;
using EasyBackup.Helpers;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for OngoingBackupView.xaml
    /// </summary>
    public partial class OngoingBackupView : UserControl
    {
        private readonly IEnumerable<string> _folders;

        public OngoingBackupView(IEnumerable<string> folders)
        {
            InitializeComponent();

            _folders = folders;
            var mainViewModel = MainViewModel.GetInstance();
            var ongoingBackupViewModel = mainViewModel.OngoingBackupViewModel;
            ongoingBackupViewModel.CurrentFile = AbstractApplication.Language.GetTranslation("EasyBackup.Backup.HandleFolders");
            DataContext = ongoingBackupViewModel;

            if (mainViewModel.OngoingBackupViewModel.MaxCount == 0)
            {
                var bw = new BackgroundWorker();
                bw.DoWork += CountFiles;
                bw.RunWorkerAsync();

                // The placeholder maximum of 9999999 keeps the progress near zero until the
                // worker's count replaces it.
                ongoingBackupViewModel.MaxCount = 9999999;
                DataContext = ongoingBackupViewModel;
            }
        }

        private void CountFiles(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread, and the maximum set on the GUI thread adds 4, so 100
            // files give 104.
            var numberOfFiles = AbMftHelper.CountAllFilesInPaths(_folders);
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                (DataContext as OngoingBackupViewModel).MaxCount = numberOfFiles + 4;
            });
        }
    }
}
