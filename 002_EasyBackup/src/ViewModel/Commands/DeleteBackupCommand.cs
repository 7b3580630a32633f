/*
 * Deletes a backup job by handing the BackupID of the BackupCommand passed in to the main view
 * model's Jobs.Remove. CanExecute is always true, so any parameter is accepted.
 */
using AbGui.Controls.Dialogs.AbMessageBox;
using EasyBackup.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace EasyBackup.ViewModel.Commands
{
    class DeleteBackupCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter that is not a BackupCommand gives null from "as", and reading Settings
            // then throws.
            var id = (parameter as BackupCommand).Settings.BackupID;
            MainViewModel.GetInstance().BackupJobs.Jobs.Remove(id);
        }
    }
}
