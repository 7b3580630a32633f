/*
 * Switches the main view model to the edit or create backup view, depending on the flag fixed at
 * construction, and passes the command parameter through unchanged.
 */
namespace EasyBackup.ViewModel.Commands
{
    using System.Windows.Input;
    using EasyBackup.Model.Enums;
    using EasyBackup.ViewModel.ViewModels;

    public class OpenBackupViewCommand : BaseCommand, System.Windows.Input.ICommand
    {
        private readonly bool _isEdit;

        public OpenBackupViewCommand(bool isEdit)
        {
            this._isEdit = isEdit;
        }

        public void Execute(object parameter)
        {
            AbDefault.AbstractApplication.Log?.Info("[CMD] Opening Backup View...");

            var mainVm = MainViewModel.GetInstance();

            if (this._isEdit)
            {
                // The parameter is forwarded as is; nothing here checks its type or nullness.
                mainVm.SetCurrentView(EBViewKind.EditBackup, parameter);
            }
            else
            {
                mainVm.SetCurrentView(EBViewKind.CreateBackup, parameter);
            }
        }
    }
}
