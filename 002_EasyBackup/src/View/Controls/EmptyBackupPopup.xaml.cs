/*
 * A confirm-only popup for an empty backup; its OK button raises ButtonClicked with an OK result
 * and afterwards switches the main view to the startup view.
 */
using System.Windows;
using System.Windows.Controls;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Controls
{
    public partial class EmptyBackupPopup : UserControl, IAbMessageBoxResultCommand
    {
        public event ButtonClicked ButtonClicked;

        public EmptyBackupPopup() { InitializeComponent(); }

        private void OK_Click(object          sender,
                              RoutedEventArgs e)
        {
            var messageBoxResults = new MessageBoxResultArgs(MessageBoxResult.OK);

            // Listeners handle the OK result first, and the switch to the startup view happens
            // afterwards whether or not one exists.
            ButtonClicked?.Invoke(this, messageBoxResults);
            MainViewModel.GetInstance().SetCurrentView(EBViewKind.Startup);
        }
    }
}
