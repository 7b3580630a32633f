/*
 * View shown while waiting for a USB drive. It passes the settings' backup-or-restore flag, return
 * view and new-backup flag to its view model, using a default WaitForUSBViewSettings when none is
 * given.
 */
using System.Windows.Controls;
using AbDefault;
using EasyBackup.Model;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for WaitForUSBView.xaml
    /// </summary>
    public partial class WaitForUSBView : UserControl
    {
        public WaitForUSBView(WaitForUSBViewSettings settings)
        {
            InitializeComponent();
            // The view model comes from the DataContext the XAML creates, so it can only be read
            // after InitializeComponent.
            var waitForUSBViewModel = DataContext as WaitForUSBViewModel;
            settings          = settings ?? new WaitForUSBViewSettings();
            waitForUSBViewModel.SetBackupOrRestore(settings.IsBackup);
            waitForUSBViewModel.SetReturnToView(settings.ReturnToView);
            waitForUSBViewModel.SetInitializeBackup(settings.NewBackup);
        }
    }
}
