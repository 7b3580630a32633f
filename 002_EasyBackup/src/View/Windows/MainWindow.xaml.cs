/*
 * The main window owns the tray view model and keeps its size, position and maximized state in
 * App.Settings. The constructor reads these back and OnClosing writes them, then saves the
 * settings.
 */
using System.ComponentModel;
using System.Windows;
using EasyBackup.ViewModel.ViewModels;

namespace EasyBackup.View.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Created before InitializeComponent, so the tray view model already exists while the
            // XAML loads.
            TrayViewModel = new TrayViewModel(this);
            InitializeComponent();

            // Restore the size and position stored on the last close.
            if (App.Settings.MainWindowWidth.HasValue && App.Settings.MainWindowHeight.HasValue)
            {
                Width = App.Settings.MainWindowWidth.Value;
                Height = App.Settings.MainWindowHeight.Value;
            }

            // The position is applied only when both coordinates are stored. Manual placement
            // makes the window use them instead of a computed startup location.
            if (App.Settings.MainWindowLeft.HasValue && App.Settings.MainWindowTop.HasValue)
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = App.Settings.MainWindowLeft.Value;
                Top = App.Settings.MainWindowTop.Value;
            }

            if (App.Settings.IsMainWindowMaximized)
            {
                WindowState = WindowState.Maximized;
            }
        }

        public TrayViewModel TrayViewModel { get; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // When the window is maximized or minimized, RestoreBounds supplies the normal-size
            // rectangle, which is the one stored. An empty rectangle leaves the old values in
            // place.
            Rect bounds = WindowState == WindowState.Normal ? new Rect(Left, Top, Width, Height) : RestoreBounds;
            if (!bounds.IsEmpty)
            {
                App.Settings.MainWindowLeft = bounds.Left;
                App.Settings.MainWindowTop = bounds.Top;
                App.Settings.MainWindowWidth = bounds.Width;
                App.Settings.MainWindowHeight = bounds.Height;
            }

            // Kept apart from the bounds, so the next start first sets the normal size and then
            // maximizes.
            App.Settings.IsMainWindowMaximized = WindowState == WindowState.Maximized;
            App.Settings.Save();
        }
    }
}
