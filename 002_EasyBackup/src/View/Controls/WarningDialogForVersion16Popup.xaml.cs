/*
 * Version 16 warning dialog content with an OK button and a do-not-show-again check box. The check
 * box starts from the stored setting, and each check or uncheck writes the new value and saves the
 * settings immediately, independent of OK.
 */
using System.Windows;
using System.Windows.Controls;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Controls;

public partial class WarningDialogForVersion16Popup : UserControl, IAbMessageBoxResultCommand
{
    public WarningDialogForVersion16Popup()
    {
        InitializeComponent();
        // Shows the stored preference when the dialog opens.
        CheckBox.IsChecked = App.Settings.DoNotShowAgainWarningDialogForVersion16;
    }

    public event ButtonClicked ButtonClicked;

    private void OK_Click(object sender, RoutedEventArgs e)
    {
        ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
        App.Settings.DoNotShowAgainWarningDialogForVersion16 = true;
        App.Settings.Save();
    }

    private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        App.Settings.DoNotShowAgainWarningDialogForVersion16 = false;
        App.Settings.Save();
    }
}
