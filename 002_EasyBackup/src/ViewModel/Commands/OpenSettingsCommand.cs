/*
 * Opens the settings view on the main view model's singleton, with null as the second
 * SetCurrentView argument. The command is always executable.
 */
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;
using System;
using System.Windows.Input;

namespace EasyBackup.ViewModel.Commands
{
    class OpenSettingsCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            MainViewModel.GetInstance().SetCurrentView(EBViewKind.Settings, null);
        }
    }
}
