/*
 * Lets the user pick the target type of a backup. The clicked button's Tag becomes the job's type,
 * and the backup view opens for that job.
 */
using System.Windows;
using System.Windows.Controls;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.Commands;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for BackupTypeSelectionView.xaml
    /// </summary>
    public partial class BackupTypeSelectionView : UserControl
    {
        private readonly BackupCommand _backup;

        public BackupTypeSelectionView(BackupCommand backup)
        {
            InitializeComponent();
            _backup = backup;
        }

        private void Type_Click(object sender, RoutedEventArgs e)
        {
            // With no job passed in, a fresh job with new settings is made. Otherwise the type of
            // the given job is overwritten.
            BackupCommand backup = _backup ?? new BackupCommand { Settings = new BackupCommandSettings() };
            // The Tag of each type button must hold a BackupType value, or this cast throws.
            backup.Settings.Type = (BackupType)((Button)sender).Tag;
            new OpenBackupViewCommand(false).Execute(backup);
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            new BackToStartupCommand().Execute(null);
        }
    }
}
