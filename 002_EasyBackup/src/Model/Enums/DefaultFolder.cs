namespace EasyBackup.Model.Enums
{
    /// <summary>
    /// The user's special folders a job can back up; None marks a custom folder.
    /// </summary>
    public enum DefaultFolder
    {
        None = 0,
        Documents,
        Images,
        Music,
        Videos
    }
}
