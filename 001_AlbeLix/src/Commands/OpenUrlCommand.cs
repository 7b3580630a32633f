/*
 * Hands a string command parameter to InternetHelper.OpenUrl and ignores other parameter types,
 * then raises CanExecuteChanged; CanExecute always returns true.
 */
using System;
using System.Windows.Input;
using AlbeLix.Helper;

namespace AlbeLix.Commands
{
    public class OpenUrlCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (!(parameter is string url))
                return;

            InternetHelper.OpenUrl(url);
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
