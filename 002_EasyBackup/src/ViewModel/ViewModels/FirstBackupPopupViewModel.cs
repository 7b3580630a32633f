/*
 * Backs a message-box style popup with two actions, Done and opening the backup settings. Either
 * action raises ButtonClicked with an OK result, so the hosting dialog treats both as the same
 * close.
 */
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using EasyBackup.ViewModel.Commands;
using System;
using System.Windows;
using System.Windows.Input;

namespace EasyBackup.ViewModel.ViewModels
{
    internal class FirstBackupPopupViewModel : BaseViewModel, IAbMessageBoxResultCommand
    {
        public FirstBackupPopupViewModel()
        {
            DoneCommand = new RelayCommand(o =>
            {
                AbstractApplication.Log?.Info("[CMD] User clicked Done.");
                ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
            });
            SettingsCommand = new OpenBackupSettingsCommand();
            // The settings command's Executed event is used to report OK once the settings have
            // been opened.
            SettingsCommand.Executed += OnSettingsCommandExecuted;
        }

        private void OnSettingsCommandExecuted(object sender, EventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
        }

        public ICommand DoneCommand { get; }

        public OpenBackupSettingsCommand SettingsCommand { get; }

        /// <summary>
        /// Both paths use a null-conditional invoke, so nothing happens while no dialog is
        /// subscribed.
        /// </summary>
        public event ButtonClicked ButtonClicked;
    }
}
