/*
 * Acts on whichever application window is currently active. Execute asks GetWindow for that window
 * and does nothing if there is none. Otherwise it toggles the maximized state, minimizes the
 * window or closes it, according to Command, which defaults to Close.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace AlbeLix.Commands
{
    public class GeneralWindowCommand : ICommand
    {
        public GeneralWindowCommand()
        {
        }

        public WindowCommand Command { get; set; } = WindowCommand.Close;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Window currentWindow = GetWindow(parameter);
            if (currentWindow == null)
                return;
            switch (Command)
            {
                case WindowCommand.ToggleMaximize:
                    currentWindow.WindowState = currentWindow.WindowState == WindowState.Maximized
                        ? WindowState.Normal
                        : WindowState.Maximized;
                    break;
                case WindowCommand.Minimize:
                    currentWindow.WindowState = WindowState.Minimized;
                    break;
                case WindowCommand.Close:
                default:
                    try
                    {
                        // DialogResult can only be set on a window shown with ShowDialog and
                        // throws otherwise. That is why the assignment sits behind the modal check
                        // and inside the try block.
                        if (ComponentDispatcher.IsThreadModal)
                            currentWindow.DialogResult = false;
                    }
                    catch
                    {
                        // ignored
                    }

                    currentWindow.Close();
                    break;
            }
        }

        public Window GetWindow(object parameter = null)
        {
            // The parameter is not used. SingleOrDefault returns null when no window is active and
            // throws if more than one reports IsActive.
            Window wnd = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);

            return wnd;
        }
    }
}
