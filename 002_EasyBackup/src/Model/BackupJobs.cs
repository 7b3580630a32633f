/*
 * Persists the backup jobs through BaseSettings: a Jobs dictionary keyed by BackupID, a separate
 * AutomaticBackupCommand and a NextBackups map of dates. Load reads the file or falls back to a
 * new instance. If no Jobs dictionary exists, it seeds one default USB job stored both as
 * AutomaticBackupCommand and in Jobs under the same new GUID, and saves. It then calls
 * SynchronizeAutomaticBackupCommand so the automatic command is replaced by the Jobs entry that
 * shares its BackupID. Save logs failures instead of throwing, so neither step passes a write
 * error upward.
 */
namespace EasyBackup.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.Json;

    using AlbeLix.Models;
    using AbTelemetry;
    using EasyBackup.Model.Enums;
    using EasyBackup.ViewModel.Commands;

    public class BackupJobs : BaseSettings
    {
        public BackupJobs()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Maps a string key to a DateTime; nothing in this class reads or writes it.
        /// </summary>
        public Dictionary<string, DateTime> NextBackups { get; set; } = new Dictionary<string, DateTime>();

        public BackupJobs(string filepath)
            : base(filepath)
        {
        }

        public BackupCommand? AutomaticBackupCommand { get; set; }

        /// <summary>
        /// Stays null until Load finds no dictionary and creates one; a null value triggers the
        /// seeding of the default auto job.
        /// </summary>
        public Dictionary<string, BackupCommand>? Jobs { get; set; }

        public static BackupJobs? Load(string filePath)
        {
            AbDefault.AbstractApplication.Log?.Info("Attempting to load jobs from: " + filePath);

            var jobs = BaseSettings.Load<BackupJobs>(filePath);

            // A null result from the base loader is replaced by an empty instance bound to the
            // same path, so the later Save writes to filePath.
            if (jobs == null)
            {
                jobs = new BackupJobs(filePath);
            }

            // create automatic backup configuration if it does not exist
            if (jobs.Jobs == null)
            {
                AbDefault.AbstractApplication.Log?.Info("Creating default configuration for auto backup...");

                jobs.Jobs = new Dictionary<string, BackupCommand>();
                // The GUID is both the dictionary key and the job's BackupID, which is what lets
                // the sync step find this job again in later loads.
                var id = Guid.NewGuid().ToString();
                var autoBackup = new BackupCommand()
                {
                    Settings = new BackupCommandSettings()
                    {
                        Name = "EasyBackup Auto USB",
                        Type = BackupType.Default,
                        BackupID = id,
                        FirstBackup = true,
                        EjectDriveAfterFinish = true,
                        UseDocuments = true,
                        UseImages = true,
                        UseMusic = true,
                        UseVideos = true,
                    },
                };
                jobs.AutomaticBackupCommand = autoBackup;
                // The same object goes into both AutomaticBackupCommand and Jobs. Within this
                // session they compare equal, and the sync step leaves them as they are.
                jobs.Jobs.Add(id, autoBackup);
                // The seeded configuration is written before syncing, so a reload finds Jobs
                // present and does not create a second auto job.
                jobs.Save();
            }

            // Runs on every load, including a fresh seed, where it returns early because both
            // references match.
            jobs.SynchronizeAutomaticBackupCommand();

            // The count is logged and sent as local telemetry only when at least one job exists.
            if (jobs != null && jobs.Jobs != null && jobs.Jobs.Any())
            {
                AbDefault.AbstractApplication.Log?.Info($"Loaded {jobs.Jobs.Count} jobs.");
                AbTelemetryFacade.AddLocalEventTelemetry(
                    "UsageData",
                    "settingsload",
                    "AvailableBackupJobs",
                    jobs.Jobs.Count,
                    null,
                    true);
            }

            return jobs;
        }

#pragma warning disable CA1031 // Do not catch general exception types
        private void SynchronizeAutomaticBackupCommand()
        {
            try
            {
                var backupId = this.AutomaticBackupCommand?.Settings?.BackupID;
                // Nothing changes when the automatic command has no BackupID, when there are no
                // jobs, or when the Jobs entry with that ID is missing or has null Settings.
                if (backupId == null
                    || this.Jobs is null
                    || !this.Jobs.TryGetValue(backupId!, out var mirroredJob)
                    || mirroredJob?.Settings is null)
                {
                    return;
                }

                // When == finds the Jobs entry equal to the automatic command, there is nothing to
                // adopt and no save is done.
                if (mirroredJob == this.AutomaticBackupCommand)
                {
                    return;
                }

                // Both settings objects are serialized to JSON only to compare their contents. The
                // result decides whether a warning is logged, not whether the replacement happens.
                var automaticSerialized = JsonSerializer.Serialize(this.AutomaticBackupCommand.Settings);
                var listSerialized = JsonSerializer.Serialize(mirroredJob.Settings);
                if (automaticSerialized != listSerialized)
                {
                    AbDefault.AbstractApplication.Log?.Warn($"Automatic backup job '{backupId}' differs from the job with the same ID in the jobs list. Adapting automatic backup job to the one from the jobs list.");
                    AbDefault.AbstractApplication.Log?.Info($"Automatic backup settings before adaption: {this.AutomaticBackupCommand.Settings}");
                    AbDefault.AbstractApplication.Log?.Info($"Jobs list settings: {mirroredJob.Settings}");
                }
                // Whenever the two differ by ==, the Jobs entry replaces the automatic command,
                // even when their JSON is identical. The replacement is then saved.
                this.AutomaticBackupCommand = mirroredJob;
                this.Save();
            }
            catch (Exception e)
            {
                // Errors from serializing, comparing or saving are logged and swallowed, so Load
                // still returns the jobs.
                AbDefault.AbstractApplication.Log?.Error("Error while comparing automatic backup job with jobs list", e);
                return;
            }
        }
#pragma warning restore CA1031

        public override void Save()
        {
            try
            {
                // A failing base save is logged instead of thrown, which keeps Load and the sync
                // step from failing on a write error.
                base.Save();
            }
            catch (Exception e)
            {
                AbDefault.AbstractApplication.Log?.Error("Error while saving backup job settings", e);
            }
        }
    }
}
