using EasyBackup.ViewModel.Commands;
using EasyBackup.ViewModel.ViewModels;
using Ookii.Dialogs.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Controls.CreateBackupControls
{
    /// <summary>
    /// Interaction logic for ChooseTargetControl.xaml
    /// </summary>
    public partial class ChooseTargetControl : UserControl
    {
        public ChooseTargetControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Browse target and update target in view model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void browseTargetButtonClick(object sender, RoutedEventArgs e)
        {
            // The chosen path is only written into the text box; this handler does not change the
            // view model.
            string selectedpath = fileDialog();
            // A cancelled dialog returns "" and keeps the target.
            if (selectedpath != "")
            {
                TargetTextBox.Text = selectedpath;
            }
        }


        /// <summary>
        /// Opens Windows selection dialog
        /// </summary>
        /// <returns> Path chosen in file dialog </returns>
        string fileDialog()
        {
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();
            // Unlike the source folder dialog, this one lets the user create a new folder as the
            // target.
            dialog.ShowNewFolderButton = true;
            dialog.ShowDialog();

            return dialog.SelectedPath;
        }
    }
}
