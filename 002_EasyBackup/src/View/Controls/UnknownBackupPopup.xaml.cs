/*
 * A popup with two buttons that only report a result: one raises ButtonClicked with Cancel and the
 * other with OK. Neither button changes the main view, and nothing is raised when no listener is
 * attached.
 */
using System.Windows;
using System.Windows.Controls;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;

namespace EasyBackup.View.Controls
{
    public partial class UnknownBackupPopup : UserControl, IAbMessageBoxResultCommand
    {
        public event ButtonClicked ButtonClicked;

        public UnknownBackupPopup() { InitializeComponent(); }

        private void Button_Click(
            object          sender,
            RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.Cancel));
        }

        private void Button_Click_1(
            object          sender,
            RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
        }
    }
}
