/*
 * Minimizes the main window and reports itself unavailable while that window is minimized.
 */
namespace EasyBackup.ViewModel.Commands
{
    using System.Windows;

    /// <summary>
    /// Strongly-Typed command to minimize the application.
    /// </summary>
    /// <seealso cref="System.Windows.Input.ICommand" />
    public class MinimizeApplicationCommand : BaseCommand, System.Windows.Input.ICommand
    {
        public void Execute(object parameter)
        {
            System.Windows.Application.Current.MainWindow.WindowState = WindowState.Minimized;

            // CanExecute is false once the window is minimized. Raising the event lets bound
            // controls re-query it and disable themselves.
            RaiseCanExecuteChanged();
        }

        public override bool CanExecute(object parameter)
        {
            return System.Windows.Application.Current.MainWindow.WindowState != WindowState.Minimized;
        }
    }
}
