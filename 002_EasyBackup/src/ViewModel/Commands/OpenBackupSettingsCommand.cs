/*
 * Raises its own Executed event, then switches the main view model to the backup settings view
 * with no parameter.
 */
namespace EasyBackup.ViewModel.Commands
{
    using System;
    using System.Windows.Input;
    using EasyBackup.Model.Enums;
    using EasyBackup.ViewModel.ViewModels;

    internal class OpenBackupSettingsCommand : BaseCommand, System.Windows.Input.ICommand
    {
        public event EventHandler? Executed;

        public void Execute(object parameter)
        {
            AbDefault.AbstractApplication.Log?.Info("[CMD] Opening backup settings...");

            // Executed subscribers run before the view changes, and a null handler list is
            // skipped.
            this.Executed?.Invoke(this, EventArgs.Empty);

            var mainVm = MainViewModel.GetInstance();
            mainVm.SetCurrentView(EBViewKind.BackupSettings, null);
        }
    }
}
