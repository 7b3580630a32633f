/*
 * Single-button dialog content for a write-protected backup target; confirming it first returns
 * the main view to the startup screen and then reports OK to whoever listens on ButtonClicked.
 */
using System.Windows;
using System.Windows.Controls;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Controls;

public partial class BackupTargetWriteProtectedPopup : UserControl, IAbMessageBoxResultCommand
{
    public BackupTargetWriteProtectedPopup()
    {
        InitializeComponent();
    }

    public event ButtonClicked ButtonClicked;

    private void OK_Click(object sender, RoutedEventArgs e)
    {
        MainViewModel.GetInstance().SetCurrentView(EBViewKind.Startup, null);
        ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
    }
}
