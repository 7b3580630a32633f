namespace EasyBackup.Model.Enums
{
    /// <summary>
    /// Views that the main view model switches between through SetCurrentView.
    /// </summary>
    public enum EBViewKind
    {
        Startup,
        CreateBackup,
        Settings,
        WaitForUSB,
        BackupSettings,
        BackupFinished,
        Restore,
        Test,
        OngoingBackup,
        Expert,
        EditBackup,
        SelectBackupType,
        DevView,
        BackupAutomation
    }
}
