using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using AbDefault;
using AbLanguage;
using AbLog;
using AbNotification;
using AbRegistration;
using AlbeLix.Helper;
using AlbeLix.Models;
using EasyBackup.Model;
using EasyBackup.View.Notifications;
using EasyBackup.ViewModel.ViewModels;
using EasyBackup.ViewModel.ViewModels.Notifications;
using Application = System.Windows.Application;

namespace EasyBackup
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private NotifyIcon _trayIcon;

        public static AppSettings Settings { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Assembly assembly = Assembly.GetExecutingAssembly();
            Version version = assembly.GetName().Version;
            AppInformation appInfo = new AppInformation
            {
                AppName = "EasyBackup",
                Title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? "EasyBackup",
                CompanyName = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? "EasyBackup",
                Version = version.Major + (version.Minor / 10.0),
                BuildNumber = version.ToString(),
#if DEBUG
                DebugMode = true,
#endif
            };

            AbstractApplication.AppInformation = appInfo;
            AbstractApplication.Log = new FileLog(Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(appInfo), "EasyBackup.log"));
            AbstractApplication.Language = new FileLanguage(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "Language", "en-US.txt"));
            AbstractApplication.NotificationManager = new NotificationManager();

            string settingsPath = ApplicationPathHelper.GetApplicationJsonSettingsPath(appInfo);
            Settings = AppSettings.Load(settingsPath) ?? new AppSettings(settingsPath);

            // The window's tray view model clears any notification, so it comes before the
            // main view model, which may show the backup reminder.
            View.Windows.MainWindow window = new View.Windows.MainWindow();
            MainWindow = window;
            window.DataContext = new MainViewModel();

            _trayIcon = new NotifyIcon { Icon = SystemIcons.Application, Text = appInfo.Title, Visible = true };
            _trayIcon.MouseClick += (s, a) =>
            {
                if (a.Button == MouseButtons.Left)
                {
                    window.TrayViewModel.ShowHideWindowCommand.Execute(null);
                }
            };
            _trayIcon.ContextMenuStrip = new ContextMenuStrip();
            _trayIcon.ContextMenuStrip.Items.Add("Show", null, (s, a) => window.TrayViewModel.ShowWindowCommand.Execute(null));
            _trayIcon.ContextMenuStrip.Items.Add("Close", null, (s, a) => window.TrayViewModel.CloseCommand.Execute(null));

            window.Show();

            if (string.IsNullOrEmpty(AbRegistrationFacade.GetUserEmail()))
            {
                ShowTrialScreenFromExternal();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _trayIcon?.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Shows the trial notification, at most once a day. No licence is ever registered.
        /// </summary>
        public void ShowTrialScreenFromExternal()
        {
            if (Settings.LastTrialScreenShownDate.Date == DateTime.Today)
            {
                return;
            }

            TrialNotification notification = new TrialNotification { DataContext = new TrialNotificationViewModel(0) };
            AbstractApplication.NotificationManager.AddNotification(notification, 15000, 0, 2000);

            Settings.LastTrialScreenShownDate = DateTime.Now;
            Settings.Save();
        }
    }
}
