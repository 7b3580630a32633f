/*
 * A confirm-only popup for a failed backup; its OK button returns the main view to the startup
 * view and then reports an OK result through ButtonClicked.
 */
using System.Windows;
using System.Windows.Controls;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Controls
{
    public partial class BackupErrorPopup : UserControl, IAbMessageBoxResultCommand
    {
        public event ButtonClicked ButtonClicked;

        public BackupErrorPopup() { InitializeComponent(); }

        private void OK_Click(
            object          sender,
            RoutedEventArgs e)
        {
            // The view change comes before the result is raised and does not depend on whether
            // anyone listens.
            MainViewModel.GetInstance().SetCurrentView(EBViewKind.Startup);
            var messageBoxResults = new MessageBoxResultArgs(MessageBoxResult.OK);

            ButtonClicked?.Invoke(this, messageBoxResults);
        }
    }
}
