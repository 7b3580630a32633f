/*
 * Shared base for WPF commands: CanExecute is true unless a subclass overrides it, and changes in
 * availability go through CommandManager's global requery.
 */
using System;
using System.Windows.Input;

namespace EasyBackup.ViewModel.Commands
{
    public class BaseCommand
    {
        public virtual event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public void RaiseCanExecuteChanged()
        {
            // Makes WPF re-query CanExecute for every bound command, not only this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
