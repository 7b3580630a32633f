/*
 * Shows the progress of a running backup and reacts to how it ends. SetCurrentBackup stores the
 * backup command and starts a FileSystemWatcher on the target folder, but only after a test file
 * proves that the watcher really reports new files. Each reported file increments CurrentCount,
 * and CurrentCountString is derived from CurrentCount and MaxCount. Rsync errors, removal of the
 * target drive and the backup's BackupFinished event each end the run. Cleanup resets the shared
 * state so the same instance can be reused for the next backup.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.ViewModels;
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbLog.Commons.Interfaces;
using AbNotification.Interface;
using AbRsyncAPI;
using Dolinay;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.View.Controls;
using EasyBackup.ViewModel.Commands;
using Microsoft.Win32.SafeHandles;
using ZetaLongPaths;
using ZetaLongPaths.Native;
using FileAccess = ZetaLongPaths.Native.FileAccess;
using FileShare = ZetaLongPaths.Native.FileShare;

namespace EasyBackup.ViewModel.ViewModels
{
    public class OngoingBackupViewModel : BaseViewModel, ICustomNotification
    {
        /// <summary>
        /// Relative folder, below the watcher path, where TestWatcher writes test.txt;
        /// TestFileCreation and DeleteTestFile rebuild the same path and must agree with it.
        /// </summary>
        private const string _testPath = @"test\test\";
        private readonly MainViewModel _mainViewModel;
        private readonly RsyncAPI _api;
        private int _currentCount;
        private int _maxCount;
        private string _currentBackupPath;
        private string _currentCountString;
        private BackupCommand? _currentBackup;
        /// <summary>
        /// Set in SetCurrentBackup; Finish subtracts it from the current time to get the duration
        /// of a first backup.
        /// </summary>
        private DateTime _startTime;
        private readonly DriveDetector _detector = new DriveDetector();
        /// <summary>
        /// Set to true only by TestFileCreation and reset only by Cleanup; SetCurrentBackup reads
        /// it to decide whether progress is counted from watcher events.
        /// </summary>
        private bool _watcherIsWorking;
        /// <summary>
        /// Signalled by TestFileCreation so that TestWatcher can stop waiting before its timeout.
        /// </summary>
        private AutoResetEvent _autoResetEvent;
        private bool _showProgressBar = true;

        public ConcurrentQueue<string> AdjustmentsInProgress { get; } = new ConcurrentQueue<string>();

        public event EventHandler? Close;

        public FileSystemWatcher Watcher { get; private set; }

        public bool ShowWarning { get; set; }

        public UserControl UserControl { get; set; }

        public string CurrentFile
        {
            get => _currentFile;
            set => SetProperty(ref _currentFile, value);
        }

        /// <summary>
        /// Shown before the first file is reported; Cleanup restores the same text.
        /// </summary>
        private string _currentFile = AbstractApplication.Language.GetTranslation("EasyBackup.Backup.HandleFolders");

        public int CurrentCount
        {
            get => _currentCount;
            set
            {
                // The text is recomputed only when the value really changes, so code that needs it
                // refreshed regardless assigns CurrentCountString itself.
                if (SetProperty(ref _currentCount, value)) CurrentCountString = GetProgress();
            }
        }

        public string CurrentCountString
        {
            get => _currentCountString;
            set => SetProperty(ref _currentCountString, value);
        }

        public int MaxCount
        {
            get => _maxCount;
            set
            {
                if (SetProperty(ref _maxCount, value)) CurrentCountString = GetProgress();
            }
        }

        private string _subTitle;

        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }
        

        public IAbLog Log { get; set; }

        public OngoingBackupViewModel(IAbLog log, RsyncAPI api)
        {
            Log = log;
            _api = api;
            // These handlers stay attached for the life of the instance; per-backup state is reset
            // by Cleanup, not by detaching them.
            _api.ProcessFinished += FillUpProgressBar;
            _api.RsyncError += ProcessError;
            _mainViewModel = MainViewModel.GetInstance();
            _detector.DeviceRemoved += DriveRemoved;

            AbortCommand = new RelayCommand(AbortSync);
        }

        /// <summary>
        /// Called at the end of Finish and from AbortSync. The watcher only stops raising events
        /// here; it is disposed when the next SetCurrentBackup replaces it.
        /// </summary>
        public void Cleanup()
        {
            Log?.Info("Resetting `OngoingBackupViewModel` ...");
            CurrentCount = 0;
            _currentBackup = null;
            _currentBackupPath = "";
            MaxCount = 0;
            CurrentFile = AbstractApplication.Language.GetTranslation("EasyBackup.Backup.HandleFolders");
            CurrentCountString = "";
            _watcherIsWorking = false;
            if (Watcher != null)
                Watcher.EnableRaisingEvents = false;
            UserControl = null;
        }

        public bool ShowProgressBar
        {
            get => _showProgressBar;
            set
            {
                // ShowWarning is always the inverse of ShowProgressBar and has no notification of
                // its own, so both changes are raised here.
                _showProgressBar = value;
                ShowWarning = !value;
                InvokePropertyChanged(nameof(ShowProgressBar));
                InvokePropertyChanged(nameof(ShowWarning));
            }
        }

        public ICommand AbortCommand { get; }

        /// <summary>
        /// Turns a file path in the backup target back into a source-style path. Example with
        /// watcher path "E:\Backup\" and file "E:\Backup\C\dir\.x.txt": the prefix is removed,
        /// giving "C\dir\.x.txt"; the text from the last '.' is cut, giving "C\dir\.x"; a '.' is
        /// still present, so the character after the last backslash is removed, giving "C\dir\x";
        /// ":" is inserted before the first backslash, giving "C:\dir\x".
        /// </summary>
        private static string GetSourceFilePath(FileSystemEventArgs e, FileSystemWatcher watcherObject)
        {
            try
            {
                var path = e.FullPath.Replace(watcherObject.Path, string.Empty);
                if (path.LastIndexOf('.') != -1)
                {
                    path = path.Substring(0, path.LastIndexOf("."));
                }

                if (path.LastIndexOf('\\') != -1 && path.LastIndexOf('.') != -1)
                {
                    path = path.Remove(path.LastIndexOf('\\') + 1, 1);
                }

                return path.IndexOf('\\') != -1 ? path.Insert(path.IndexOf('\\'), ":") : path;
            }
            catch
            {
                // Any failure while reshaping the path falls back to showing the full path
                // unchanged.
                return e.FullPath;
            }
        }

        /// <summary>
        /// Integer percentage: 3 of 8 gives 300 / 8 = 37, so "37 %". When either count is 0 the
        /// result is "0 %".
        /// </summary>
        private string GetProgress()
        {
            var progress = "0 %";
            if (_currentCount > 0 && _maxCount > 0)
            {
                var percent = _currentCount * 100 / _maxCount;
                progress = $"{percent} %";
            }

            // More files reported than expected, for example while MaxCount is still 0, gives an
            // empty string instead of a percentage above 100.
            if (_currentCount > _maxCount) progress = "";

            return progress;
        }

        /// <summary>
        /// Works through the MainViewModel's rsync API and its OngoingBackupViewModel rather than
        /// this instance's own fields, then clears the ongoing flag before the aborted popup is
        /// shown.
        /// </summary>
        private void AbortSync(object? obj)
        {
            Log?.Info("[CMD] Aborting sync...");
            _mainViewModel.RsyncAPI.AbortSync();
            _mainViewModel.OngoingBackup = false;
            _mainViewModel.OngoingBackupViewModel.Cleanup();
            Log?.Info("Displaying 'Backup Aborted' popup...");
            AbMessageBox.ShowDialog(new BackupAbortedPopup());
        }

        /// <summary>
        /// Watcher events arrive off the GUI thread; the count and file name are changed on the GUI
        /// thread so the bound properties are only updated there.
        /// </summary>
        private void WatchForCopiedFile(object sender, FileSystemEventArgs e)
        {
            var watcherObject = (FileSystemWatcher) sender;

            Task.Run(() =>
            {
                ViewHelper.ExecuteOnGuiThread(() =>
                {
                    CurrentCount++;
                    CurrentCountString = GetProgress();
                    if (e.FullPath.Contains(watcherObject.Path))
                        CurrentFile = GetSourceFilePath(e, watcherObject);
                    else CurrentFile = e.FullPath;
                }); 
            });
        }

        private void DriveRemoved(object? sender, DriveDetectorEventArgs e)
        {
            // Only the first two characters, the drive letter and colon, are compared. The abort
            // happens only while a backup is set and MainViewModel still marks it as ongoing.
            var drive = e.Drive.Substring(0, 2);

            if (_currentBackup != null && drive == _currentBackup.Settings.Drive.Substring(0, 2) &&
                _mainViewModel.OngoingBackup)
            {
                _api.AbortSync();
                Log?.Info("Displaying 'Device Removed' popup...");
                AbMessageBox.ShowDialog(new DeviceRemovedPopup());
            }
        }
        
        public void SetCurrentBackup(string path, bool isManual, BackupCommand currentBackup)
        {
            _currentBackup = currentBackup;
            // Removing the handler before adding it keeps Finish attached once, even when the same
            // command is passed in again.
            _currentBackup.BackupFinished -= Finish;
            _currentBackup.BackupFinished += Finish;
            _currentBackupPath = path;
            _startTime = DateTime.Now;
            SubTitle = AbstractApplication.Language.GetTranslation("EasyBackup.Ongoing.Sub");
            if (_currentBackup.Settings.Type == BackupType.Network || _currentBackup.Settings.Type == BackupType.Local)
                SubTitle = AbstractApplication.Language.GetTranslation("EasyBackup.Ongoing.Sub.Local");

            // The previous watcher is detached and disposed before it is replaced, so it stops
            // counting into this instance.
            if (Watcher != null)
            {
                Watcher.Created -= WatchForCopiedFile;
                Watcher.Dispose();
            }                
            
            Watcher = new FileSystemWatcher { Path = (path + @"\")};
            Log?.Info("Watcher Path: " + path);

            // TestWatcher runs synchronously and can block this call for up to 5 seconds while
            // waiting for the test event, and longer while the test file is removed.
            TestWatcher();


            if (_watcherIsWorking)
            {
                ShowProgressBar = true;
                Watcher.IncludeSubdirectories = true;
                Watcher.Created += WatchForCopiedFile;
                Watcher.EnableRaisingEvents = true;
            }
            else
            {
                // Without working watcher events no progress can be counted, so the warning is
                // shown in place of the progress bar.
                ShowProgressBar = false;
                Watcher.EnableRaisingEvents = false;
            }
        }

        /// <summary>
        /// Checks whether the watcher reports file creation under the target path by writing
        /// test\test\test.txt there and waiting for the matching Created event.
        /// </summary>
        private void TestWatcher()
        {
            _autoResetEvent = new AutoResetEvent(false);

            var testPath = ZlpPathHelper.Combine(Watcher.Path, _testPath);

            // The handler is attached and events enabled before the file is written, so the
            // Created event cannot be missed.
            Watcher.Created += TestFileCreation;
            Watcher.IncludeSubdirectories = true;
            Watcher.EnableRaisingEvents = true;

            try
            {
                ZlpIOHelper.CreateDirectory(testPath);
                using (var fileHandle = ZlpIOHelper.CreateFileHandle(
                    ZlpPathHelper.Combine(testPath, "test.txt"),
                    CreationDisposition.CreateAlways,
                    FileAccess.GENERIC_ALL,
                    FileShare.None))
                using (var fs = new FileStream(fileHandle, System.IO.FileAccess.ReadWrite))
                {
                    var bytes = System.Text.Encoding.ASCII.GetBytes("test");
                    fs.Write(bytes, 0, bytes.Length);
                }
            
                // Waits at most 5000 ms; on timeout _watcherIsWorking keeps its value and the
                // watcher counts as not working.
                _autoResetEvent.WaitOne(5000);
                Watcher.Created -= TestFileCreation;
                DeleteTestFile();
            }
            catch (Exception e)
            {
                // If the folder or file cannot be created, the partial test folder is removed
                // directly, without waiting for file access.
                Log?.Warn("Error testing access to: " + testPath, e);
                Watcher.Created -= TestFileCreation;
                DeleteTestFolder(ZlpPathHelper.Combine(Watcher.Path, "test"));
            }            
        }

        /// <summary>
        /// The file is opened with FileShare.None, so this succeeds only while no other handle
        /// holds the file. It returns true only for a non-empty file; a missing file or an open
        /// error gives false.
        /// </summary>
        private bool IsFileReady(string filename)
        {
            try
            {
                if (!ZlpIOHelper.FileExists(filename))
                {
                    return false;
                }

                using var fileHandle = ZlpIOHelper.CreateFileHandle(
                    filename,
                    CreationDisposition.OpenExisting,
                    FileAccess.GENERIC_READ,
                    FileShare.None);
                using var fs = new FileStream(fileHandle, System.IO.FileAccess.Read);
                // If we can open it for reading then we are done
                return fs.Length > 0;
            }
            catch (Exception e)
            {
                Log?.Debug("Error accessing file: '" + filename + "'", e);
                return false;
            }
        }

        /// <summary>
        /// Polls IsFileReady up to 20 times with 500 ms pauses, so at most about 10 seconds. If the
        /// first check succeeds, tries is still 20 and the method returns at once.
        /// </summary>
        private void TryAccess(string path)
        {
            const int maxTries = 20;
            var tries = maxTries;
            for (; tries > 0 && !IsFileReady(path); --tries)
            {
                Thread.Sleep(500);
            }           
            // tries reaches 0 only when every attempt failed; the method then logs and returns
            // without throwing.
            if (tries > 0) return;
            Log?.Warn($"Could not access '{path}' after {maxTries} attempts! Exists: {ZlpIOHelper.FileExists(path)}");
        }

        /// <summary>
        /// Waits until test.txt can be opened exclusively, then deletes the whole top-level test
        /// folder recursively.
        /// </summary>
        private void DeleteTestFile()
        {
            try
            {
                TryAccess(ZlpPathHelper.Combine(Watcher.Path, _testPath, "test.txt"));
                var testPath = ZlpPathHelper.Combine(Watcher.Path, "test");
                if (!DeleteTestFolder(testPath))
                {
                    // If the first delete fails, the last '!' is removed from the path and the
                    // delete is tried once more.
                    if (testPath.Contains("!")) testPath = testPath.Remove(testPath.LastIndexOf('!'), 1);
                    DeleteTestFolder(testPath);
                }
                Log?.Info($"Test folder '{testPath}' exists: {ZlpIOHelper.DirectoryExists(testPath)}");
            }
            catch (Exception e)
            {
                Log?.Warn("Could not delete test folder/file", e);
            }
        }

        /// <summary>
        /// Returns true only when the folder existed and was deleted; a missing folder or a failed
        /// delete gives false.
        /// </summary>
        private bool DeleteTestFolder(string path)
        {
            if (ZlpIOHelper.DirectoryExists(path))
            {
                try
                {
                    ZlpIOHelper.DeleteDirectory(path, true);
                    return true;
                }
                catch (Exception e)
                {
                    Log?.Warn("Could not delete test folder at: " + path, e);
                }
            }

            return false;
        }

        /// <summary>
        /// Runs on the watcher's thread; only the exact test file path counts, and other files
        /// created meanwhile are ignored.
        /// </summary>
        private void TestFileCreation(object sender, FileSystemEventArgs e)
        {
            if (e.FullPath == ZlpPathHelper.Combine(Watcher.Path, _testPath, "test.txt"))
            {
                _watcherIsWorking = true;
                _autoResetEvent.Set();
            }
        }

        /// <summary>
        /// Two rsync messages, matched by substring, end the backup with a popup; any other message
        /// is only logged and the sync continues.
        /// </summary>
        private void ProcessError(object? sender, RsyncEventArgs e)
        {
            if (e.RSyncMessage.Contains("No space left on device"))
            {
                // The popup is queued through Task.Run, so the flag and the abort below do not
                // wait for the dialog.
                Task.Run(() =>
                {
                    ViewHelper.ExecuteOnGuiThread(() =>
                    {
                        Log?.Info("Displaying 'Device Full' popup...");
                        AbMessageBox.ShowDialog(new DeviceFullPopup());
                    });
                });
                _mainViewModel.OngoingBackup = false;
                _api.AbortSync();
            }
            else if (e.RSyncMessage.Contains("cygheap base mismatch detected"))
            {
                Task.Run(() =>
                {
                    ViewHelper.ExecuteOnGuiThread(() =>
                    {
                        Log?.Info("Displaying 'Cygheap base mismatch error' popup...");
                        AbMessageBox.ShowDialog(new BackupErrorPopup());
                    });
                });
                _mainViewModel.OngoingBackup = false;
                _api.AbortSync();
            }
            else
                Log?.Error("Error during Backup: " + e.RSyncMessage);
        }

        /// <summary>
        /// Called when the rsync process finishes; setting the count to the maximum makes the text
        /// read "100 %" whenever MaxCount is above 0.
        /// </summary>
        private void FillUpProgressBar(object? sender, EventArgs e)
        {
            CurrentCount = _maxCount;
            // Assigned explicitly because the CurrentCount setter leaves the text unchanged when
            // the count already equalled the maximum.
            CurrentCountString = GetProgress();
            CurrentFile = AbstractApplication.Language.GetTranslation("EasyBackup.Ongoing.Finish");
        }
        
        /// <summary>
        /// Detaches itself from the command first. When a notification control is shown, it is
        /// closed; otherwise the finished view is opened.
        /// </summary>
        private void Finish(object? sender, EventArgs e)
        {
            var backup = sender as BackupCommand;
            backup.BackupFinished -= Finish;
            if (UserControl != null)
            {
                ViewHelper.ExecuteOnGuiThread(() =>
                {
                    Close?.Invoke(this, new EventArgs());
                    UserControl = null;
                });
            }
            else
                Task.Run(() =>
                {
                    // The view switch is delayed 500 ms; the lambda uses the local backup, so the
                    // Cleanup call below does not affect it.
                    Thread.Sleep(500);
                    ViewHelper.ExecuteOnGuiThread(() =>
                    {
                        _mainViewModel.SetCurrentView(EBViewKind.BackupFinished, backup.Settings.Type);
                    });
                });
            // Only the first backup stores its duration in milliseconds; the flag is cleared and
            // the jobs are saved, so this runs once per job.
            if (backup.Settings.FirstBackup)
            {
                var time = DateTime.Now - _startTime;
                backup.FirstBackupTime = time.TotalMilliseconds;
                backup.Settings.FirstBackup = false;
                _mainViewModel.BackupJobs.Save();
                if (backup.Settings.Type == BackupType.Default)
                {
                    ViewHelper.ExecuteOnGuiThread(() => AbMessageBox.ShowDialog(new FirstBackupPopupViewModel()));
                }
            }

            // Cleanup nulls UserControl at once, while the GUI-thread lambda above may still run
            // afterwards.
            Cleanup();
        }

        /// <summary>
        /// Same close step as in Finish, but it runs on the caller's thread.
        /// </summary>
        internal void CloseNotification()
        {
            Close?.Invoke(this, new EventArgs());
            UserControl = null;
        }
    }
}
