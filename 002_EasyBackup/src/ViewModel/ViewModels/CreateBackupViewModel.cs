/*
 * A wizard for creating or editing a backup job, with four steps: folders, name, target and
 * timing. The constructor works on a JSON copy of the job's settings. Forward and Back move Step
 * and skip the target step for types other than Network and Local. The commands' predicates decide
 * when moving on or finishing is allowed. Finish copies the wizard's folder list into the settings
 * and stores the job in MainViewModel's BackupJobs under its ID. It then updates the next run
 * date, saves, sets the timers and switches to the Expert view.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using EasyBackup.Helpers;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.Commands;

namespace EasyBackup.ViewModel.ViewModels
{
    /// <summary>
    /// The steps of creating or editing a job: folders, name, target (not for USB jobs) and
    /// timing. The job's settings are edited on a copy and stored on Finish.
    /// </summary>
    public class CreateBackupViewModel : BaseViewModel
    {
        public const int FoldersStep = 0;
        public const int NameStep = 1;
        public const int TargetStep = 2;
        public const int TimingStep = 3;

        private readonly BackupCommand _backup;
        private readonly bool _isEdit;
        private int _step;
        private bool _forwardButtonEnabled;

        public CreateBackupViewModel(BackupCommand backup, bool isEdit)
        {
            // A null job becomes a new BackupCommand, so Finish stores it as a new entry under a
            // fresh ID.
            _backup = backup ?? new BackupCommand();
            _isEdit = isEdit;
            Settings = _backup.Settings == null
                ? new BackupCommandSettings()
                : JsonSerializer.Deserialize<BackupCommandSettings>(JsonSerializer.Serialize(_backup.Settings));
            // The ID keys the job in Jobs and NextBackups. A new job gets a GUID here, while an
            // edit keeps its ID, so Finish overwrites the same entry.
            if (string.IsNullOrEmpty(Settings.BackupID))
            {
                Settings.BackupID = Guid.NewGuid().ToString();
            }

            // The wizard works on this separate list; Finish copies it back into
            // Settings.BackupFolders.
            BackupFolders = new ObservableCollection<string>(Settings.BackupFolders);
            ForwardButtonEnabled = BackupFolders.Count > 0;

            BackCommand = new RelayCommand(Back);
            ForwardCommand = new RelayCommand(Forward, o => CanGoForward());
            FinishCommand = new RelayCommand(Finish, o => Step == TimingStep);
        }

        public BackupCommandSettings Settings { get; }

        public ObservableCollection<string> BackupFolders { get; }

        public bool ForwardButtonEnabled
        {
            get => _forwardButtonEnabled;
            set => SetProperty(ref _forwardButtonEnabled, value);
        }

        public int Step
        {
            get => _step;
            set
            {
                // The four Is*Step flags are derived from Step, so each one is announced whenever
                // Step actually changes.
                if (SetProperty(ref _step, value))
                {
                    InvokePropertyChanged(nameof(IsFoldersStep));
                    InvokePropertyChanged(nameof(IsNameStep));
                    InvokePropertyChanged(nameof(IsTargetStep));
                    InvokePropertyChanged(nameof(IsTimingStep));
                }
            }
        }

        public bool IsFoldersStep => Step == FoldersStep;
        public bool IsNameStep => Step == NameStep;
        public bool IsTargetStep => Step == TargetStep;
        public bool IsTimingStep => Step == TimingStep;

        public ICommand BackCommand { get; }
        public ICommand ForwardCommand { get; }
        public ICommand FinishCommand { get; }

        /// <summary>
        /// Set by the view: removes a folder through ChooseFoldersControl.
        /// </summary>
        public ICommand RemoveFolderCommand { get; set; }

        /// <summary>
        /// False when only the timing is edited (BackupAutomationView): Back leaves at once.
        /// </summary>
        public bool CanGoBackInWizard { get; set; } = true;

        /// <summary>
        /// Only these two types have a target step; every other type goes from the name step
        /// straight to the timing step.
        /// </summary>
        private bool NeedsTarget => Settings.Type == BackupType.Network || Settings.Type == BackupType.Local;

        /// <summary>
        /// On the folder step, one ticked standard library is enough, e.g. no folders but UseImages
        /// gives true. The timing step falls to default and returns false because it is the last
        /// step, where Finish takes over.
        /// </summary>
        private bool CanGoForward()
        {
            switch (Step)
            {
                case FoldersStep:
                    return ForwardButtonEnabled || Settings.UseDocuments || Settings.UseImages || Settings.UseMusic || Settings.UseVideos;
                case NameStep:
                    return !string.IsNullOrWhiteSpace(Settings.Name);
                case TargetStep:
                    return !string.IsNullOrWhiteSpace(Settings.Drive);
                default:
                    return false;
            }
        }

        private void Forward(object o)
        {
            // For example, on step 1 a job without a target goes to 3; otherwise Step increments,
            // e.g. 2 goes to 3.
            Step = Step == NameStep && !NeedsTarget ? TimingStep : Step + 1;
        }

        private void Back(object o)
        {
            // On the first step, or when only the timing is edited, Back leaves through
            // BackToStartupCommand without storing anything.
            if (Step == FoldersStep || !CanGoBackInWizard)
            {
                new BackToStartupCommand().Execute(null);
            }
            else
            {
                // This mirrors Forward: from step 3, a job without a target returns to 1.
                Step = Step == TimingStep && !NeedsTarget ? NameStep : Step - 1;
            }
        }

        private void Finish(object o)
        {
            MainViewModel mainViewModel = MainViewModel.GetInstance();
            BackupJobs jobs = mainViewModel.BackupJobs;

            Settings.BackupFolders = new ObservableCollection<string>(BackupFolders);
            // A new job has null settings, so its previous period counts as not Monthly and the
            // day is always set. For example, turning a weekly job into a monthly one without a
            // start date on the 17th gives MonthlyDay 17.
            if (Settings.BackupPeriod == Period.Monthly && (Settings.StartingOn.HasValue || _backup.Settings?.BackupPeriod != Period.Monthly))
            {
                // The monthly run falls on the day of the start date; an edit without one keeps the job's day.
                Settings.MonthlyDay = (Settings.StartingOn ?? DateTime.Today).Day;
            }
            Settings.RsyncApi = mainViewModel.RsyncAPI;
            // Only here do the job's settings change.
            _backup.Settings = Settings;

            string id = Settings.BackupID;
            jobs.Jobs[id] = _backup;
            // A manual job has no next date, so its entry is removed. Other periods get a date
            // computed from the settings.
            if (Settings.BackupPeriod == Period.Manual)
            {
                jobs.NextBackups.Remove(id);
            }
            else
            {
                jobs.NextBackups[id] = BackupDateHelper.FindNextBackupDate(Settings);
            }
            // The jobs are saved before the timers are touched.
            jobs.Save();

            // An edit refreshes all timers, because its schedule may have changed. A new job gets
            // a timer only when it has a next date, so a new manual job gets none.
            if (_isEdit)
            {
                mainViewModel.UpdateBackupTimers();
            }
            else if (jobs.NextBackups.ContainsKey(id))
            {
                mainViewModel.ConfigureTimer(id);
            }

            mainViewModel.SetCurrentView(EBViewKind.Expert);
        }
    }
}
