/*
 * Navigates back from the current screen. It first notifies an optional click handler, then picks
 * the Expert or Startup view from the last open view stored in settings.
 */
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace EasyBackup.ViewModel.Commands
{
    public class BackToStartupCommand : BaseCommand, ICommand
    {
        public BackToStartupCommand(ButtonClicked click = null)
        {
            Click = click;
        }

        private event ButtonClicked Click;

        public void Execute(object parameter)
        {
            AbstractApplication.Log?.Info("[CMD] Navigating back to Startup...");

            // Subscribers get a None result, so the click is reported without carrying any dialog
            // answer.
            Click?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.None));

            // Any last view other than Startup, for example Restore, sends the user to Expert
            // rather than back to that view.
            if (App.Settings.LastOpenView != EBViewKind.Startup)
            {
                MainViewModel.GetInstance().SetCurrentView(EBViewKind.Expert);
            }
            else
            {
                MainViewModel.GetInstance().SetCurrentView(EBViewKind.Startup);
            }
        }
    }
}
