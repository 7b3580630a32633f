/*
 * Tests for ApplicationPathHelper. They point the local application data folder at a throwaway
 * directory through XDG_DATA_HOME and check that the settings path lies in a Company/App folder
 * that the helper creates. They also check that a blank app name or a null AppInformation fails
 * before any folder exists. The constructor sets the variable and Dispose restores it, so other
 * tests see the old value.
 */
using System;
using System.IO;
using AlbeLix.Helper;
using AlbeLix.Models;
using Xunit;

namespace EasyBackup.Tests.AlbeLix
{
    public class PathTests : IDisposable
    {
        // Mono takes LocalApplicationData from XDG_DATA_HOME, so the folders land in a temp dir.
        private readonly string _oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named
        /// directory.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "albelix-" + Guid.NewGuid());

        public PathTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dir);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldDataHome);
            // The directory exists only if a helper created it, hence the check before deleting.
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        [Fact]
        public void SettingsPathLiesInTheCreatedCompanyAppFolder()
        {
            var app = new AppInformation { CompanyName = "Company", AppName = "Backup" };

            var settings = ApplicationPathHelper.GetApplicationJsonSettingsPath(app);

            var appFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Company", "Backup");
            // Confirms the XDG_DATA_HOME redirect took effect before anything else is asserted.
            Assert.StartsWith(_dir, appFolder);
            // Only GetApplicationJsonSettingsPath was called, so that call itself created the
            // folder.
            Assert.True(Directory.Exists(appFolder));
            Assert.Equal(appFolder, ApplicationPathHelper.GetApplicationLocalAppDataPath(app));
            Assert.Equal(appFolder, Path.GetDirectoryName(settings));
            // The jobs file is named from the settings file and must differ from it.
            Assert.NotEqual(settings, settings.Replace("Settings.json", "Jobs.json"));
        }

        [Fact]
        public void BlankAppNameThrowsBeforeAnyFolderIsMade()
        {
            var app = new AppInformation { CompanyName = "Company", AppName = " " };
            // A blank AppName surfaces as NullReferenceException, while a null AppInformation
            // gives ArgumentNullException.
            Assert.Throws<NullReferenceException>(() => ApplicationPathHelper.GetApplicationLocalAppDataPath(app));
            Assert.Throws<ArgumentNullException>(() => ApplicationPathHelper.GetApplicationLocalAppDataPath((AppInformation) null));
            // The constructor never creates _dir, so its absence proves neither failing call made
            // a folder.
            Assert.False(Directory.Exists(_dir));
        }
    }
}
