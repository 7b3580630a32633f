using EasyBackup.ViewModel.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace EasyBackup.ViewModel.Commands
{
    /// <summary>
    /// Settings of one backup job, filled by the setup steps. Defaults: all four file categories
    /// on, manual period at 12:00, Monday, and first backup true.
    /// </summary>
    public class BackupCommandSettings
    {
        /// <summary>
        /// Kind of target the job writes to.
        /// </summary>
        public enum BackupType { USB, NETWORK, LOCAL, DEFAULT };
        public BackupType Type { get; set; }
        public bool IsDefaultBackup { get; set; }

        /// <summary>
        /// DeleteBackupCommand removes the job from BackupJobs.Jobs by this ID.
        /// </summary>
        public string BackupID { get; set; }


        #region Backup Tab
        /// <summary>
        /// True : backups videos
        /// </summary>
        public bool UseVideos { get; set; } = true;
        /// <summary>
        /// True : backups documents
        /// </summary>
        public bool UseDocuments { get; set; } = true;
        /// <summary>
        /// True : backups music
        /// </summary>
        public bool UseMusic { get; set; } = true;
        /// <summary>
        /// True : backups images
        /// </summary>
        public bool UseImages { get; set; } = true;
        /// <summary>
        /// Collection of folders that are to be backed up
        /// </summary>
        public ObservableCollection<string> BackupFolders { get; set; } = new ObservableCollection<string>();
        #endregion

        #region Naming Tab
        /// <summary>
        /// Name of the Backup to be performed
        /// </summary>
        public string Name { get; set; } = "";
        #endregion

        #region Target Tab
        /// <summary>
        /// Target path to be backed up
        /// </summary>
        public string Drive { get; set; } = "";
        
        /// <summary>
        /// True : first backup of the backup job
        /// </summary>
        public bool FirstBackup { get; set; } = true;
        #endregion

        #region Backup Timing Tab
        /// <summary>
        /// Period that specifies how frequent the backup shall be backed up
        /// </summary>
        public Period BackupPeriod { get; set; } = Period.manual;
        /// <summary>
        /// Time value for the hour, how often the backup should be backed up
        /// </summary>
        public int BackupHour { get; set; } = 12;
        /// <summary>
        /// Time value for the minute, how often the backup should be backed up
        /// </summary>
        public int BackupMinute { get; set; }
        /// <summary>
        /// Time value for the day of week value, how often the backup should be backed up
        /// </summary>
        public DayOfWeek BackupDay { get; set; } = DayOfWeek.Monday;
        #endregion
        #region Other Settings
        /// <summary>
        /// True : ejects the drive after the backup has finished
        /// </summary>
        public bool EjectDriveAfterFinish { get; set; }
        #endregion

        /// <summary>
        /// The rsync api instance that this backup job uses internally
        /// </summary>
        public AbRsyncAPI.RsyncAPI RsyncApi { get; set; }
    }
}
