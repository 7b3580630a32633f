/*
 * Switches the main window between Maximized and Normal; any state other than Maximized, including
 * Minimized, becomes Maximized.
 */
namespace EasyBackup.ViewModel.Commands
{
    using System.Windows;

    /// <summary>
    /// Strongly-Typed command to maximize/restore the application.
    /// </summary>
    /// <seealso cref="System.Windows.Input.ICommand" />
    public class ToggleApplicationSizeCommand : BaseCommand, System.Windows.Input.ICommand
    {
        public void Execute(object parameter)
        {
            System.Windows.Application.Current.MainWindow.WindowState = System.Windows.Application.Current.MainWindow.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

            // Bound controls are asked to re-query CanExecute after the window state changes.
            RaiseCanExecuteChanged();
        }
    }
}
