/*
 * Edits the folder list of the automatic job taken from the shared main view model. Each folder
 * becomes a FolderTreeViewModel whose checkboxes mark subfolders to leave out. Adding, removing or
 * toggling rebuilds the job's exclusion map, saves all jobs and asks the size helper for a new
 * total. The helper's text lands in SizeText, and unloading the view cancels a calculation still
 * running.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AbDefault;
using EasyBackup.Helpers;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.Commands;
using EasyBackup.ViewModel.ViewModels;
using Ookii.Dialogs.Wpf;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for BackupSettingsView.xaml: the folders of the automatic USB backup.
    /// Changes are saved to the jobs file at once.
    /// </summary>
    public partial class BackupSettingsView : UserControl
    {
        private readonly BackupCommand _job;
        private readonly BackupJobs _jobs;
        private readonly BackupSizeHelper _sizeHelper;

        public BackupSettingsView()
        {
            _jobs = MainViewModel.GetInstance().BackupJobs;
            _job = _jobs.AutomaticBackupCommand;
            // A folder with a stored exclusion list seeds its tree with that list. A folder
            // without an entry gets null.
            FolderTrees = new ObservableCollection<FolderTreeViewModel>(_job.Settings.BackupFolders
                .Select(f => new FolderTreeViewModel(f, _job.Settings.ExcludedFolders.TryGetValue(f, out List<string> excluded) ? excluded : null)));
            // Start opens the wait-for-USB view with this job as a backup, naming this settings
            // view as the one to return to.
            StartCommand = new OpenWaitForUSBViewCommand(new WaitForUSBViewSettings
            {
                IsBackup = true,
                NewBackup = _job,
                ReturnToView = EBViewKind.BackupSettings
            });
            BackCommand = new BackToStartupCommand();

            InitializeComponent();
            // The job itself is the DataContext, not this view, although FolderTrees and the
            // commands live on the view.
            DataContext = _job;

            _sizeHelper = new BackupSizeHelper(AbstractApplication.Log, AbstractApplication.Language);
            _sizeHelper.ResultChanged += (s, text) => SizeText.Text = text;
            RecalculateSize();
        }

        public ObservableCollection<FolderTreeViewModel> FolderTrees { get; }

        public ICommand StartCommand { get; }

        public ICommand BackCommand { get; }

        private void AddFolder_Click(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog { ShowNewFolderButton = false };
            dialog.ShowDialog();
            string path = dialog.SelectedPath;
            // An empty path, as when nothing was picked, is ignored, and so is a folder already
            // listed, so the job never holds duplicates.
            if (!string.IsNullOrEmpty(path) && !_job.Settings.BackupFolders.Contains(path))
            {
                _job.Settings.BackupFolders.Add(path);
                FolderTrees.Add(new FolderTreeViewModel(path));
                SaveAndRecalculate();
            }
        }

        private void RemoveFolder_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is its tree row. The row leaves the view and its
            // SourcePath leaves the job's folders.
            FolderTreeViewModel tree = (FolderTreeViewModel)((FrameworkElement)sender).DataContext;
            FolderTrees.Remove(tree);
            _job.Settings.BackupFolders.Remove(tree.SourcePath);
            SaveAndRecalculate();
        }

        private void Selection_Changed(object sender, RoutedEventArgs e)
        {
            // Selection_Changed is routed up from any element inside the trees. Only changes
            // raised by a CheckBox cause a save.
            if (e.OriginalSource is CheckBox)
            {
                SaveAndRecalculate();
            }
        }

        private void SaveAndRecalculate()
        {
            // Rebuilds the map from scratch and keys it by folder path. Only folders with at least
            // one unchecked subfolder get an entry, so with two trees where only one has
            // exclusions the map holds one entry.
            _job.Settings.ExcludedFolders = PathHelper.GetCustomBackupFolders(FolderTrees)
                .Where(f => f.ExcludedFolders.Any())
                .ToDictionary(f => f.Path, f => f.ExcludedFolders.ToList());
            _jobs.Save();
            RecalculateSize();
        }

        private void RecalculateSize()
        {
            // Default folders come from the job's settings and custom folders from the trees. The
            // result comes back through the ResultChanged handler set in the constructor.
            _sizeHelper.RecalculateSize(PathHelper.GetDefaultBackupFolders(_job.Settings.GetDefaultFolders(), null), PathHelper.GetCustomBackupFolders(FolderTrees));
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            _sizeHelper.CancelCalculation();
        }
    }
}
