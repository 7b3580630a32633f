// Stand-in for the AlphaVSS library (Volume Shadow Copy Service wrapper, not served by the registry here).
// It offers the types the code uses; creating backup components always fails, since no shadow copies can be made.
using System;
using System.Collections.Generic;

namespace Alphaleonis.Win32.Vss
{
    public enum VssSnapshotContext
    {
        Backup = 0
    }

    public enum VssBackupType
    {
        Full = 1
    }

    public class VssBadStateException : Exception
    {
    }

    public class VssSnapshotProperties
    {
        public string SnapshotDeviceObject { get; }
    }

    public interface IVssBackupComponents : IDisposable
    {
        IList<object> WriterStatus { get; }
        void InitializeForBackup(string bcdDocument);
        void SetContext(VssSnapshotContext context);
        void GatherWriterMetadata();
        void SetBackupState(bool selectComponents, bool backupBootableSystemState, VssBackupType backupType, bool partialFileSupport);
        Guid StartSnapshotSet();
        bool IsVolumeSupported(string volumeName);
        Guid AddToSnapshotSet(string volumeName);
        void PrepareForBackup();
        void DoSnapshotSet();
        VssSnapshotProperties GetSnapshotProperties(Guid snapshotId);
        int DeleteSnapshotSet(Guid snapshotSetId, bool forceDelete);
    }

    public interface IVssFactory
    {
        IVssBackupComponents CreateVssBackupComponents();
    }

    public sealed class VssFactoryProvider
    {
        public static VssFactoryProvider Default { get; } = new VssFactoryProvider();

        public IVssFactory GetVssFactory() => new UnavailableVssFactory();

        private sealed class UnavailableVssFactory : IVssFactory
        {
            public IVssBackupComponents CreateVssBackupComponents()
            {
                throw new NotSupportedException("Volume shadow copies are not available in this stand-in");
            }
        }
    }
}
