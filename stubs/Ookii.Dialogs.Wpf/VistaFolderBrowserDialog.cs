// Stand-in for the Ookii.Dialogs.Wpf library (not served by the registry here): a folder picker over the WinForms dialog.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public sealed class VistaFolderBrowserDialog
    {
        public bool ShowNewFolderButton { get; set; } = true;

        /// <summary>
        /// "" when the dialog was cancelled.
        /// </summary>
        public string SelectedPath { get; private set; } = string.Empty;

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { ShowNewFolderButton = ShowNewFolderButton })
            {
                var ok = dialog.ShowDialog() == DialogResult.OK;
                SelectedPath = ok ? dialog.SelectedPath : string.Empty;
                return ok;
            }
        }
    }
}
