/*
 * Reminder notification that shows how many days have passed since the last backup and raises
 * Close when its button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AbDefault;
using AbNotification.Interface;

namespace EasyBackup.View.Notifications
{
    /// <summary>
    /// Interaction logic for BackupReminderNotification.xaml
    /// </summary>
    public partial class BackupReminderNotification : ICustomNotification
    {
        private readonly int _dayDifference;

        /// <summary>
        /// The translated body text is used as a format string with the stored day count as
        /// argument 0; for a count of 12, its {0} placeholder becomes 12.
        /// </summary>
        public string LastBackup => string.Format(AbstractApplication.Language.GetTranslation("EasyBackup.Notifications.Reminder.Body"),
                                                  _dayDifference);
        public UserControl UserControl => this;
        public event EventHandler Close;

        public BackupReminderNotification(int dayDifference)
        {
            _dayDifference = dayDifference;
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close?.Invoke(this, e);
        }
    }
}
