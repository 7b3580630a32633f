/*
 * Logs the request, then ends the WPF application through Application.Current.Shutdown, passing 1
 * as the process exit code.
 */
namespace EasyBackup.ViewModel.Commands
{
    public class CloseApplicationCommand : BaseCommand, System.Windows.Input.ICommand
    {
        public void Execute(object parameter)
        {
            AbDefault.AbstractApplication.Log?.Info("[CMD] Shutting down application...");
            System.Windows.Application.Current.Shutdown(1);
        }
    }
}
