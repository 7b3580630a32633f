/*
 * Brings the main window to the front, restoring it if it is minimized, by running on the
 * application's dispatcher. It does nothing at design time or when there is no application,
 * dispatcher or main window.
 */
namespace EasyBackup.ViewModel.Commands
{
    using System.Windows;
    using AlbeLix.Helper;

    /// <summary>
    /// Strongly-Typed command to show the application.
    /// </summary>
    /// <seealso cref="System.Windows.Input.ICommand" />
    public class ShowApplicationCommand : BaseCommand, System.Windows.Input.ICommand
    {
        public void Execute(object parameter)
        {
            {
                // At design time it returns before touching Application.Current.
                if(DebugHelper.IsDesignTime())
                {
                    return;
                }

                // Dispatcher.Invoke runs the block synchronously on the UI thread. With no current
                // application or dispatcher, the null-conditional operators skip it entirely.
                System.Windows.Application.Current?.Dispatcher?.Invoke(() =>
                {

                    if (System.Windows.Application.Current.MainWindow != null)
                    {
                        // A minimized window is set back to Normal first. Show and Activate then
                        // make it visible and give it focus.
                        if (System.Windows.Application.Current.MainWindow.WindowState == WindowState.Minimized)
                        {
                            System.Windows.Application.Current.MainWindow.WindowState = WindowState.Normal;
                        }
                        System.Windows.Application.Current.MainWindow.Show();
                        System.Windows.Application.Current.MainWindow.Activate();
                    }
                });
            }
        }
    }
}
