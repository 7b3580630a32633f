/*
 * Computes the total size of a backup selection on a BackgroundWorker and reports status and
 * result text through events posted to the GUI thread. RecalculateSize records the latest default
 * and custom folder lists and starts the worker. If the worker is still running, it cancels the
 * run and sets a pending flag instead, and WorkerFinished then restarts the worker with whatever
 * lists are stored at that moment. A shared lock ties the busy check, the flag and the restart
 * together.
 */
using AlbeLix.Helper;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using EasyBackup.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace EasyBackup.Helpers
{
    public class BackupSizeHelper
    {
        /// <summary>
        /// Guards _recalculationPending together with the IsBusy check and both places that start
        /// the worker.
        /// </summary>
        private readonly object _recalculateLock = new object();
        public event EventHandler<bool> IsCalculatingChanged;
        public event EventHandler<string> ResultChanged;

        private readonly IAbLog _log;
        private readonly ILanguage _language;
        private readonly BackgroundWorker _worker;

        /// <summary>
        /// Set when a request arrives during a run; WorkerFinished clears it and starts one new run
        /// after the cancelled run completes.
        /// </summary>
        private bool _recalculationPending = false;

        /// <summary>
        /// Latest lists passed to RecalculateSize; GetFolders reads them only when a run starts, so
        /// a queued run uses the newest selection.
        /// </summary>
        private IEnumerable<BackupFolder> _activeDefaultFolders;
        private IEnumerable<BackupFolder> _customBackupFolders;

        public BackupSizeHelper(IAbLog log, ILanguage language)
        {
            _log = log;
            _language = language;
            // Cancellation must be enabled, otherwise CancelAsync throws
            // InvalidOperationException.
            _worker = new BackgroundWorker() { WorkerSupportsCancellation = true };
            _worker.DoWork += CalculateBackupSize;
            _worker.RunWorkerCompleted += WorkerFinished;
        }

        public void CancelCalculation()
        {
            _worker.CancelAsync();
        }

        public void RecalculateSize(IEnumerable<BackupFolder> activeDefaultBackupFolders, IEnumerable<BackupFolder> customBackupFolders)
        {
            this._activeDefaultFolders = activeDefaultBackupFolders;
            this._customBackupFolders = customBackupFolders;
            // The lock is taken on a separate thread, so the caller returns at once; the worker's
            // events are therefore not relied on for GUI work, and every event goes through
            // ViewHelper.ExecuteOnGuiThread.
            Thread t = new Thread(delegate ()
            {
                lock (this._recalculateLock)
                {
                    if (this._worker.IsBusy)
                    {
                        this._recalculationPending = true;
                        this._worker.CancelAsync();
                        return;
                    }
                    this._worker.RunWorkerAsync(GetFolders());
                }
            });
            t.Start();
        }

        private IEnumerable<BackupFolder> GetFolders()
        {
            // Custom folders come first and defaults after; AddRange throws ArgumentNullException
            // if either stored list is null.
            List<BackupFolder> backupFolders = new List<BackupFolder>();
            backupFolders.AddRange(_customBackupFolders);
            backupFolders.AddRange(_activeDefaultFolders);
            return backupFolders;
        }

        private void CalculateBackupSize(object sender, DoWorkEventArgs e)
        {
            try
            {
                ViewHelper.ExecuteOnGuiThread(() =>
                {
                    ResultChanged?.Invoke(this, _language.GetTranslation("EasyBackup.Settings.Calculating"));
                });

                // A missing or wrongly typed argument is logged and the run ends without posting a
                // result.
                IEnumerable<BackupFolder> folders = e.Argument as IEnumerable<BackupFolder>;
                if (folders == null)
                {
                    _log?.Warn($"Invalid argument {e.Argument} in calculating backup size.");
                    return;
                }

                AbMft.AlternativeScanner.Win32ApiIndexer scanner = new AbMft.AlternativeScanner.Win32ApiIndexer();
                long backupSize = 0;

                foreach (BackupFolder folder in folders)
                {
                    if (_worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    List<string> excludedFolders = folder.ExcludedFolders.ToList();
                    // A custom folder may contain a default one, so every default path is added to
                    // its exclusions to avoid counting those files twice. Example: custom
                    // C:\Users\A and default C:\Users\A\Documents count Documents files only under
                    // the default entry.
                    if (!folder.IsDefault && folders.Any(d => d.IsDefault))
                    {
                        excludedFolders.AddRange(folders.Where(d => d.IsDefault).Select(f => f.Path));
                    }

                    // The trailing backslash is added before scanning; each file's RealSize is
                    // summed unless the file lies under an excluded folder.
                    List<AbMft.FileSystemScanner.FileEntry> fileEntries = scanner.FindAllFilesInInternal(PathHelper.EnsureTrailingBackslash(folder.Path)).ToList();
                    foreach (AbMft.FileSystemScanner.FileEntry fileEntry in fileEntries)
                    {
                        // Checked per file so that a cancel also takes effect inside large
                        // folders.
                        if (_worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }

                        if (!FolderTreeHelper.IsFilePathInDirectories(fileEntry.FullPath, excludedFolders))
                        {
                            backupSize += fileEntry.RealSize;
                        }
                    }
                }

                // A cancel arriving after the last file still discards the total.
                if (_worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                string sizeString = SizeHelper.ByteConverter(backupSize);

                ViewHelper.ExecuteOnGuiThread(() =>
                {
                    ResultChanged?.Invoke(this, _language.GetTranslation("EasyBackup.Settings.Size") + sizeString);
                    _log?.Info("Calculated backup size after selection change is " + sizeString);
                    IsCalculatingChanged?.Invoke(this, false);
                    // Makes WPF re-evaluate command CanExecute states now that the calculation is
                    // over.
                    CommandManager.InvalidateRequerySuggested();
                });
            }
            catch (Exception ex)
            {
                // Exceptions are handled here, so the worker completes normally and WorkerFinished
                // sees no Error; the error text is posted directly instead.
                _log?.Error("Error while calculating backup size", ex);

                ViewHelper.ExecuteOnGuiThread(() =>
                {
                    ResultChanged?.Invoke(this, _language.GetTranslation("EasyBackup.Settings.Error"));
                    IsCalculatingChanged?.Invoke(this, false);
                });
            }
        }

        private void WorkerFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            // Also reached when a new request cancelled the run; the error text shows until the
            // restarted run posts its calculating text.
            if (e.Cancelled || e.Error != null)
            {
                ViewHelper.ExecuteOnGuiThread(() =>
                {
                    ResultChanged?.Invoke(this, _language.GetTranslation("EasyBackup.Settings.Error"));
                    IsCalculatingChanged?.Invoke(this, false);
                });
            }

            lock (this._recalculateLock)
            {
                if (this._recalculationPending)
                {
                    // Clearing the flag before restarting means any number of requests made during
                    // one run lead to a single restart.
                    this._recalculationPending = false;
                    this._worker.RunWorkerAsync(GetFolders());
                }
            }
        }
    }
}
