using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using EasyBackup.ViewModel.Commands;
using EasyBackup.ViewModel.ViewModels;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using AbMft.AlternativeScanner;
using AlbeLix.Helper;

namespace EasyBackup.View.Controls.CreateBackupControls
{
    /// <summary>
    /// Interaction logic for ChooseFoldersControl.xaml
    /// </summary>
    public partial class ChooseFoldersControl : UserControl
    {
        /// <summary>
        /// A new worker is made per view model. _resetEvent tells a waiting restart that the
        /// previous run has completed.
        /// </summary>
        private BackgroundWorker _worker;
        private AutoResetEvent _resetEvent = new AutoResetEvent(false);
        public ChooseFoldersControl()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Listens for data context changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaches the work handler when the view model goes away. When a
            // CreateBackupViewModel arrives, it builds a fresh worker and sizes any folders it
            // already lists.
            if (DataContext as CreateBackupViewModel == null)
            {
                if (_worker != null)
                    _worker.DoWork -= CalculateBackupSize;
                return;
            }
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += CalculateBackupSize;
            _worker.RunWorkerCompleted += WorkerFinished;
            var model = this.DataContext as CreateBackupViewModel;
            if (model.BackupFolders.Count > 0)
            {
                RecalculateSize();
            }
        }

        /// <summary>
        /// The event is set after every run, whether cancelled, failed or finished, so a pending
        /// restart can proceed.
        /// </summary>
        private void WorkerFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run also shows the error text; the run that follows overwrites it with
            // the calculating text.
            if (e.Cancelled || e.Error != null)
            {
                //Show error msg
                ViewHelper.ExecuteOnGuiThread(new Action(() =>
                {
                    SizeText.Text = AbstractApplication.Language.GetTranslation("EasyBackup.Settings.Error");
                }));

            }
            _resetEvent.Set();
        }

        /// <summary>
        /// Opens windows file dialog
        /// </summary>
        /// <returns> Path chosen in file dialog </returns>
        private string fileDialog()
        {
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();
            dialog.ShowNewFolderButton = false;
            dialog.ShowDialog();
            return dialog.SelectedPath;
        }

        /// <summary>
        /// Choose folder for backup and adds it to the list of folders
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void browseButtonClick(object sender, RoutedEventArgs e)
        {
            string selectedPath = fileDialog();
            var model = this.DataContext as CreateBackupViewModel;
            // Rejects duplicates, an empty path (a cancelled dialog) and folders inside a listed
            // one. With "C:\Data" listed, "C:\Data\Photos" is rejected but "C:\DataOld" is
            // accepted. A parent of a listed folder is also accepted.
            if (!model.BackupFolders.Contains(selectedPath) && selectedPath != "" && !isSubFolder(selectedPath))
            {
                model.BackupFolders.Add(selectedPath);
                model.ForwardButtonEnabled = true;
                RecalculateSize();
            }
        }

        /// <summary>
        /// Recalculate backup size, is required when a new folder is added to the list;
        /// 
        /// </summary>
        private void RecalculateSize()
        {
            var model = this.DataContext as CreateBackupViewModel;
            // The worker gets a snapshot, not the collection the UI keeps changing.
            List<string> folders = model.BackupFolders.ToList();
            // Waiting for a cancelled run happens on its own thread, so the UI thread is never
            // blocked.
            new Thread(() =>
            {
                // One restart at a time, so two threads never both start an idle worker.
                lock (_resetEvent)
                {
                    //cancel a running calculation before starting a new one
                    if (!_worker.IsBusy)
                    {
                        // The signal of an earlier finished run must not end the next wait.
                        _resetEvent.Reset();
                        _worker.RunWorkerAsync(folders);
                    }
                    else
                    {
                        _worker.CancelAsync();

                        // RunWorkerAsync throws on a busy worker, so this waits until WorkerFinished
                        // signals.
                        _resetEvent.WaitOne();
                        _worker.RunWorkerAsync(folders);
                    }
                }
            }).Start();

        }

        /// <summary>
        /// Is invoked when a folder delete button is clicked;
        /// removes the folder from the listview and updates the backup size;
        /// </summary>
        /// <param name="folder">folder to remove</param>
        public void removeFolder(object folder)
        {
            var model = this.DataContext as CreateBackupViewModel;
            var folders = model.BackupFolders;
            if (folders.Contains(folder as string))
            {
                folders.Remove(folder as string);
                // With no folders left, forward is disabled and the size is still recalculated,
                // giving 0 Bytes.
                if (folders.Count == 0)
                {
                    model.ForwardButtonEnabled = false;
                }
                RecalculateSize();
            }
        }

        /// <summary>
        /// Added folder is subfolder of a folder that is a part of the backup
        /// </summary>
        /// <returns></returns>
        private bool isSubFolder(string folder)
        {

            foreach (string child in (DataContext as CreateBackupViewModel).BackupFolders)
            {
                if (folder.StartsWith(child.TrimEnd('\\') + "\\"))
                    return true;
            }

            return false;
        }

        #region Backup size calculation
        /// <summary>
        /// Used to calculate the size of the backup;
        /// this method runs on a background thread and allows for cancellation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CalculateBackupSize(object sender, DoWorkEventArgs e)
        {
            // Cancellation is checked between folders and before formatting, not during one
            // folder's scan.
            ViewHelper.ExecuteOnGuiThread(new Action(() =>
            {
                SizeText.Text = AbstractApplication.Language.GetTranslation("EasyBackup.Settings.Calculating");
            }));

            List<string> folders = e.Argument as List<string>;
            Win32ApiIndexer indexer = new Win32ApiIndexer();
            long sizeInBytes = 0;
            foreach(string f in folders)
            {
                var folder = f;
                if (!folder.EndsWith("\\"))
                {
                    folder += "\\";
                }
                //Support for cancellation
                if (_worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                foreach (var file in indexer.FindAllFilesInInternal(folder).ToList())
                {
                    sizeInBytes += file.RealSize;
                }
            }

            //Support for cancellation
            if (_worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            string sizeString = "";
            string unit = "";
            // Values are divided by 1024 and truncated, e.g. 50000 bytes show "48 KB", 5000000
            // show "4 MB" and 3000000000 show "2 GB".
            if(sizeInBytes < 1024)
            {
                unit = "Bytes";
                sizeString = (sizeInBytes).ToString();
            }
            else if(sizeInBytes < 1024 * 1024)
            {
                unit = "KB";
                sizeString = (sizeInBytes / 1024).ToString();
            }
            else if(sizeInBytes < 1024 * 1024 * 1024)
            {
                unit = "MB";
                sizeString = (sizeInBytes / 1024 / 1024).ToString();
            }
            else
            {
                unit = "GB";
                sizeString = (sizeInBytes / 1024 / 1024 / 1024).ToString();
            }
            ViewHelper.ExecuteOnGuiThread(new Action(() =>
            {
                SizeText.Text = AbstractApplication.Language.GetTranslation("EasyBackup.Settings.Size") + sizeString + " " + unit;
            }));
        }

        #endregion
    }
}
