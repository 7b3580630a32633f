/*
 * Backs up Windows folders by running a bundled rsync.exe once per existing folder, in sequence,
 * into a drive-letter subfolder of a target. It can hard-link unchanged files against an earlier
 * backup, and it can write through a network share mapped to a free drive letter. CopyFiles builds
 * each command line. CallRsync runs the process, turns its output into events and collects files
 * rsync reports as busy or denied. After the last folder, those files are copied from a VSS
 * snapshot, the mapped drive is removed and ProcessFinished is raised. A run's state lives in
 * fields that Reset clears and AbortSync can interrupt.
 */
using AlbeLix.Helper;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Directory = ZetaLongPaths.ZlpIOHelper;
using File = Alphaleonis.Win32.Filesystem.File;
using Path = ZetaLongPaths.ZlpPathHelper;
using Process = System.Diagnostics.Process;

namespace AbRsyncAPI
{

    public sealed class RsyncAPI
    {
        #region Members

        private IAbLog _log;
        /// <summary>
        /// Number of rsync runs finished since Reset. CallRsync increments it even when a run fails
        /// and compares it with _maxCount to detect the last folder.
        /// </summary>
        private int _counter;
        private int _maxCount;
        /// <summary>
        /// Every rsync process started since Reset, kept so AbortSync can kill them. It is cleared
        /// after the last run and on abort.
        /// </summary>
        private List<Process> _processList;
        /// <summary>
        /// Cygwin form of the current folder's drive-letter target, overwritten on each loop. The
        /// shadow copy step uses the last folder's value and takes its parent directory.
        /// </summary>
        private string _targetLocation;
        /// <summary>
        /// Windows path of the folder being copied. Its first three characters, e.g. "C:\", prefix
        /// the paths in FileCopied messages.
        /// </summary>
        private string _currentFolder;
        private IEnumerable<string> _backupFolders;
        /// <summary>
        /// Content of the registry value removed before snapshots and written back afterwards. Null
        /// means there is nothing to restore.
        /// </summary>
        private object _ostKeyContent;
        /// <summary>
        /// Cygdrive paths that rsync reported as busy or denied, without duplicates, gathered
        /// across all folders of a run.
        /// </summary>
        List<string> _busyFiles;
        private bool _unmountNecessary;
        private string _newMount;
        /// <summary>
        /// Checked before each folder in CopyFiles and cleared by AbortSync, so an abort stops
        /// further folders from starting.
        /// </summary>
        private bool _syncIsRunning;
        #endregion

        /// <summary>
        /// Raised for each rsync output line that names a directory or a file with an extension. It
        /// is also raised once with a status message when shadow copying begins.
        /// </summary>
        public event EventHandler<RsyncEventArgs> FileCopied;
        /// <summary>
        /// Raised after the last folder's rsync exits, but only if that run printed rsync's closing
        /// summary line.
        /// </summary>
        public event EventHandler ProcessFinished;
        /// <summary>
        /// Raised for each standard error line from rsync other than busy or permission-denied
        /// messages.
        /// </summary>
        public event EventHandler<RsyncEventArgs> RsyncError;

        /// <summary>
        /// Runs rsync for each existing folder in order, waiting for each process before starting
        /// the next. Reset is false only from CopyFilesToNetworkDrive, whose mount state Reset
        /// would clear. The timeout is in milliseconds and bounds each wait for rsync's output
        /// streams to close.
        /// </summary>
        public void CopyFiles(IAbLog log, AppInformation appInformation,IEnumerable<string> folders, string targetLocation, IDictionary<string, IEnumerable<string>> excludeFolders = null,string linkLocation = "",int timeout = 3000, bool reset = true)
        {
            if (reset)
            {
                Reset();
            }

            excludeFolders = excludeFolders ?? new Dictionary<string, IEnumerable<string>>();

            _log = log;
            _backupFolders = folders;
            // Counts the folders that exist, the ones rsync runs for. CallRsync raises
            // ProcessFinished only when _counter reaches this value.
            _maxCount = folders.Count(Directory.DirectoryExists);
            _syncIsRunning = true;
            _busyFiles = new List<string>();

            foreach (var folder in _backupFolders)
            {
                // AbortSync clears this flag from another thread, so folders not yet started are
                // skipped.
                if (!_syncIsRunning)
                {
                    return;
                }

                _currentFolder = folder;
                // For "C:\Users\Me" the source becomes "/cygdrive/C/./Users/Me//". Index 11 falls
                // just after "/cygdrive/C", and with -R the "/./" marker makes rsync recreate only
                // "Users/Me/..." under the target.
                if (Directory.DirectoryExists(folder))
                {
                    //Make the path compatible with rsync "/cygdrive/c/"
                    String cygwinSourcePath = ToCygwinPath(folder) + "/";
                    //insert "/." after the drive letter to exclude the base folder stucture
                    cygwinSourcePath = cygwinSourcePath.Insert(11, "/.") + "/";

                    //To copy the changes correctly, we use a drive letter for each folder copied, for example: C, D, E, etc
                    string driveLetter = folder.Substring(0, 1);

                    //To copy the file, copy the has drive letter for the copy path and create the folder in all cases
                    string copyTargetPath = Path.Combine(targetLocation, driveLetter);
                    // Each drive letter gets its own folder, e.g. "X:\Backup\C" for folders on C,
                    // so folders from different drives with the same relative path do not collide.
                    if (!Directory.DirectoryExists(copyTargetPath))
                    {
                        Directory.CreateDirectory(copyTargetPath);
                    }
                    _targetLocation = ToCygwinPath(copyTargetPath);

                    // -r recurses, -t keeps modification times, -v prints each transferred name
                    // (the lines CallRsync parses) and -R keeps relative paths. --modify-window=2
                    // treats times within two seconds as equal, and the --no options copy no
                    // permission, owner or group data.
                    string additionalArgs = " -rtvR --modify-window=2 --no-perms --no-owner --no-group";

                    if (!string.IsNullOrWhiteSpace(linkLocation))
                    {
                        string linkCygwinLocation = ToCygwinPath(linkLocation);
                        // rsync hard-links files unchanged since the same drive-letter folder of
                        // the earlier backup instead of copying them again.
                        additionalArgs += " --link-dest=\"" + linkCygwinLocation + "/" + driveLetter + "\"";
                    }

                    // The argument order is options, then an optional --exclude-from, then the
                    // quoted source and the quoted target.
                    additionalArgs += " " + GetExcludedCommand(appInformation, excludeFolders, folder) + "\"" + cygwinSourcePath + "\" \"" + _targetLocation + "\"";
                    // The application base directory holds Assets\Rsync\bin\rsync.exe and is also
                    // used as rsync's working directory.
                    string currentDirectory = AppDomain.CurrentDomain.BaseDirectory;

                    _log?.Info("Rsync command: " + additionalArgs);

                    // CallRsync blocks until this rsync exits, so folders are copied one after
                    // another.
                    CallRsync(additionalArgs, timeout, currentDirectory);
                }

            }

            _syncIsRunning = false;
            return;
        }

        /// <summary>
        /// Maps targetLocation to a free drive letter and copies onto that letter. The mapping is
        /// removed by the end-of-run step in CallRsync or by AbortSync.
        /// </summary>
        public void CopyFilesToNetworkDrive(IAbLog log, AppInformation appInformation, List<string> folders, string targetLocation, IDictionary<string, IEnumerable<string>> excludeFolders = null, string linkLocation = "", int timeout = 3000)
        {
            Reset();

            //when we have a networkdrive, we need to copy the file with a massked network drive
            _newMount = MountDrive(targetLocation);
            // CopyFiles is called with reset false so this flag and _newMount survive, because
            // Reset would clear them.
            _unmountNecessary = true;

            //after mounting, we need to start copy using the folder mounted on the computer, not the direct network folder
            CopyFiles(log, appInformation, folders, _newMount, excludeFolders, linkLocation, timeout, false);
        }

        /// <summary>
        /// Meant to be called while CopyFiles runs on another thread. It stops further folders,
        /// kills rsync processes that are still alive and removes a mapped drive.
        /// </summary>
        public void AbortSync()
        {
            _log?.Info("Aborting sync...");
            _syncIsRunning = false;
            if (_processList != null)
            {
                _log?.Info($"Attempting to kill {_processList.Count} rsync processes...");
                foreach (var process in _processList)
                {
                    try
                    {
                        // HasExited and Kill throw InvalidOperationException for a process that
                        // was never started or has already exited, e.g. one added to the list
                        // whose Start failed. That case is only logged.
                        if(!process.HasExited)
                        {
                            _log?.Info("Killing rsync process...");
                            process.Kill();
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        _log?.Debug("Expected error killing rsync process", ex);
                    }
                }
                _processList.Clear();
            }

            if (_unmountNecessary)
            {
                UnmountDrive();
            }
        }

        #region Private Members
        /// <summary>
        /// Returns every field to its idle value, including the log, so the instance can start a
        /// new run.
        /// </summary>
        private void Reset()
        {
            _log = null;
            _counter = 0;
            _maxCount = 0;

            _backupFolders = new string[0];
            _processList = new List<Process>();
            _busyFiles = new List<string>();
            _unmountNecessary = false;
            _syncIsRunning = false;
            _targetLocation = null;
            _currentFolder = null;
            _ostKeyContent = null;
            _newMount = null;
        }

        /// <summary>
        /// Maps the share with "net use" to the first letter from D to Z that no drive uses, e.g.
        /// "F:" when C, D and E exist, and returns it with a colon. First throws
        /// InvalidOperationException when every letter is taken. Double quotes are stripped from
        /// target so it fits inside one quoted argument.
        /// </summary>
        private string MountDrive(string target)
        {
            IEnumerable<char> alphabet = "DEFGHIJKLMNOPQRSTUVWXYZ";    //'C' drive is excluded.
            IEnumerable<char> drives = DriveInfo.GetDrives().Select(d => d.Name.First());
            char driveLetter = alphabet.Except(drives).First();
            string driveLetterWithColon = $"{driveLetter}:";
            string cmd = "net";
            string arguments = "use " + driveLetterWithColon + " \"" + target.Replace("\"", "") + "\"";
            ExecuteProcess(cmd, arguments);
            return driveLetterWithColon;
        }

        /// <summary>
        /// /D deletes the mapping and /y answers yes to any prompt, since the hidden process has no
        /// console to answer.
        /// </summary>
        private void UnmountDrive()
        {
            string cmd = "net";
            string arguments = "use /D /y " + _newMount;
            ExecuteProcess(cmd, arguments);
        }

        /// <summary>
        /// Runs a hidden command, waits for it to exit, then reads its standard output for the log.
        /// A non-zero exit code is logged as a warning, not thrown.
        /// </summary>
        private void ExecuteProcess(string cmd, string argv)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                FileName = cmd,
                Arguments = " " + argv,
                CreateNoWindow = true,
            };

            Process process = new Process()
            {
                StartInfo = startInfo
            };

            using (process)
            {
                process.Start();
                process.WaitForExit();
                string output = process.StandardOutput.ReadToEnd();
                if (process.ExitCode != 0)
                {
                    _log?.Warn($"Error #{process.ExitCode} while executing '{cmd} {argv}'\nOutput: {output}");
                }
                else
                {
                    _log?.Debug($"Executed '{cmd} {argv}'\nOutput: {output}");
                }
            }
        }

        /// <summary>
        /// Starts one rsync process, turns its output into events while it runs and waits for it to
        /// exit. The finally block counts the run and, after the last folder, runs the end-of-run
        /// steps. Errors in the inner block are logged, while failures outside it are logged and
        /// rethrown to CopyFiles.
        /// </summary>
        private void CallRsync(string additionalArguments, int timeout, string workingDirectory = "", bool useShadowcopy = true)
        {
            AutoResetEvent outputWaitHandle = null;
            try
            {
                // A blank argument string throws here, and the outer catch logs it and rethrows.
                if (string.IsNullOrWhiteSpace(additionalArguments))
                {
                    throw new ArgumentNullException("additionalArguments");
                }

                outputWaitHandle = new AutoResetEvent(false);
                AutoResetEvent errorWaitHandle = new AutoResetEvent(false);

                Process process = new Process();
                // Recorded before starting so AbortSync can find and kill it.
                _processList.Add(process);

                string rsyncPath = Path.Combine(workingDirectory, "Assets", "Rsync", "bin", "rsync.exe");
                process.StartInfo = new ProcessStartInfo(rsyncPath, additionalArguments)
                {
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    Verb = "runas",
                    WorkingDirectory = workingDirectory
                };

                // Matches a line ending in any character, a dot and a run of letters, digits or
                // hyphens, i.e. a name with an extension such as "Users/Me/a.txt".
                Regex rgx = new Regex(@".\x2E[a-z-A-Z-0-9]*$");
                // Matches rsync's closing "total size is ... speedup is ..." line. Commas become
                // dots before matching, so numbers with group separators such as "1,234" still fit
                // the digit-and-dot groups.
                Regex endRgx = new Regex(@"total size is ([0-9]*[\x2E]*)*\s*speedup is ([0-9]*[\x2E]*)*$");
                // Local to each call, so ProcessFinished depends only on the summary of the last
                // folder's run.
                bool done = false;
                try
                {
                    process.OutputDataReceived += (_, e) =>
                    {
                        // A null line means the output stream has closed, which releases the wait
                        // in the finally block.
                        if (e.Data == null)
                        {
                            outputWaitHandle.Set();
                        }
                        else
                        {
                            _log?.Debug($@"Received data: {e.Data}");
                            // The summary line also matches rgx because it ends in e.g. "1.00", so
                            // it is excluded here and handled below. Names without an extension
                            // raise no event. Example: with _currentFolder "C:\Users\Me" and line
                            // "Users/Me/a.txt", the message is "Copied: C:\Users\Me\a.txt".
                            if (e.Data.EndsWith("/") || (rgx.IsMatch(e.Data.Replace(",", ".")) && !endRgx.IsMatch(e.Data.Replace(",", "."))))
                            {
                                var message = e.Data.Replace("/", "\\");
                                RsyncEventArgs args = new RsyncEventArgs($@"Copied: {_currentFolder.Substring(0, 3)}{message}");
                                FileCopied?.Invoke(this, args);
                            }
                            else if (endRgx.IsMatch(e.Data.Replace(",", ".")))
                            {
                                done = true;
                            }
                        }
                    };

                    process.ErrorDataReceived += (_, e) =>
                    {
                        if (e.Data == null)
                        {
                            errorWaitHandle.Set();
                        }
                        else if (e.Data.Contains("Device or resource busy") || e.Data.Contains("Permission denied"))
                        {
                            // The path is the text between the first pair of double quotes in
                            // rsync's message, in cygdrive form, e.g.
                            // "/cygdrive/C/Users/Me/a.pst".
                            var busyFile = e.Data.Split('"')[1];
                            // Duplicates are skipped so each file is copied from the snapshot only
                            // once.
                            if (!_busyFiles.Contains(busyFile))
                            {
                                _busyFiles.Add(busyFile);
                                _log?.Warn($"Could not copy (file busy): {busyFile}");
                            }
                        }
                        else
                        {
                            RsyncError?.Invoke(this, new RsyncEventArgs(e.Data));
                        }
                    };

                    process.Start();
                    // Priority can only be set on a running process, and rsync may already have
                    // exited.
                    if (!process.HasExited)
                    {
                        process.PriorityClass = ProcessPriorityClass.BelowNormal;
                    }
                    // Asynchronous reads can start only after Start. Both streams are drained so
                    // rsync cannot block on a full pipe.
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    _log?.Error("Error calling rsync.exe", ex);
                }
                finally
                {
                    // Counted in finally so a failed run still advances the count and the last
                    // folder is still recognised.
                    _counter++;
                    // End-of-run steps run only when this is the last existing folder and its
                    // rsync printed the summary. Otherwise no shadow copies, unmount or
                    // ProcessFinished follow.
                    if (_counter == _maxCount && done)
                    {
                        if (_busyFiles.Count > 0 & useShadowcopy)
                        {
                            List<string> busyWindowsPaths = new List<string>();
                            foreach (var busyFile in _busyFiles)
                            {
                                busyWindowsPaths.Add(ToWindowsPath(busyFile));
                            }
                            // Busy paths are in cygdrive form and are converted back to Windows
                            // form. They are copied under the run's target, in their own drive's
                            // folder.
                            DoShadowCopy(busyWindowsPaths, Path.GetDirectoryPathNameFromFilePath(ToWindowsPath(_targetLocation)));
                        }

                        // After the last run there is nothing left for AbortSync to kill.
                        _processList.Clear();
                        if (_unmountNecessary)
                        {
                            UnmountDrive();
                        }
                        ProcessFinished?.Invoke(this, new EventArgs());
                    }

                    // Waits up to timeout milliseconds each for the end-of-stream signals, so the
                    // handlers are done before returning. These waits come after the end-of-run
                    // block above.
                    outputWaitHandle.WaitOne(timeout);
                    errorWaitHandle.WaitOne(timeout);
                }
            }
            catch (Exception ex)
            {
                _log?.Error($"Error while performing backup. Could not complete backup", ex);
                throw;
            }
        }

        /// <summary>
        /// Values under FilesNotToSnapshot list files that VSS leaves out of snapshots. Removing
        /// "OutlookOST" lets its files appear in the snapshot, and the content is kept for
        /// restoring.
        /// </summary>
        private void RemoveOSTRegistryKey()
        {
            using RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\BackupRestore\FilesNotToSnapshot", RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (key != null)
            {
                _ostKeyContent = key.GetValue("OutlookOST");
                if (_ostKeyContent != null)
                {
                    key.DeleteValue("OutlookOST");
                }
            }
        }

        /// <summary>
        /// Writes back the value saved by RemoveOSTRegistryKey. Nothing is written when none was
        /// saved or the key is missing.
        /// </summary>
        private void AddOSTRegistryKey()
        {
            using RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\BackupRestore\FilesNotToSnapshot", RegistryKeyPermissionCheck.ReadWriteSubTree);
            if (key != null)
            {
                if (_ostKeyContent != null)
                {
                    key.SetValue("OutlookOST", _ostKeyContent);
                }
            }
        }

        /// <summary>
        /// Performs the VSS snapshot operation on one or more files.
        /// </summary>
        /// <param name="files">The files that need to be copied as a shadow copy.</param>
        /// <param name="destination">The directory whose drive letter folders receive copies of the snapshot files.</param>
        private void DoShadowCopy(IEnumerable<string> files, string destination)
        {
            RsyncEventArgs args = new RsyncEventArgs("Processing Shadow Copies.");
            FileCopied?.Invoke(this, args);

            // The value is removed before any snapshot is taken. It is restored after all volumes
            // even when one fails, because failures are caught per volume.
            RemoveOSTRegistryKey();

            Dictionary<string, List<string>> fileGroups = new Dictionary<string, List<string>>();

            // Files are grouped by root so one snapshot serves a whole volume, e.g. "C:\a.pst" and
            // "C:\b\c.pst" both fall under "C:\".
            foreach (var file in files)
            {
                var rootVolume = Path.GetPathRoot(file);
                if (fileGroups.ContainsKey(rootVolume))
                {
                    fileGroups[rootVolume].Add(file);
                }
                else
                {
                    fileGroups.Add(rootVolume, new List<string> { file });
                }
            }

            foreach (var deviceGroup in fileGroups)
            {
                string volumeName = deviceGroup.Key;
                var groupFiles = deviceGroup.Value;
                // The drive letter folder that rsync filled from this volume, e.g. "X:\target\C".
                string volumeDestination = Path.Combine(destination, volumeName.Substring(0, 1));

                try
                {
                    // Disposing the manager deletes the snapshot set once this volume's files are
                    // copied.
                    using (var snapshotManager = new VssSnapshotManager(_log))
                    {
                        snapshotManager.CreateSnapshot(volumeName);

                        _log?.Info("Created shadow copy volume for device: " + volumeName);

                        foreach (string file in groupFiles)
                        {
                            var snapshotPath = snapshotManager.GetSnapshotPath(file);
                            // For "C:\Users\Docs\a.pst" this starts as "\Docs", the last directory
                            // segment. When the file lies under a backup folder it becomes
                            // "\Users\Docs\a.pst", the full path without "C:", matching the layout
                            // rsync built with -R.
                            var folderStructure = Path.GetDirectoryPathNameFromFilePath(file);
                            folderStructure = folderStructure.Substring(folderStructure.LastIndexOf("\\"));
                            if (_backupFolders.Any((parent) => file.StartsWith(parent)))
                            {
                                folderStructure = file.Substring(2);
                            }
                            File.Copy(snapshotPath, Path.Combine(volumeDestination, folderStructure));

                            // Deletes a "~<name>.tmp" file next to the copied file if one exists,
                            // e.g. volumeDestination + "\Users\Docs\~a.pst.tmp".
                            string tempFile = volumeDestination + folderStructure.Substring(0, folderStructure.LastIndexOf("\\")) + "\\~" + Path.GetFileNameFromFilePath(file) + ".tmp";
                            if (File.Exists(tempFile))
                            {
                                File.Delete(tempFile);
                            }

                            _log?.Info("Performing shadow copy for " + file);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure skips this volume's remaining files but not the other volumes.
                    _log?.Error("Vss exception when doing shadow copy for root volume " + volumeName, ex);
                }
            }

            AddOSTRegistryKey();
        }

        /// <summary>
        /// Convert a Cygwin style path to a Windows style path.
        /// </summary>
        /// <param name="cygwinPath">A Cygwin style path.</param>
        /// <returns>The Windows style path.</returns>
        private static string ToWindowsPath(string cygwinPath)
        {
            // Drops the 10-character "/cygdrive/" prefix, turns slashes into backslashes and
            // inserts a colon after the drive letter. Example: "/cygdrive/C/Users/a.pst" becomes
            // "C:\Users\a.pst".
            return cygwinPath.Remove(0, 10).Replace("/", @"\").Insert(1, ":");
        }

        /// <summary>
        /// Convert a Windows style path to a Cygwin style path.
        /// </summary>
        /// <param name="windowsPath">A Windows style path.</param>
        /// <returns>The Cygwin style path.</returns>
        private static string ToCygwinPath(string windowsPath)
        {
            // Every colon is removed, not only the drive one. "C:\Users\Me" becomes
            // "/cygdrive/C/Users/Me", while a path with no colon such as "\\srv\share" only gets
            // forward slashes, "//srv/share".
            string path = windowsPath.Replace(@"\", @"/");
            if (path.Contains(":"))
            {
                path = path.Replace(":", "");
                path = "/cygdrive/" + path;
            }
            return path;
        }

        /// <summary>
        /// Writes the exclusions listed for saveFolder into a new list file and returns an
        /// --exclude-from option for it, or an empty string when there are none. Only an exact key
        /// match on saveFolder is used.
        /// </summary>
        private string GetExcludedCommand(AppInformation appInformation, IDictionary<string, IEnumerable<string>> excludeFolders, string saveFolder)
        {
            string excludeCommand = string.Empty;

            //The exclude list must exclude the files in the folders that are
            //child folders of a sync folder that is selected to be backed up.
            _log?.Info("Preparing exclude folders list and exclude command");
            var excludeFolderList = new HashSet<string>();
            if (excludeFolders.ContainsKey(saveFolder))
            {
                excludeFolderList.UnionWith(excludeFolders[saveFolder]);
            }

            if (excludeFolderList.Count > 0)
            {
                //Create a folder for the rsync exclude list file, necessary to avoid command line too long exception
                string excludeListFolderPath = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation), "Temp");
                if (!Directory.DirectoryExists(excludeListFolderPath))
                {
                    Directory.CreateDirectory(excludeListFolderPath);
                }
                else
                {
                    // Emptying the folder removes list files from earlier folders, whose rsync
                    // runs have already exited because CallRsync waits for each.
                    Directory.DeleteDirectoryContents(excludeListFolderPath, true);
                }

                StringBuilder fileContent = new StringBuilder();
                foreach (var excluded in excludeFolderList)
                {
                    // Example: saveFolder "C:\Users\Me" and excluded "C:\Users\Me\Temp" give
                    // "\Temp", then "/Temp", then "Temp/". Replace is case-sensitive and removes
                    // saveFolder wherever it appears.
                    var replacedExcludedPath = ToCygwinPath(excluded.Replace(saveFolder, "")); //transform the path to linux way: c:\ to c\ and the necessary  cut the "save folder" part of the path
                    var excludedFolder = replacedExcludedPath.TrimStart('/') + "/"; //with /
                    fileContent.AppendLine(excludedFolder);
                }

                string excludeListFilePath = Path.Combine(excludeListFolderPath, $"{Guid.NewGuid()}.txt");
                // UTF-8 without a byte order mark keeps stray bytes out of the first pattern.
                System.IO.File.WriteAllText(excludeListFilePath, fileContent.ToString(), new UTF8Encoding(false));
                // The surrounding spaces separate the option from the neighbouring arguments on
                // the command line.
                excludeCommand = " --exclude-from=\"" + excludeListFilePath + "\" ";
            }

            return excludeCommand;
        }
        #endregion
    }

}
