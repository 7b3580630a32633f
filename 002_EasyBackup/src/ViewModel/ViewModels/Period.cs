namespace EasyBackup.ViewModel.ViewModels
{
    /// <summary>
    /// How often a job runs; BackupCommandSettings defaults to manual.
    /// </summary>
    public enum Period
    {
        dayly,
        weekly,
        monthly,
        manual
    }
}
