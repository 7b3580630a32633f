namespace EasyBackup.View.Converters
{
    /// <summary>
    /// The corners ControlLengthToCircularCornerRadiusConverter rounds.
    /// </summary>
    public enum CornerRadiusPosition
    {
        All,
        Left,
        Right
    }
}
