/*
 * Shared names for the configuration file, the day, week, month and year folders, their resource
 * keys and log file naming.
 */
namespace EasyBackup.Model
{
    public static class StringConstants
    {
        /// <summary>
        /// OpenRestoreViewCommand joins this name to a job's drive to decide whether a restore can
        /// open.
        /// </summary>
        public static readonly string CONFIG_FILE_NAME = "EasyBackupConf.xml";
        public static readonly string BACKUP_DAYS_FOLDER_NAME = "DaysFolderName";
        public static readonly string BACKUP_WEEKS_FOLDER_NAME = "WeeksFolderName";
        public static readonly string BACKUP_MONTHS_FOLDER_NAME = "MonthsFolderName";
        public static readonly string BACKUP_YEARS_FOLDER_NAME = "YearsFolderName";
        /// <summary>
        /// Each key is "EasyBackup.Backup." plus the matching name, for example
        /// "EasyBackup.Backup.DaysFolderName". Static initializers run in textual order, so the
        /// NAME fields must stay above the RESKEY fields. If they were moved below, the names would
        /// still be null here and the key would be just the prefix.
        /// </summary>
        public static readonly string BACKUP_DAYS_FOLDER_RESKEY = "EasyBackup.Backup." + BACKUP_DAYS_FOLDER_NAME;
        public static readonly string BACKUP_WEEKS_FOLDER_RESKEY = "EasyBackup.Backup." + BACKUP_WEEKS_FOLDER_NAME;
        public static readonly string BACKUP_MONTHS_FOLDER_RESKEY = "EasyBackup.Backup." + BACKUP_MONTHS_FOLDER_NAME;
        public static readonly string BACKUP_YEARS_FOLDER_RESKEY = "EasyBackup.Backup." + BACKUP_YEARS_FOLDER_NAME;
        public static readonly string BACKUP_LOG_FOLDER_NAME = "Logs";
        public static readonly string BACKUP_LOG_FILE_PREFIX = "Backup";
    }
}
