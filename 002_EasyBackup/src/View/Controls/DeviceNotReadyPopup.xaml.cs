/*
 * Its OK handler reports MessageBoxResult.OK to any ButtonClicked subscriber and then switches the
 * main view to EBViewKind.Startup.
 */
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for DeviceNotReadyPopup.xaml
    /// </summary>
    public partial class DeviceNotReadyPopup : UserControl, IAbMessageBoxResultCommand
    {
        public DeviceNotReadyPopup()
        {
            InitializeComponent();
        }
        public event ButtonClicked ButtonClicked;

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
            MainViewModel.GetInstance().SetCurrentView(EBViewKind.Startup);
        }
    }
}
