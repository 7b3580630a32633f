/*
 * Finds the folders the application uses: its own folder from the entry assembly, per-company and
 * per-app folders under local application data, language and translator paths under the
 * application folder, and a product's install location from the uninstall registry. The local-data
 * methods create each missing folder level as they go, so the directory they return exists.
 * Registry lookups go through OpenUninstallKey, which opens keys read-only by default and returns
 * null on failure, so GetInstallFolderPath can move on from the 32-bit view to the 64-bit view.
 */
using AbLog.Commons.Interfaces;
using AlbeLix.Models;
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace AlbeLix.Helper
{
    public static class ApplicationPathHelper
    {
        private const string REGISTRY_UNINSTALLER_ROOT_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        /// <summary>
        /// Diese Funktion gibt den absoluten Pfad des Verzeichnisses zurück, welches von der startenden Assembly verwendet wird.
        /// </summary>
        /// <returns>Gibt den Pfad zum Installations-Verzeichnis der Anwendung zurück</returns>
        public static string GetApplicationPath()
        {
            // GetEntryAssembly returns null when no managed entry point started the process; the
            // domain's base directory is then used instead.
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null)
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
            return Path.GetDirectoryName(entryAssembly.Location);
        }

        /// <summary>
        /// Pfad zur Appsetting.Json
        /// </summary>
        public static string GetApplicationJsonSettingsPath(string companyName, string appName)
        {
            return Path.Combine(GetApplicationLocalAppDataPath(companyName, appName), Constants.APPSETTING_JSON);
        }

        /// <summary>
        /// Holt den Pfad für die AppSettings JSON Datei
        /// </summary>
        public static string GetApplicationJsonSettingsPath(AppInformation appInformation)
        {
            // A null appInformation gives null names, which the called overload rejects with a
            // NullReferenceException.
            return GetApplicationJsonSettingsPath(appInformation?.CompanyName, appInformation?.AppName);
        }

        /// <summary>
        /// Zusammen gesetzder Pfad aus CompanyName und AppName
        /// </summary>
        public static string GetApplicationLocalAppDataPath(AppInformation appInformation)
        {
            if (appInformation == null)
            {
                throw new ArgumentNullException(nameof(appInformation));
            }

            if (string.IsNullOrWhiteSpace(appInformation.CompanyName))
            {
                throw new NullReferenceException(nameof(appInformation.CompanyName));
            }

            if (string.IsNullOrWhiteSpace(appInformation.AppName))
            {
                throw new NullReferenceException(nameof(appInformation.AppName));
            }

            // The company folder is created first and the app folder inside it, so company "X" and
            // app "Y" give LocalApplicationData\X\Y.
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appInformation.CompanyName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            directory = Path.Combine(directory, appInformation.AppName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            return directory;
        }

        public static string GetCompanyLocalAppDataPath(string companyName)
        {
            if (string.IsNullOrWhiteSpace(companyName))
            {
                throw new NullReferenceException(nameof(companyName));
            }

            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }


            return directory;
        }

        public static string GetApplicationLocalAppDataPath(string companyName, string appName)
        {
            if (string.IsNullOrWhiteSpace(companyName))
            {
                throw new NullReferenceException(nameof(companyName));
            }
            if (string.IsNullOrWhiteSpace(appName))
            {
                throw new NullReferenceException(nameof(appName));
            }

            // GetCompanyLocalAppDataPath creates the company folder before the app folder is
            // combined and created beneath it.
            var directory = Path.Combine(GetCompanyLocalAppDataPath(companyName), appName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            return directory;
        }

        /// <summary>
        /// Ermittelt den Pfad in der aktuellen Anwendung wo die Sprachdateien liegen
        /// </summary>
        public static string GetLanguageFolderPath()
        {
            string pathToLanguage = Path.Combine(GetApplicationPath(), Constants.LANGUAGE_FOLDER_NAME);


            // The result is application folder + language folder + dll subfolder; the check skips
            // the second step only when the combined path is empty.
            if (!string.IsNullOrEmpty(pathToLanguage))
            {
                pathToLanguage = Path.Combine(pathToLanguage, Constants.FOLDER_NAME_LANGUAGE_DLL);
            }


            return pathToLanguage;
        }

        public static string GetTranslatorPath()
        {
            return Path.Combine(GetApplicationPath(), Constants.TRANSLATOR_NAME);
        }

        public static string GetNordaZaPath(AppInformation appInfo, bool includeFileName = true, IAbLog log = null)
        {
            // When no install location is found, null comes back instead of an exception, and the
            // executable name is appended only to a folder that was found.
            var path = GetInstallFolderPath(appInfo, log);
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (includeFileName)
            {
                string setupExecutable = @"NordaZa.exe";
                
                return Path.Combine(path, setupExecutable);
            }
            else
            {
                return path;
            }
        }

        public static string GetInstallFolderPath(AppInformation appInfo, IAbLog log = null)
        {
            if (appInfo == null)
            {
                throw new ArgumentNullException(nameof(appInfo));
            }

            // Empty ids and one fixed id are rejected before any registry access.
            if (string.IsNullOrEmpty(appInfo.SetupAppId) || appInfo.SetupAppId.Equals("banana-launcher"))
            {
                throw new ArgumentException("SetupAppId must not be null or empty");
            }

            // Lookup order: "<id>_is1", then "<id>", in the 32-bit view, then the same two names
            // in the 64-bit view, but only on a 64-bit OS; the first key whose InstallLocation is
            // an existing folder wins.
            RegistryKey key = OpenUninstallKey(log, RegistryView.Registry32, appInfo.SetupAppId + "_is1");
            if (key == null)
            {
                key = OpenUninstallKey(log, RegistryView.Registry32, appInfo.SetupAppId);
            }
            if (key != null)
            {
                // A missing value gives null, and Directory.Exists(null) is false, so a key
                // without InstallLocation falls through to the next lookup.
                string p = key.GetValue("InstallLocation", null)?.ToString();
                key.Dispose();
                if (Directory.Exists(p))
                {
                    return p;
                }
            }

            if (WindowsVersionHelper.is64bit())
            {
                key = OpenUninstallKey(log, RegistryView.Registry64, appInfo.SetupAppId + "_is1");
                if (key == null)
                {
                    key = OpenUninstallKey(log, RegistryView.Registry64, appInfo.SetupAppId);
                }
                if (key != null)
                {
                    string p = key.GetValue("InstallLocation", null)?.ToString();
                    key.Dispose();

                    if (Directory.Exists(p))
                    {
                        return p;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The using declarations dispose the base and Uninstall keys when the method returns; only
        /// the app subkey is handed back, and the caller disposes it. Any exception is logged when
        /// a log is given and becomes null, just like a missing key.
        /// </summary>
        private static RegistryKey OpenUninstallKey(IAbLog log, RegistryView registryView, string appSetupAppId, bool writeableKey = false)
        {
            try
            {
                using RegistryKey localMachineRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
                using var uninstallKey = localMachineRegistryKey.OpenSubKey(REGISTRY_UNINSTALLER_ROOT_PATH, writeableKey);
                return uninstallKey?.OpenSubKey(appSetupAppId, writeableKey);
            }
            catch (Exception ex)
            {
                log?.Error($"Registry-Key schreiben", ex);
                return null;
            }
        }
    }
}
