using AbGui.Controls.Dialogs.AbMessageBox;
using EasyBackup.View.Controls;
using System;
using System.Windows;
using System.Windows.Input;

namespace EasyBackup.ViewModel.Commands
{
    /// <summary>
    /// Command that is responsable for aborting a running backup synchronisation,
    /// shuts down backup proccess immediately, and backup is incomplete/corrupted
    /// </summary>
    public class AbortSyncCommand : ICommand
    {
        /// <summary>
        /// Never raised here; CanExecute always returns true, so bindings need no refresh.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        #region ICommand member functions

        /// <summary>
        /// Function that controls the availability of the command under different circumstances
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) { return true; }

        /// <summary>
        /// Function that gets called if CanExecute returns true, when using WPF-Bind to a Command
        /// </summary>
        /// <param name="parameter">Object that gets handed over on call</param>
        public void Execute(object parameter)
        {
            // In order: the running sync is aborted, the ongoing flag is cleared, the ongoing view
            // model is cleaned up, and only then is the aborted popup shown. All of this goes
            // through the MainViewModel singleton.
            ViewModels.MainViewModel.GetInstance().RsyncAPI.AbortSync();
            ViewModels.MainViewModel.GetInstance().OngoingBackup = false;

            ViewModels.MainViewModel.GetInstance().OngoingBackupViewModel.Cleanup();

            AbGui.Controls.Dialogs.AbMessageBox.AbMessageBox.ShowDialog(new BackupAbortedPopup());
        }
        #endregion
    }
}
