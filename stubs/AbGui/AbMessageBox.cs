// Stand-in for the maker's AbGui library: a modal message box that shows a popup control and returns its button result.
using System.Windows;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;

namespace AbGui.Controls.Dialogs.AbMessageBox
{
    public static class AbMessageBox
    {
        /// <summary>
        /// Shows the popup modally until it raises ButtonClicked; returns that result, or Cancel when the window is closed otherwise.
        /// </summary>
        public static MessageBoxResult ShowDialog(IAbMessageBoxResultCommand popup)
        {
            var result = MessageBoxResult.Cancel;
            var window = new Window
            {
                Content = popup,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };
            var mainWindow = Application.Current?.MainWindow;
            if (mainWindow != null && mainWindow != window && mainWindow.IsVisible && mainWindow.WindowState != WindowState.Minimized)
            {
                window.Owner = mainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            ButtonClicked handler = (sender, e) =>
            {
                result = e.Result;
                window.Close();
            };
            popup.ButtonClicked += handler;
            try
            {
                window.ShowDialog();
            }
            finally
            {
                popup.ButtonClicked -= handler;
                // The popup is detached so it can be shown again.
                window.Content = null;
            }
            return result;
        }
    }
}

namespace AbGui.Controls.Dialogs.AbMessageBox.Interfaces
{
    public delegate void ButtonClicked(object sender, MessageBoxResultArgs e);

    public interface IAbMessageBoxResultCommand
    {
        event ButtonClicked ButtonClicked;
    }

    public class MessageBoxResultArgs : System.EventArgs
    {
        public MessageBoxResultArgs(MessageBoxResult result)
        {
            Result = result;
        }

        public MessageBoxResult Result { get; }
    }
}

namespace AbGui.Controls.TextBlocks
{
    /// <summary>
    /// A TextBlock for text with inline hyperlinks; their Click events bubble to the owner.
    /// </summary>
    public class FormattedTextBlock : System.Windows.Controls.TextBlock
    {
    }
}
