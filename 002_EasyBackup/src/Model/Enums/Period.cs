namespace EasyBackup.Model.Enums
{
    /// <summary>
    /// How often a job runs; BackupCommandSettings defaults to Manual.
    /// </summary>
    public enum Period
    {
        Daily,
        Weekly,
        Monthly,
        Manual
    }
}
