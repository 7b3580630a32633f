/*
 * Restore view hosting a TripleCalendar that is built from the given backup command, or from a new
 * BackupCommand when null, and the view's DataContext.
 */
using System.Windows.Controls;
using EasyBackup.Model;
using EasyBackup.View.Controls;
using EasyBackup.ViewModel.Commands;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for RestoreBackupView.xaml
    /// </summary>
    public partial class RestoreBackupView
    {
        public RestoreBackupView(BackupCommand backup)
        {
            InitializeComponent();
            backup = backup ?? new BackupCommand();
            MainCalendar.Content = new TripleCalendar(backup, DataContext);
        }
    }
}
