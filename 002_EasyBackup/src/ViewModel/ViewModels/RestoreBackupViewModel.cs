/*
 * Holds the date and path of the backup picked for restore, together with the list of dates
 * offered. ShowBackUpPathCommand opens the chosen path through the shell and is enabled only when
 * the list has entries and a path is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbDefault;
using AbLog.Commons.Interfaces;
using EasyBackup.ViewModel.Commands;

namespace EasyBackup.ViewModel.ViewModels
{
    internal class RestoreBackupViewModel : BaseViewModel
    {
        private DateTime? _chosenBackupDate;
        private string? _chosenBackupPath;

        public DateTime? ChosenBackupDate
        {
            get => _chosenBackupDate;
            set => SetProperty(ref _chosenBackupDate, value);
        }

        public string? ChosenBackupPath
        {
            get => _chosenBackupPath;
            set => SetProperty(ref _chosenBackupPath, value);
        }

        public ObservableCollection<DateTime> DisplayBackups { get; set; } = new ObservableCollection<DateTime>();
        public ICommand ShowBackUpPathCommand { get; }
        
        public ICommand BackCommand { get; } = new BackToStartupCommand(null);

        public RestoreBackupViewModel()
        {
            // The enable check reads both DisplayBackups and ChosenBackupPath, so the command
            // stays disabled until a date is listed and a path is chosen.
            ShowBackUpPathCommand = new RelayCommand(ShowBackUpPath,
                delegate { return DisplayBackups.Count > 0 && !string.IsNullOrEmpty(ChosenBackupPath); });
        }

        private void ShowBackUpPath(object? obj)
        {
            // With UseShellExecute and the "open" verb, the path is handed to the shell, which
            // opens it in its registered handler.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = ChosenBackupPath!,
                UseShellExecute = true,
                Verb = "open"
            });
        }
    }
}
