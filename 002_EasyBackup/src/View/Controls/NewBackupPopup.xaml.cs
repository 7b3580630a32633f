/*
 * Popup content that hands a two-way choice to its host: the handlers only raise ButtonClicked,
 * one with Cancel and one with OK, and the subscriber acts on it.
 */
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for NewBackupPopup.xaml
    /// </summary>
    public partial class NewBackupPopup : UserControl, IAbMessageBoxResultCommand
    {
        //---PUBLIC---
        public event ButtonClicked ButtonClicked;

        //---CTOR---
        public NewBackupPopup()
        {
            InitializeComponent();
        }

        //---PRIVATE---
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the ?. skips the call, so the click has no effect.
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.Cancel));
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
        }
    }
}
