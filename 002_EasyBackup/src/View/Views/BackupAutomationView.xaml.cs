using System.Windows.Controls;
using EasyBackup.ViewModel.Commands;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for BackupAutomationView.xaml: the schedule of a job alone.
    /// </summary>
    public partial class BackupAutomationView : UserControl
    {
        public BackupAutomationView(BackupCommand backup, bool isEdit)
        {
            InitializeComponent();
            DataContext = new CreateBackupViewModel(backup, isEdit)
            {
                Step = CreateBackupViewModel.TimingStep,
                CanGoBackInWizard = false
            };
        }
    }
}
