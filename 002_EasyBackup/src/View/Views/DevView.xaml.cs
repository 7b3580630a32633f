/*
 * Opens each popup and notification on demand. Popup buttons carry a popup type in their Tag; that
 * type is created through its parameterless constructor, shown modally, and its result logged.
 * Notification buttons each build one notification and queue it with the shared notification
 * manager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using AbNotification.Interface;
using EasyBackup.View.Controls;
using EasyBackup.View.Notifications;
using EasyBackup.ViewModel.ViewModels.Notifications;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for DevView.xaml: shows the popups and notifications in a debug build.
    /// </summary>
    public partial class DevView : UserControl
    {
        public DevView()
        {
            InitializeComponent();
        }

        private void Popup_Click(object sender, RoutedEventArgs e)
        {
            Type popupType = (Type)((Button)sender).Tag;
            // The Tag must be a Type that has a public parameterless constructor and implements
            // IAbMessageBoxResultCommand. Otherwise creating the popup or casting it throws.
            MessageBoxResult result = AbMessageBox.ShowDialog((IAbMessageBoxResultCommand)Activator.CreateInstance(popupType));
            // Log may be null, in which case the result is simply not recorded.
            AbstractApplication.Log?.Info($"[Dev] {popupType.Name} returned {result}");
        }

        private void WindowMinimized_Click(object sender, RoutedEventArgs e)
        {
            ShowNotification(new WindowMinimizedNotification());
        }

        private void BackupReminder_Click(object sender, RoutedEventArgs e)
        {
            ShowNotification(new BackupReminderNotification(7));
        }

        private void BackupFinished_Click(object sender, RoutedEventArgs e)
        {
            ShowNotification(new BackupFinishedNotification());
        }

        private void Trial_Click(object sender, RoutedEventArgs e)
        {
            ShowNotification(new TrialNotification { DataContext = new TrialNotificationViewModel(0) });
        }

        private static void ShowNotification(ICustomNotification notification)
        {
            // All four notifications are queued with the same arguments, so they differ only in
            // their content.
            AbstractApplication.NotificationManager.AddNotification(notification, 5000, 0, 2000);
        }
    }
}
