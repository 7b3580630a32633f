/*
 * Backs a trial notification popup. The body text inserts the remaining item count into a
 * translated template. One command dismisses the current notification, and the other restores the
 * main window and opens the trial screen.
 */
using AlbeLix.Commands;
using AbDefault;
using AbNotification.Interface;
using AbNotification.Model.Actions.Event_Args;
using EasyBackup.View.Notifications;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace EasyBackup.ViewModel.ViewModels.Notifications
{
    internal class TrialNotificationViewModel
    {
        private readonly int _itemsLeft;
        /// <summary>
        /// A {0} placeholder in the translated template receives the count, e.g. 3. A template
        /// without a placeholder shows no number.
        /// </summary>
        public string Body => string.Format(AbstractApplication.Language.GetTranslation("EasyBackup.Notifications.Trial.Body"), _itemsLeft);
        public ICommand ClosePopupCommand { get; }
        public ICommand OpenApplicationCommand { get; }

        public TrialNotificationViewModel(int itemsLeft)
        {
            _itemsLeft = itemsLeft;

            ClosePopupCommand = new RelayCommand(CloseView);
            OpenApplicationCommand = new RelayCommand(OpenApplication);
        }

        public void CloseView(object obj)
        {
            try
            {
                // Failures are logged instead of propagated, so closing never throws out of the
                // command.
                AbstractApplication.NotificationManager.ClearCurrentNotification();
            }
            catch (System.Exception e)
            {
                AbstractApplication.Log.Error("Error while closing tray popup", e);
            }
        }

        private void OpenApplication(object obj)
        {
            // Restoring the window first means the trial screen opens in a visible window when the
            // app was minimized to the tray.
            TrayViewModel.Show(null);
            ((App)Application.Current).ShowTrialScreenFromExternal();
        }
    }
}
