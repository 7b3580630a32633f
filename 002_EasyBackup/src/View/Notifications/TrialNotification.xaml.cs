/*
 * Trial notification whose button raises Close, leaving dismissal to whoever subscribes.
 */
using System;
using System.Windows.Controls;
using AbNotification.Interface;

namespace EasyBackup.View.Notifications
{
    /// <summary>
    /// Interaction logic for TrialNotification.xaml
    /// </summary>
    public partial class TrialNotification : ICustomNotification
    {
        public event EventHandler Close;
        public UserControl UserControl => this;

        public TrialNotification()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Close is raised with new empty EventArgs, not the click's event args.
            Close?.Invoke(this, new EventArgs());
        }
    }
}
