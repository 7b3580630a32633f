/*
 * Notification for a finished backup whose check box state reads and writes
 * HideMinimizeNotification in App.Settings directly, and whose button raises Close so the
 * notification host can dismiss it.
 */
using System;
using System.Windows.Controls;
using AbNotification.Interface;

namespace EasyBackup.View.Notifications
{
    /// <summary>
    /// Interaction logic for BackupFinishedNotification.xaml
    /// </summary>
    public partial class BackupFinishedNotification : ICustomNotification
    {
        public UserControl UserControl => this;
        public bool CheckState {
            get => App.Settings.HideMinimizeNotification;
            set => App.Settings.HideMinimizeNotification = value;
        }
        public event EventHandler Close;

        public BackupFinishedNotification()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The click's routed event args are passed on unchanged as the Close arguments.
            Close?.Invoke(this, e);
        }
    }
}
