/*
 * Wraps an Action so that a binding can run view code with its command parameter. It can always
 * execute and never raises CanExecuteChanged.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace EasyBackup.ViewModel.Commands
{
    public class FileDialogCommand: ICommand
    {
        private Action<object> parameterizedAction;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public FileDialogCommand(Action<object> parameterizedAction)
        {
            this.parameterizedAction = parameterizedAction;
        }
        public void Execute(object parameter)
        {

            this.parameterizedAction(parameter);
        }
    }
}
