/*
 * Notification content that keeps its check state in App.Settings rather than in the control, and
 * asks its host to dismiss it by raising Close on a button click.
 */
using AbNotification.Interface;
using System;
using System.Windows.Controls;
using System.Windows;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for WindowMinimizedNotification.xaml
    /// </summary>
    public partial class WindowMinimizedNotification : UserControl, ICustomNotification
    {
        //---PUBLIC---
        public UserControl UserControl => this;

        public bool CheckState 
        {
            get => App.Settings.HideMinimizeNotification;
            set
            {
                // Each set stores the value and then calls Save, so no other save call is needed
                // for this flag.
                App.Settings.HideMinimizeNotification = value;
                App.Settings.Save();
            }
        }

        public event EventHandler Close;

        //---CTOR---
        public WindowMinimizedNotification()
        {
            InitializeComponent(); 
        }

        //---PRIVATE---
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close?.Invoke(this, e);
        }
    }
}
