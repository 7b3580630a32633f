/*
 * Runs one backup job end to end. Execute claims the single running-backup flag on the main view
 * model under a static lock, then works on a pool task. Its finally step sets the next scheduled
 * date and reports to the main view model on every path, whether the run succeeded, stopped early
 * or threw. Run checks the target step by step, prepares the level folders, then resumes or
 * creates a "!" folder. It hands the copy to RsyncApi and renames the folder once RsyncApi reports
 * finishing. Every popup reaches the GUI thread through ShowPopup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using AbLog;
using AlbeLix.Helper;
using EasyBackup.Helpers;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.View.Controls;
using EasyBackup.ViewModel.ViewModels;
using ZetaLongPaths;

namespace EasyBackup.ViewModel.Commands
{
    /// <summary>
    /// One backup job: Execute runs it once, off the GUI thread, into
    /// Settings.Drive\&lt;Days&gt;\!&lt;timestamp&gt;. The "!" marks the backup incomplete and goes when it finishes.
    /// </summary>
    public class BackupCommand : ICommand
    {
        /// <summary>
        /// Static, so all jobs share it: testing and setting OngoingBackup happen as one step, and
        /// two jobs triggered together cannot both start.
        /// </summary>
        private static readonly object _runLock = new object();

        public BackupCommandSettings Settings { get; set; }

        public double FirstBackupTime { get; set; }

        public event EventHandler WillBeExecuted;

        public event EventHandler BackupFinished;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            var mainViewModel = MainViewModel.GetInstance();
            lock (_runLock)
            {
                // A second Execute while a backup runs only logs and returns; it is not queued.
                if (mainViewModel.OngoingBackup)
                {
                    AbstractApplication.Log?.Info($"Backup '{Settings.Name}' not started: another backup is running.");
                    return;
                }
                mainViewModel.OngoingBackup = true;
            }

            Task.Run(() =>
            {
                try
                {
                    Run(mainViewModel);
                }
                catch (Exception e)
                {
                    AbstractApplication.Log?.Error($"Backup '{Settings.Name}' failed", e);
                }
                finally
                {
                    // Runs after success, early return or exception alike. A scheduled job whose
                    // date has passed gets a new date, and its timer is configured again.
                    if (SaveNextBackup(mainViewModel.BackupJobs, Settings))
                    {
                        mainViewModel.ConfigureTimer(Settings.BackupID);
                    }
                    mainViewModel.ApiFinished(this, EventArgs.Empty);
                }
            });
        }

        private void Run(MainViewModel mainViewModel)
        {
            var root = Settings.Drive;
            // Only Default jobs count as automatic. Sync, Network and Local are treated as manual,
            // which picks the resume popup and is stored in OngoingIsManual.
            var isManual = Settings.Type != BackupType.Default;
            AbstractApplication.Log?.Info($"Starting backup '{Settings.Name}' to '{root}'");

            if (!IsTargetReady(root))
            {
                ShowPopup(() => new DeviceNotReadyPopup());
                return;
            }

            // Sources that no longer exist are dropped without notice. If none remain, the
            // empty-backup popup ends the run.
            var sources = Settings.GetEffectiveBackupFolders().Where(ZlpIOHelper.DirectoryExists).ToList();
            if (!sources.Any())
            {
                ShowPopup(() => new EmptyBackupPopup());
                return;
            }

            // The trailing backslash is trimmed first so the parent is returned: "E:\Backup\"
            // becomes "E:\Backup" and then "E:\". If either check fires, the run goes on only when
            // the user answers OK.
            var parent = Path.GetDirectoryName(root.TrimEnd('\\'));
            if ((FolderTreeHelper.CheckPathIsPartOfExistingBackup(parent) || FolderTreeHelper.IsFilePathInDirectories(root, sources))
                && ShowPopup(() => new BackupTargetPathCheckFailedPopup()) != MessageBoxResult.OK)
            {
                return;
            }

            // Writes and deletes a file with a random name, which also creates the target folder
            // if it is missing.
            if (!IsWritable(root))
            {
                ShowPopup(() => new BackupTargetWriteProtectedPopup());
                return;
            }

            // Only local drives are checked; paths starting with "\\" skip the check. The popup
            // only informs, so the run continues whatever the answer.
            if (App.Settings.ShowNonNTFSDialog && !root.StartsWith(@"\\") && new DriveInfo(Path.GetPathRoot(root)).DriveFormat != "NTFS")
            {
                ShowPopup(() => new NonNTFSformatPopup());
            }

            // A target without the config file is treated as new. The user must confirm before
            // PrepareTarget writes the file.
            if (!ZlpIOHelper.FileExists(ZlpPathHelper.Combine(root, StringConstants.CONFIG_FILE_NAME))
                && ShowPopup(() => new NewBackupPopup()) != MessageBoxResult.OK)
            {
                return;
            }

            var daysFolder = PrepareTarget(root, Settings.BackupID);
            // The newest existing backup is passed to RsyncApi as the base to link to. It is
            // looked up after PrepareTarget, and a null result triggers the size check below.
            var link = DateFolderHelper.FindNewestBackupFolderPath(root);

            // Without an earlier backup to link to, every file is copied.
            if (link == null && AbMftHelper.GetSizeOfAllFilesInPaths(sources) > (ulong)GetFreeSpace(root))
            {
                ShowPopup(() => new NoSpaceForBackupPopup());
                return;
            }

            // A "!" folder left in the days folder comes from an interrupted run, and the first
            // one found is offered for resuming. Declining deletes it with its contents, and a
            // fresh folder is made instead.
            var target = ZlpIOHelper.GetDirectories(daysFolder, "!*").Select(d => d.FullName).FirstOrDefault();
            if (target != null
                && ShowPopup(() => isManual ? new ResumeOldManualBackupPopup() : (IAbMessageBoxResultCommand)new ResumeOldBackupPopup()) != MessageBoxResult.OK)
            {
                ZlpIOHelper.DeleteDirectory(target, true);
                target = null;
            }
            // Fills target only when no folder is being resumed.
            target ??= ZlpPathHelper.Combine(daysFolder, "!" + DateFolderHelper.GetFolderNameFromTimestamp());
            ZlpIOHelper.CreateDirectory(target);

            // Each run writes its own log file in the app data log folder, named with the prefix
            // and the run's timestamp.
            var log = new FileLog(ZlpPathHelper.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation),
                StringConstants.BACKUP_LOG_FOLDER_NAME, StringConstants.BACKUP_LOG_FILE_PREFIX + "_" + DateFolderHelper.GetFolderNameFromTimestamp() + ".log"));
            log.Info($"Backup '{Settings.Name}' ({Settings.BackupID}) of {string.Join(", ", sources)} to {target}, linked to {link}");

            WillBeExecuted?.Invoke(this, EventArgs.Empty);
            mainViewModel.OngoingIsManual = isManual;
            mainViewModel.OngoingBackupViewModel.SetCurrentBackup(target, isManual, this);
            // OngoingBackup is checked again after the progress view has been given this run. If
            // it was cleared meanwhile, nothing is copied.
            if (!mainViewModel.OngoingBackup)
            {
                log.Warn("Backup aborted before copying.");
                return;
            }

            var finished = false;
            // finished is read after the copy call returns, so the run counts as done only if
            // ProcessFinished was raised by then. The handler is removed in finally, so repeated
            // runs of the same job do not pile up handlers.
            EventHandler onFinished = (s, e) => finished = true;
            Settings.RsyncApi.ProcessFinished += onFinished;
            try
            {
                var excludes = GetExcludeFolders(Settings, sources);
                if (Settings.Type == BackupType.Network)
                {
                    // Network targets take CopyFilesToNetworkDrive; every other type takes
                    // CopyFiles. Both receive the same sources, exclusions and link.
                    Settings.RsyncApi.CopyFilesToNetworkDrive(log, AbstractApplication.AppInformation, sources, target, excludes, link);
                }
                else
                {
                    Settings.RsyncApi.CopyFiles(log, AbstractApplication.AppInformation, sources, target, excludes, link);
                }
            }
            finally
            {
                Settings.RsyncApi.ProcessFinished -= onFinished;
            }

            // Without ProcessFinished the folder keeps its "!" and no dates are saved, so the next
            // run finds it and offers to resume it.
            if (!finished)
            {
                log.Warn("Backup did not finish.");
                return;
            }

            FinishBackupFolder(target);
            log.Info("Backup finished.");

            App.Settings.LastBackup = DateTime.Now;
            App.Settings.FirstBackup = false;
            // The reminder moves seven days past this backup, and its timer is updated to match.
            App.Settings.NextReminder = DateTime.Now.AddDays(7);
            App.Settings.Save();
            mainViewModel.UpdateReminderTimer();

            // The progress view stops watching the target on BackupFinished, so the drive can be ejected after it.
            BackupFinished?.Invoke(this, EventArgs.Empty);

            if (Settings.EjectDriveAfterFinish)
            {
                EjectDrive(root);
            }
        }

        /// <summary>
        /// Writes EasyBackupConf.xml with the job's ID and the level folder names on the first
        /// backup to a target, creates the level folders and returns the days folder.
        /// </summary>
        internal static string PrepareTarget(string root, string backupId)
        {
            // The config is written only when it is missing, so a target keeps its first ID and
            // the folder names translated at that time. The names are then read back from the file
            // on every call.
            var configPath = ZlpPathHelper.Combine(root, StringConstants.CONFIG_FILE_NAME);
            if (!ZlpIOHelper.FileExists(configPath))
            {
                ZlpIOHelper.CreateDirectory(root);
                var document = new XmlDocument();
                var config = document.AppendChild(document.CreateElement("EasyBackup"));
                config.AppendChild(document.CreateElement("ID")).InnerText = backupId;
                config.AppendChild(document.CreateElement(StringConstants.BACKUP_DAYS_FOLDER_NAME)).InnerText = DateFolderHelper.Language.GetTranslation(StringConstants.BACKUP_DAYS_FOLDER_RESKEY);
                config.AppendChild(document.CreateElement(StringConstants.BACKUP_WEEKS_FOLDER_NAME)).InnerText = DateFolderHelper.Language.GetTranslation(StringConstants.BACKUP_WEEKS_FOLDER_RESKEY);
                config.AppendChild(document.CreateElement(StringConstants.BACKUP_MONTHS_FOLDER_NAME)).InnerText = DateFolderHelper.Language.GetTranslation(StringConstants.BACKUP_MONTHS_FOLDER_RESKEY);
                config.AppendChild(document.CreateElement(StringConstants.BACKUP_YEARS_FOLDER_NAME)).InnerText = DateFolderHelper.Language.GetTranslation(StringConstants.BACKUP_YEARS_FOLDER_RESKEY);
                document.Save(configPath);
            }

            DateFolderHelper.GetFolderNamesFromConfig(root, out string days, out string weeks, out string months, out string years);
            // The four level folders are created under the root. The days folder is returned
            // because new backups go there.
            foreach (var folder in new[] { days, weeks, months, years })
            {
                ZlpIOHelper.CreateDirectory(ZlpPathHelper.Combine(root, folder));
            }

            return ZlpPathHelper.Combine(root, days);
        }

        /// <summary>
        /// The folders RsyncAPI leaves out, keyed by source: the unchecked subfolders and, in a
        /// custom folder, the default folders that are backed up on their own and the target.
        /// </summary>
        internal static IDictionary<string, IEnumerable<string>> GetExcludeFolders(BackupCommandSettings settings, IEnumerable<string> sources)
        {
            // Default folders are the effective folders that are not among the custom
            // BackupFolders.
            var defaultFolders = settings.GetEffectiveBackupFolders().Except(settings.BackupFolders).ToList();
            var excludes = new Dictionary<string, IEnumerable<string>>();
            foreach (var source in sources)
            {
                // ToList copies the stored list, so the AddRange below leaves the job's settings
                // untouched.
                var excluded = settings.ExcludedFolders.TryGetValue(source, out var uncheckedFolders) ? uncheckedFolders.ToList() : new List<string>();
                // Default folders and the target drive are added only when IsFilePathInDirectories
                // places them under this source. A source with nothing to exclude gets no key at
                // all.
                excluded.AddRange(defaultFolders.Append(settings.Drive).Where(d => FolderTreeHelper.IsFilePathInDirectories(d, new[] { source })));
                if (excluded.Any())
                {
                    excludes[source] = excluded;
                }
            }
            return excludes;
        }

        /// <summary>
        /// Removes the "!" that marks a running backup and returns the final folder.
        /// </summary>
        internal static string FinishBackupFolder(string target)
        {
            // Only the leading "!" characters of the last segment go: "X:\root\days\!name" becomes
            // "X:\root\days\name". A folder without one is returned as it is.
            var final = ZlpPathHelper.Combine(ZlpPathHelper.GetDirectoryPathNameFromFilePath(target), ZlpPathHelper.GetFileNameFromFilePath(target).TrimStart('!'));
            if (final != target)
            {
                Directory.Move(target, final);
            }
            return final;
        }

        /// <summary>
        /// Saves the next date of a scheduled job whose date has passed; returns false for a manual
        /// job or one whose date is still ahead.
        /// </summary>
        internal static bool SaveNextBackup(BackupJobs jobs, BackupCommandSettings settings)
        {
            // A manual job never gets a date. A scheduled job moves on only after its stored date
            // has passed, and a job with no stored date gets one. True tells Execute to
            // reconfigure the timer.
            if (settings.BackupPeriod == Period.Manual
                || (jobs.NextBackups.TryGetValue(settings.BackupID, out var next) && next > DateTime.Now))
            {
                return false;
            }
            jobs.NextBackups[settings.BackupID] = BackupDateHelper.FindNextBackupDate(settings);
            jobs.Save();
            return true;
        }

        private static bool IsTargetReady(string root)
        {
            try
            {
                // UNC roots are tested by whether the share root exists, local roots by
                // DriveInfo.IsReady. An exception, such as one from an invalid path, counts as not
                // ready.
                return !string.IsNullOrEmpty(root)
                    && (root.StartsWith(@"\\") ? Directory.Exists(Path.GetPathRoot(root)) : new DriveInfo(Path.GetPathRoot(root)).IsReady);
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Warn($"Target '{root}' is not ready: {e.Message}");
                return false;
            }
        }

        private static bool IsWritable(string root)
        {
            try
            {
                ZlpIOHelper.CreateDirectory(root);
                var testFile = ZlpPathHelper.Combine(root, Guid.NewGuid() + ".tmp");
                File.WriteAllText(testFile, "test");
                File.Delete(testFile);
                return true;
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Warn($"Target '{root}' is not writable: {e.Message}");
                return false;
            }
        }

        private static long GetFreeSpace(string root)
        {
            // Network paths report long.MaxValue, so the free-space check in Run never stops them.
            return root.StartsWith(@"\\") ? long.MaxValue : new DriveInfo(Path.GetPathRoot(root)).AvailableFreeSpace;
        }

        private static void EjectDrive(string root)
        {
            try
            {
                // Late-bound COM through the Windows shell. Any failure is only logged, so a drive
                // that stays mounted does not fail the backup.
                dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                // 17 is the shell's "This PC" folder, which holds the drives.
                shell.Namespace(17).ParseName(Path.GetPathRoot(root)).InvokeVerb("Eject");
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Warn($"Could not eject '{root}': {e.Message}");
            }
        }

        private static MessageBoxResult ShowPopup(Func<IAbMessageBoxResultCommand> createPopup)
        {
            // Dispatcher.Invoke blocks the worker until the dialog closes, so Run waits for each
            // answer. The popup is also created on the GUI thread, because the factory runs inside
            // Invoke.
            return Application.Current.Dispatcher.Invoke(() => AbMessageBox.ShowDialog(createPopup()));
        }
    }
}
