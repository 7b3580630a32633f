// Stand-in for the maker's AbDefault library: base of the settings view model, which packs the log files for support.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Input;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AlbeLix.ViewModels;

namespace AbDefault.ViewModel.ViewModels.Settings
{
    public class SettingsViewModelBase : BaseViewModel
    {
        private readonly AppInformation _appInformation;
        private readonly IAbLog _log;
        private readonly string _userEmail;

        public SettingsViewModelBase(AppInformation appInformation, ISettings settings, IAbLog log, ILanguage language, string userEmail)
        {
            _appInformation = appInformation;
            _log = log;
            _userEmail = userEmail;
            CollectSystemInformationCommand = new RelayCommand(p => CollectSystemInformation());
        }

        /// <summary>
        /// Files added to the package besides the *.log/*.txt files in the app's local data folder.
        /// </summary>
        public List<string> AdditionalLogFiles { get; } = new List<string>();

        public ICommand CollectSystemInformationCommand { get; }

        /// <summary>
        /// Writes the log files and a short system description to a zip on the desktop.
        /// </summary>
        private void CollectSystemInformation()
        {
            var appDataPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(_appInformation);
            var files = Directory.GetFiles(appDataPath, "*.log")
                .Concat(Directory.GetFiles(appDataPath, "*.txt"))
                .Concat(AdditionalLogFiles)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            var desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            Directory.CreateDirectory(desktop);
            var zipPath = Path.Combine(desktop, $"{_appInformation.AppName}_SystemInformation_{DateTime.Now:yyyyMMdd_HHmmss}.zip");

            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    try
                    {
                        // ReadWrite sharing lets a log file be read while it is still open for writing.
                        using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var target = zip.CreateEntry(Path.GetFileName(file)).Open())
                        {
                            source.CopyTo(target);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log?.Warn("Could not add file to system information: " + file, ex);
                    }
                }

                var info = new StringBuilder()
                    .AppendLine("Application: " + _appInformation.AppName)
                    .AppendLine("Version: " + _appInformation.VersionString)
                    .AppendLine("OS: " + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " (64 bit)" : " (32 bit)"))
                    .AppendLine("CLR: " + Environment.Version)
                    .AppendLine("User e-mail: " + (string.IsNullOrEmpty(_userEmail) ? "(not registered)" : _userEmail))
                    .AppendLine("Created: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                using (var writer = new StreamWriter(zip.CreateEntry("SystemInformation.txt").Open(), Encoding.UTF8))
                {
                    writer.Write(info.ToString());
                }
            }

            _log?.Info("System information written to " + zipPath);
        }
    }
}
