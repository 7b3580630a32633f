using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for DeviceFullPopup.xaml
    /// </summary>
    public partial class DeviceFullPopup : UserControl, IAbMessageBoxResultCommand
    {
        //---PUBLIC---
        public event ButtonClicked ButtonClicked;

        //---CTOR---
        public DeviceFullPopup()
        {
            InitializeComponent();
        }

        //---PRIVATE---
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            //---START BACKUP AGAIN---
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));

            //---GO BACK TO START MENU---
            MainViewModel.GetInstance().SetCurrentView(EBViewKind.Startup, null);
        }
    }
}
