/*
 * Opens the restore flow for the BackupCommand passed as the parameter. Default-type jobs, or jobs
 * whose type is the enum's default value, go through the wait-for-USB view marked as a restore
 * that returns to Startup. For other types, the restore view opens only if the configuration file
 * exists on the job's drive; otherwise only a warning is logged.
 */
namespace EasyBackup.ViewModel.Commands
{
    using System;
    using System.Windows.Input;
    using EasyBackup.Model;
    using EasyBackup.Model.Enums;
    using EasyBackup.ViewModel.ViewModels;
    using ZetaLongPaths;

    internal class OpenRestoreViewCommand : BaseCommand, System.Windows.Input.ICommand
    {
        public void Execute(object parameter)
        {
            AbDefault.AbstractApplication.Log?.Info("[CMD] Opening Restore View...");

            // The parameter must be a BackupCommand. Any other value becomes null here, and the
            // next line throws when it reads Settings.
            var cmd = (parameter as BackupCommand)!;

            if (cmd!.Settings.Type == BackupType.Default || cmd.Settings.Type == default(BackupType))
            {
                // The BackupCommand itself is not handed on; the wait view only learns that this
                // is a restore and where to return.
                var settings = new WaitForUSBViewSettings()
                {
                    IsBackup = false,
                    ReturnToView = EBViewKind.Startup,
                };

                var mainVm = MainViewModel.GetInstance();
                mainVm.SetCurrentView(EBViewKind.WaitForUSB, settings);
            }
            else
            {
                // The check path is the job's Drive combined with the config file name.
                var configFilePath = ZlpPathHelper.Combine(cmd.Settings.Drive, StringConstants.CONFIG_FILE_NAME);

                if (ZlpIOHelper.FileExists(configFilePath))
                {
                    var mainVm = MainViewModel.GetInstance();
                    mainVm.SetCurrentView(EBViewKind.Restore, parameter);
                }
                else
                {
                    // With no config file, the current view is left unchanged.
                    AbDefault.AbstractApplication.Log?.Warn($"Reached unimplemented code point! \"{configFilePath}\" does not exist!");
                }

            }
        }
    }
}
