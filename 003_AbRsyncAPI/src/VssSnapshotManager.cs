using Alphaleonis.Win32.Vss;
using AbLog.Commons.Interfaces;
using System;
using System.IO;
using System.Threading;

namespace AbRsyncAPI
{
    /// <summary>
    /// Takes one VSS snapshot of one volume and exposes its files by path. Dispose deletes the
    /// snapshot and releases the backup components.
    /// </summary>
    public sealed class VssSnapshotManager : IDisposable
    {
        private readonly IAbLog _log = null;
        private IVssBackupComponents _backup = null;
        private Guid _snapshotSetId;
        private Guid _snapshotId;
        private VssSnapshotProperties _props = null;
        private bool _disposed = false;

        public VssSnapshotManager(IAbLog log)
        {
            _log = log;
        }

        public void CreateSnapshot(string volumeName)
        {
            // Ensure the volume name ends with a backslash.
            if (!volumeName.EndsWith(@"\"))
            {
                volumeName += @"\";
            }

            // Create the VSS factory and initialize the backup components.
            IVssFactory vssImplementation = VssFactoryProvider.Default.GetVssFactory();
            _backup = vssImplementation.CreateVssBackupComponents();
            try
            {
                _backup.InitializeForBackup(null);
                _backup.SetContext(VssSnapshotContext.Backup);
                _backup.GatherWriterMetadata();
                // Wait for any asynchronous writer operation to complete.
                WaitForOperation();

                // Selects a full backup with no component selection, no bootable system state and
                // no partial-file support.
                _backup.SetBackupState(false, false, VssBackupType.Full, false);
                _snapshotSetId = _backup.StartSnapshotSet();

                // Check whether the volume is supported
                if (!_backup.IsVolumeSupported(volumeName))
                    throw new NotSupportedException($"Volume {volumeName} not supported for VSS.");

                // Add the volume to the snapshot set.
                _snapshotId = _backup.AddToSnapshotSet(volumeName);
                _backup.PrepareForBackup();
                // Wait for prepare-for-backup to complete.
                WaitForOperation();

                _backup.DoSnapshotSet();
                // Allow ample time for the snapshot to be taken.
                WaitForOperation();

                _log?.Info($"Snapshot created successfully: {_snapshotId}");
            }
            catch
            {
                // Cleanup the snapshot set if something fails.
                CleanupSnapshot();
                throw;
            }
        }

        /// <summary>
        /// Gets the root path for accessing the snapshot.
        /// </summary>
        public string Root
        {
            get
            {
                // Reading Root after Dispose throws.
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(VssSnapshotManager));
                }
                // The snapshot properties are fetched once and cached until CleanupSnapshot. Root
                // is null while no snapshot exists.
                if (_props == null && _backup != null && _snapshotId != Guid.Empty)
                {
                    _props = _backup.GetSnapshotProperties(_snapshotId);
                }
                return _props?.SnapshotDeviceObject;
            }
        }

        /// <summary>
        /// Maps a file in the original volume to its corresponding path in the snapshot.
        /// </summary>
        /// <param name="localPath">
        /// The full path to the file on the source drive (for example, "C:\Users\John\Documents\myFile.txt").
        /// </param>
        /// <returns>
        /// The corresponding path in the snapshot (for example,
        /// "\\?\GLOBALROOT\Device\HarddiskVolumeShadowCopy1\Users\John\Documents\myFile.txt").
        /// </returns>
        public string GetSnapshotPath(string localPath)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(VssSnapshotManager));
            }

            _log?.Info("New volume: " + this.Root);

            // Ensure that a snapshot device root is available
            if (string.IsNullOrEmpty(this.Root))
            {
                throw new InvalidOperationException("No snapshot available");
            }

            // Strip the drive root from the local path (e.g., "C:\")
            // If the local path is rooted, remove its drive portion.
            string driveRoot;
            if (Path.IsPathRooted(localPath))
            {
                driveRoot = Path.GetPathRoot(localPath);         // e.g. "C:\"
                // Replace removes every occurrence of the root, not only the leading one.
                localPath = localPath.Replace(driveRoot, string.Empty);    // e.g. "Users\John\Documents\myFile.txt"
            }

            string rootSlash = Path.DirectorySeparatorChar.ToString();
            // Ensures exactly one separator between the device root and the relative path, e.g.
            // "...ShadowCopy1" + "\" + "Users\a.txt".
            if (!Root.EndsWith(rootSlash) 
                && !localPath.StartsWith(rootSlash))
            {
                localPath = localPath.Insert(0, rootSlash);
            }

            localPath = localPath.Insert(0, Root);

            _log?.Info("Converted path: "+ localPath);

            // Combine the snapshot device, for example:
            // "\\?\GLOBALROOT\Device\HarddiskVolumeShadowCopy1\Users\John\Documents\myFile.txt"
            return localPath;
        }

        /// <summary>
        /// Cleans up the snapshot.
        /// </summary>
        public void CleanupSnapshot()
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                if (_snapshotSetId != Guid.Empty && _backup != null)
                {
                    // The second argument forces deletion of the whole snapshot set.
                    _backup.DeleteSnapshotSet(_snapshotSetId, true);
                }
            }
            catch (Exception ex)
            {
                _log?.Warn("Error cleaning up snapshot", ex);
            }
            finally
            {
                // The ids are cleared even when deletion fails, so Root returns null afterwards
                // and a second call does nothing.
                _snapshotSetId = Guid.Empty;
                _snapshotId = Guid.Empty;
                _props = null;
            }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                CleanupSnapshot();
                if (_backup != null)
                {
                    _backup.Dispose();
                    _backup = null;
                }
                _disposed = true;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Waits for VSS operations to complete by repeatedly querying the writer status.
        /// </summary>
        private void WaitForOperation()
        {
            // Gives up after 50 checks spaced 100 ms apart, about 5 seconds in total.
            const int maxRetries = 50;
            int retries = 0;

            while (retries < maxRetries)
            {
                try
                {
                    // Accessing WriterStatus may throw a VssBadStateException if operations are still pending.
                    var status = _backup.WriterStatus;
                    break;
                }
                catch (VssBadStateException)
                {
                    Thread.Sleep(100);
                    retries++;
                }
                catch (Exception ex)
                {
                    _log?.Error("Error checking operation status.", ex);
                    throw;
                }
            }

            if (retries >= maxRetries)
            {
                throw new TimeoutException("VSS operation timed out after waiting for completion");
            }
        }
    }
}
