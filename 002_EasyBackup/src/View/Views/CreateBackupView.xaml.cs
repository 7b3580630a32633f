/*
 * Hosts the backup wizard for a new or an edited job. Its view model gets a remove-folder command
 * built around FoldersStep.removeFolder.
 */
using System.Windows.Controls;
using EasyBackup.ViewModel.Commands;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for CreateBackupView.xaml
    /// </summary>
    public partial class CreateBackupView : UserControl
    {
        public CreateBackupView(BackupCommand backup, bool isEdit)
        {
            InitializeComponent();
            // isEdit goes to the view model unchanged, just as in BackupAutomationView.
            CreateBackupViewModel viewModel = new CreateBackupViewModel(backup, isEdit);
            viewModel.RemoveFolderCommand = new FileDialogCommand(FoldersStep.removeFolder);
            DataContext = viewModel;
        }
    }
}
