/*
 * Code-behind for the message-box content whose display is governed by the ShowNonNTFSDialog
 * setting. The constructor shows the extra-information text only when German is the selected
 * language. The OK button raises ButtonClicked with an OK result for the hosting message box. The
 * check box writes ShowNonNTFSDialog and saves the settings on every toggle, so unchecking it
 * turns the dialog back on.
 */
using AbDefault;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using System.Windows;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for NonNTFSformatPopup.xaml
    /// </summary>
    public partial class NonNTFSformatPopup : IAbMessageBoxResultCommand
    {
        public NonNTFSformatPopup()
        {
            InitializeComponent();

            if (AbstractApplication.Language.IsGermanSelected)
            {
                TextBlockMoreInformation.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlockMoreInformation.Visibility = Visibility.Collapsed;
            }
        }

        public event ButtonClicked ButtonClicked;

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            ButtonClicked?.Invoke(this, new MessageBoxResultArgs(MessageBoxResult.OK));
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            App.Settings.ShowNonNTFSDialog = false;
            App.Settings.Save();
        }

        private void FormattedTextBlock_Click(object sender, RoutedEventArgs e)
        {
            // Opens the linked help page from the formatted text.
            AlbeLix.Helper.InternetHelper.OpenUrl("https://support.backupvendor.example/easybackup/easybackup-faq/#q2");
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            App.Settings.ShowNonNTFSDialog = true;
            App.Settings.Save();
        }
    }
}
