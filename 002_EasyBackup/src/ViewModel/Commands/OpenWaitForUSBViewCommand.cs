/*
 * Switches the main view model to the wait-for-USB view, always passing the settings object
 * captured in the constructor.
 */
namespace EasyBackup.ViewModel.Commands
{
    using AlbeLix.Helper;
    using EasyBackup.Model;
    using EasyBackup.Model.Enums;
    using EasyBackup.ViewModel.ViewModels;

    /// <summary>
    /// Open the view to wait for the usb backup drive.
    /// </summary>
    /// <seealso cref="System.Windows.Input.ICommand" />
    internal class OpenWaitForUSBViewCommand : BaseCommand, System.Windows.Input.ICommand
    {
        private readonly WaitForUSBViewSettings _settings;

        public OpenWaitForUSBViewCommand(WaitForUSBViewSettings settings)
        {
            this._settings = settings;
        }

        public void Execute(object parameter)
        {
            // The log line and the view switch are wrapped in ViewHelper.ExecuteOnGuiThread. The
            // execute parameter is ignored, and each call reuses the same settings instance.
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                AbDefault.AbstractApplication.Log?.Info("[CMD] Opening 'Wait For USB' View...");

                var mainVm = MainViewModel.GetInstance();

                mainVm.SetCurrentView(EBViewKind.WaitForUSB, this._settings);
            });
        }
    }
}
