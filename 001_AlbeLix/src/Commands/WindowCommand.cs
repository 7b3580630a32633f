/*
 * Selects GeneralWindowCommand's action; Close is 0, so it is the default.
 */
namespace AlbeLix.Commands
{
    public enum WindowCommand
    {
        Close = 0,
        Minimize = 1,
        ToggleMaximize = 2
    }
}
