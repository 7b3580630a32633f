using EasyBackup.Helpers;
using EasyBackup.Model.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Serialization;

namespace EasyBackup.Model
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
        public BackupType Type { get; set; }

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
        /// <summary>
        /// Unchecked subfolders that are left out, keyed by the backed up folder
        /// </summary>
        public Dictionary<string, List<string>> ExcludedFolders { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// The default folders that are enabled
        /// </summary>
        public IEnumerable<DefaultFolder> GetDefaultFolders()
        {
            var defaultFolders = new List<DefaultFolder>();
            if (UseDocuments) defaultFolders.Add(DefaultFolder.Documents);
            if (UseImages) defaultFolders.Add(DefaultFolder.Images);
            if (UseMusic) defaultFolders.Add(DefaultFolder.Music);
            if (UseVideos) defaultFolders.Add(DefaultFolder.Videos);
            return defaultFolders;
        }

        /// <summary>
        /// The enabled default folders followed by the custom folders
        /// </summary>
        public IEnumerable<string> GetEffectiveBackupFolders()
        {
            var folders = PathHelper.GetDefaultBackupFolders(GetDefaultFolders(), null).Select(f => f.Path).Where(p => !string.IsNullOrEmpty(p)).ToList();
            folders.AddRange(BackupFolders.Where(f => !folders.Contains(f)));
            return folders;
        }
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
        public Period BackupPeriod { get; set; } = Period.Manual;
        /// <summary>
        /// Time value for the hour, how often the backup should be backed up
        /// </summary>
        public int BackupHour { get; set; } = 12;
        /// <summary>
        /// Time value for the minute, how often the backup should be backed up
        /// </summary>
        public int BackupMinute { get; set; }
        /// <summary>
        /// The days of week a weekly backup runs on
        /// </summary>
        public List<DayOfWeek> BackupDays { get; set; } = new List<DayOfWeek> { DayOfWeek.Monday };
        /// <summary>
        /// The day of month a monthly backup runs on
        /// </summary>
        public int MonthlyDay { get; set; } = 1;
        /// <summary>
        /// The first day the schedule starts on
        /// </summary>
        public DateTime? StartingOn { get; set; }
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
        [JsonIgnore]
        public AbRsyncAPI.RsyncAPI RsyncApi { get; set; }
    }
}
