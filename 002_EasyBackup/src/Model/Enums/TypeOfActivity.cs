namespace EasyBackup.Model.Enums
{
    /// <summary>
    /// The slides of the start view, used as the slide index.
    /// </summary>
    public enum TypeOfActivity
    {
        BackUp = 0,
        Recovery = 1,
        ExpertMode = 2
    }
}
