/*
 * Shows the end-of-backup message for a target type, and returns to the start view when OK is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.Commands;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for BackupFinishedView.xaml
    /// </summary>
    public partial class BackupFinishedView : UserControl
    {
        public BackupFinishedView(BackupType type)
        {
            InitializeComponent();
            // Only Network and Local targets get the plain message. Sync and Default jobs also
            // tell the user that the USB drive can now be removed.
            FinishedText.Text = type == BackupType.Network || type == BackupType.Local
                ? "The backup has finished."
                : "The backup has finished. You can remove the USB drive now.";
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            new BackToStartupCommand().Execute(null);
        }
    }
}
