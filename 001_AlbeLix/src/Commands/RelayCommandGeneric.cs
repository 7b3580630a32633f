/*
 * Typed relay command: the object parameter is cast to T before it reaches the delegates. Handlers
 * join CommandManager.RequerySuggested only when a predicate exists, because without one
 * CanExecute never changes.
 */
using System;
using System.Windows.Input;

namespace AlbeLix.Commands
{
    public class RelayCommandGeneric<T> : ICommand
    {
        public RelayCommandGeneric(Action<T> execute) : this(execute, null)
        {
        }

        private readonly Action<T> _execute = null;
        private readonly Predicate<T> _canExecute = null;

        public RelayCommandGeneric(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the cast is skipped. Otherwise a parameter of another type throws
            // InvalidCastException, and a null parameter throws on unboxing when T is a value
            // type.
            return _canExecute == null || _canExecute((T) parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested += value;
            }

            remove
            {
                if (_canExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            _execute((T) parameter);
        }
    }
}
