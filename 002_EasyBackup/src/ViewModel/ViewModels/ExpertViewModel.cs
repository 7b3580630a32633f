/*
 * Shows the backup jobs on the expert screen and turns its buttons into view switches or job runs
 * on the shared main view model. The constructor takes the main view model through its static
 * instance, copies that model's jobs into an ordered observable list and wires the commands. A
 * sync or default job is run by going through the USB-wait view. Any other job type runs at once,
 * with temporary handlers that switch to the progress view and remove themselves when the backup
 * finishes. Deleting a job updates the stored jobs, the schedule, the saved file and the shown
 * list, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.ViewModels;
using AbDefault;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.Commands;

namespace EasyBackup.ViewModel.ViewModels
{
    public class ExpertViewModel : BaseViewModel
    {
        private readonly MainViewModel _mainViewModel;
        /// <summary>
        /// Jobs exposes this collection; the constructor replaces this empty one with the sorted
        /// list.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<BackupCommand> _jobs = new System.Collections.ObjectModel.ObservableCollection<BackupCommand>();

        public System.Collections.ObjectModel.ObservableCollection<BackupCommand> Jobs
        {
            get { return _jobs; }
        }

        public ExpertViewModel()
        {
            // GetInstance returns the static instance set in MainViewModel's constructor, so this
            // view model must be created after that one, which already has its BackupJobs loaded.
            _mainViewModel = MainViewModel.GetInstance();

            _jobs = new System.Collections.ObjectModel.ObservableCollection<BackupCommand>(SortBackupJobs());

            BackCommand = new RelayCommand(Back);
            // One command type serves both create and edit; the constructor flag tells the two
            // apart.
            CreateCommand = new OpenBackupViewCommand(false);
            CreateNewBackupCommand = new RelayCommand(CreateNewBackup);
            DeleteCommand = new RelayCommand(Delete);
            EditCommand = new OpenBackupViewCommand(true);
            ExecuteCommand = new RelayCommand(ExecuteBackup);
            RestoreCommand = new OpenRestoreViewCommand();

            // A language switch raises PropertyChanged for Jobs, so bindings read the list again
            // and pick up texts for the new language.
            AbstractApplication.Language.LanguageChanged += LanguageChanged;
        }

        public ICommand AutomaticCommand
        {
            // The getter reads through the main view model on each access instead of caching the
            // command.
            get { return _mainViewModel.BackupJobs.AutomaticBackupCommand; }
        }

        public ICommand BackCommand { get; }
        public ICommand CreateCommand { get; }
        public ICommand CreateNewBackupCommand { get; }
        public ICommand EditCommand { get; }
        public ICommand ExecuteCommand { get; }
        public ICommand DeleteCommand { get; }
        public ICommand RestoreCommand { get; }

        /// <summary>
        /// Builds the display order: the first job of Default type found in the dictionary's
        /// values, then every other job by Settings.Name. For example, a default job plus "Photos"
        /// and "Docs" gives [default, Docs, Photos]. If several default jobs exist, only one of
        /// them is listed. Any exception is logged, and the partial list built so far is returned.
        /// </summary>
        private List<BackupCommand> SortBackupJobs()
        {
            List<BackupCommand> sortedJobs = new List<BackupCommand>();
            try
            {
                // if default backup exists, add as first job:
                if (_mainViewModel.BackupJobs.Jobs.Any(c => c.Value.Settings.Type == BackupType.Default))
                {
                    sortedJobs.Add(_mainViewModel.BackupJobs.Jobs.Values.FirstOrDefault(c => c.Settings.Type == BackupType.Default));
                }

                // now add all non-default jobs
                if (_mainViewModel.BackupJobs.Jobs.Any(c => c.Value.Settings.Type != BackupType.Default))
                {
                    List<BackupCommand> nonDefaultJobs = _mainViewModel.BackupJobs.Jobs.Values.Where(c => c.Settings.Type != BackupType.Default).ToList();
                    // string.CompareTo compares using the current culture, so the order follows
                    // the user's locale rules.
                    nonDefaultJobs.Sort((x, y) => x.Settings.Name.CompareTo(y.Settings.Name));
                    sortedJobs.AddRange(nonDefaultJobs);
                }
            }
            catch (Exception e)
            {
                AbstractApplication.Log?.Error($"Backup jobs sorting failed:{e}.");
            }
            
            return sortedJobs;
        }

        private void LanguageChanged(AbLanguage.Model.LanguageMeta newLanguage)
        {
            InvokePropertyChanged("Jobs");
        }

        private void Back(object obj)
        {
            _mainViewModel.SetCurrentView(EBViewKind.Startup);
        }

        private void CreateNewBackup(object obj)
        {
            _mainViewModel.SetCurrentView(EBViewKind.SelectBackupType);
        }

        /// <summary>
        /// The command parameter must be a BackupCommand. The `as` cast yields null for other
        /// types, and the next line then throws.
        /// </summary>
        private void ExecuteBackup(object o)
        {
            AbstractApplication.Log?.Info($"[CMD] Perform backup: {o}");
            BackupCommand cmd = o as BackupCommand;
            if (cmd.Settings.Type == BackupType.Sync || cmd.Settings.Type == BackupType.Default)
            {
                // Sync and default jobs are not started here. The USB-wait view gets the job with
                // IsBackup set and is told to return to the expert view afterwards.
                ViewHelper.ExecuteOnGuiThread(() => _mainViewModel.SetCurrentView(
                    EBViewKind.WaitForUSB,
                    new EasyBackup.Model.WaitForUSBViewSettings()
                    {
                        IsBackup = true,
                        NewBackup = cmd,
                        ReturnToView = EBViewKind.Expert,
                    }
                ));
            }
            else
            {
                // Both handlers are attached before Execute so the WillBeExecuted notification
                // cannot be missed. CleanUp removes them again when the job finishes.
                cmd.WillBeExecuted += ChangeView;
                cmd.BackupFinished += CleanUp;
                cmd.Execute(null);
            }
        }

        /// <summary>
        /// Detaches both handlers from the finished job, so running the same job again does not
        /// stack duplicate view switches.
        /// </summary>
        public void CleanUp(object sender, EventArgs e)
        {
            (sender as BackupCommand).WillBeExecuted -= ChangeView;
            (sender as BackupCommand).BackupFinished -= CleanUp;
        }

        public void ChangeView(object sender, EventArgs e)
        {
            // Marshals the switch to the GUI thread and passes the job's effective backup folders
            // as the progress view's argument.
            ViewHelper.ExecuteOnGuiThread(() => _mainViewModel.SetCurrentView(EBViewKind.OngoingBackup, ((BackupCommand)sender).Settings.GetEffectiveBackupFolders()));
        }

        private void Delete(object o)
        {
            AbstractApplication.Log?.Info($"[CMD] Delete backup: {o}");
            BackupCommand c = o as BackupCommand;
            // BackupID is the key in both the Jobs and NextBackups dictionaries. A timer already
            // armed for this ID finds the job gone in MainViewModel.ExecuteManualBackup and does
            // nothing.
            string key = c.Settings.BackupID;

            _mainViewModel.BackupJobs.Jobs.Remove(key);
            _mainViewModel.BackupJobs.NextBackups.Remove(key);
            _mainViewModel.BackupJobs.Save();
            // The shown list is updated last, after the removal has been saved.
            _jobs.Remove(c);
        }
    }
}
