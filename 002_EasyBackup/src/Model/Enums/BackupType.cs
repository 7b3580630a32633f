namespace EasyBackup.Model.Enums
{
    /// <summary>
    /// Kind of target a job writes to; jobs are stored with these numbers.
    /// </summary>
    public enum BackupType
    {
        Sync,
        Network,
        Local,
        Default
    }
}
