namespace EasyBackup.ViewModel.ViewModels
{
    /// <summary>
    /// Views that the main view model switches between through setCurrentView.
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
        EditBackup
    }
}
