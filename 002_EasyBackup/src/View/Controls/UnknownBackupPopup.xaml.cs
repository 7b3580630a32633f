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
            var cancelDialogResults = new MessageBoxResultArgs(MessageBoxResult.Cancel);

            ButtonClicked?.Invoke(this, cancelDialogResults);
        }

        private void Button_Click_1(
            object          sender,
            RoutedEventArgs e)
        {
            var cancelDialogResults = new MessageBoxResultArgs(MessageBoxResult.OK);

            ButtonClicked?.Invoke(this, cancelDialogResults);
        }
    }
}
