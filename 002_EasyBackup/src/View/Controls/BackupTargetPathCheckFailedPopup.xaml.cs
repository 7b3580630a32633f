/*
 * Dialog content for a failed backup target path check that reports the user's choice as a message
 * box result: the OK and Cancel handlers each raise ButtonClicked with the matching result.
 */
using System.Windows;
using System.Windows.Controls;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Controls;

public partial class BackupTargetPathCheckFailedPopup : UserControl, IAbMessageBoxResultCommand
{
    public BackupTargetPathCheckFailedPopup()
    {
        InitializeComponent();
    }

    public event ButtonClicked ButtonClicked;

    private void OK_Click(object sender, RoutedEventArgs e)
    {
        // With no subscriber on ButtonClicked, the click has no effect.
        ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
    }

    private void Cancel_Click(object sender, RoutedEventArgs e)
    {
        ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.Cancel));
    }
}
