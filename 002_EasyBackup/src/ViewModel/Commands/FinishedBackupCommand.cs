/*
 * Switches the main view to BackupFinished after a short delay, with Execute returning at once.
 */
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace EasyBackup.ViewModel.Commands
{
    class FinishedBackupCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The half-second wait runs on a pool thread, and the view change is then marshalled
            // to the GUI thread, since SetCurrentView touches UI-bound state.
            Task.Run(() =>
            {
                Thread.Sleep(500);
                AlbeLix.Helper.ViewHelper.ExecuteOnGuiThread(new Action(() =>
                {
                    MainViewModel.GetInstance().SetCurrentView(EBViewKind.BackupFinished, null);
                }));
            });

        }
    }
}
