using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EasyBackup.View.Controls.CreateBackupControls
{
    /// <summary>
    /// Interaction logic for ChooseTimingControl.xaml
    /// </summary>
    public partial class ChooseTimingControl : UserControl
    {
        public ChooseTimingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Listens for input on the hour box;
        /// Limits input to be a number [0, 23];
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HourBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // Checks the box text as it will read, the input replacing the selection, as the minute
            // box does.
            string txt = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
            int num = 0;
            if (int.TryParse(txt, out num) && (num > -1) && (num < 24))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Listens for input on the minute box;
        /// Limits input to be a number [0, 59];
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinuteBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // Checks the box text as it will read, the input replacing the selection, e.g. "5" then
            // "9" gives 59 and passes, while "6" then "0" gives 60 and is blocked.
            string txt = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
            int num = 0;
            if (int.TryParse(txt, out num) && num > -1 && num < 60)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
