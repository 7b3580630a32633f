/*
 * Holds the application's GUI settings, persisted through BaseSettings at the path given to the
 * constructor. Most feature flags default to true. Load delegates to
 * BaseSettings.Load<AppSettings>. Save catches every exception from the base save and logs it, so
 * a failed write never reaches the caller.
 */
namespace EasyBackup.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using AlbeLix.Models;
    using EasyBackup.Model.Enums;
    using EasyBackup.ViewModel.Commands;

    /// <summary>
    /// Application GUI settings
    /// </summary>
    public class AppSettings : BaseSettings
    {
        /// <summary>
        /// Every instance starts with FirstBackup set to true until a loaded value or the code
        /// changes it.
        /// </summary>
        public bool FirstBackup { get; set; } = true;
        public bool UseVideos { get; set; } = true;
        public bool UseDocuments { get; set; } = true;
        public bool UseMusic { get; set; } = true;
        public bool UseImages { get; set; } = true;
        public bool ShowNonNTFSDialog { get; set; } = true;
        public bool DoNotShowAgainWarningDialogForVersion16 { get; set; }
        public string? BackupID { get; set; }
        public string? ManualBackupID { get; set; }
        public ObservableCollection<string> BackupFolders { get; set; } = new ObservableCollection<string>();
        /// <summary>
        /// NextManualBackup, LastBackup and NextReminder default to one day before construction
        /// time, so on a new instance all three already lie in the past.
        /// </summary>
        public DateTime NextManualBackup { get; set; } = DateTime.Now.AddDays(-1);
        public DateTime LastBackup { get; set; } = DateTime.Now.AddDays(-1);
        public DateTime NextReminder { get; set; } = DateTime.Now.AddDays(-1);
        public bool HideMinimizeNotification { get; set; }
        public bool IgnoreCloudFolder { get; set; } = true;
        public EBViewKind LastOpenView { get; set; }
        /// <summary>
        /// Backup commands are keyed by string; the key is not checked against anything here.
        /// </summary>
        public Dictionary<string, BackupCommand> BackupJobs { get; set; } = new Dictionary<string, BackupCommand>();
        public DateTime LastTrialScreenShownDate { get; set; }

        /// <summary>
        /// The path is handed to BaseSettings, which the base Save uses as its target.
        /// </summary>
        public AppSettings(string path)
            : base(path)
        {
        }

        /// <summary>
        /// Builds an instance with an empty path by chaining to the path constructor.
        /// </summary>
        public AppSettings()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Loads the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        /// <see cref="AppSettings" />.
        /// </returns>
        public static AppSettings Load(string filePath)
        {
            return BaseSettings.Load<AppSettings>(filePath);
        }

        public override void Save()
        {
            try
            {
                // Any exception from the base save is logged and then dropped, so callers cannot
                // tell whether the write succeeded.
                base.Save();
            }
            catch (Exception e)
            {
                // If Log is null, the failure is lost without any record.
                AbDefault.AbstractApplication.Log?.Error("Error while saving settings", e);
            }
        }
    }
}
