/*
 * Converts backup timestamps to folder names in the form dd-MM-yyyy_HH~mm~ss and back, lists the
 * timestamped folders inside a backup category folder, and finds the newest backup on a drive.
 * Category folder names come either from translated resource keys or from the elements of the XML
 * config file at the drive root. Names starting with "!" are treated as incomplete. Listings drop
 * them unless includeIncomplete is true, while the parsing regex skips the "!" so they still yield
 * a date.
 */
using AbDefault;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using ZetaLongPaths;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace EasyBackup.Helpers
{
    public static class DateFolderHelper
    {
        /// <summary>
        /// Settable; the defaults are the application's logger and translator, and Log is always
        /// called with ?. because it may be null.
        /// </summary>
        public static IAbLog Log { get; set; } = AbstractApplication.Log;
        public static ILanguage Language { get; set; } = AbstractApplication.Language;

        private const string _dayFolderFormat = "dd-MM-yyyy_HH~mm~ss";
        /// <summary>
        /// Anchored at the start after an optional "!"; any text following the seconds is ignored.
        /// </summary>
        private static readonly Regex _dayFolderRegEx = new Regex(@"^\!?(\d+-\d+-\d+_\d+~\d+~\d+)");

        public static string GetFolderNameFromTimestamp(DateTime? timestamp = null)
        {
            // Uses the current local time when no timestamp is given.
            return (timestamp ?? DateTime.Now).ToString(_dayFolderFormat);
        }

        public static DateTime GetTimestampFromFolderName(string folderPath)
        {
            string folderName = ZlpPathHelper.GetFileNameFromFilePath(folderPath);
            // A name with exactly one '~' (hours and minutes only) gets "~00" appended so that it
            // fits the seconds part of the format; a name with no '~' still fails the regex below.
            if (folderName.Split('~').Length < 3)
            {
                folderName += "~00"; // seconds are missing, history names do not match date format...
            }

            var folderMatch = _dayFolderRegEx.Match(folderName);
            if (!folderMatch.Success)
            {
                throw new ArgumentException("Folder name does not contain readable pattern: " + folderPath);
            }

            // ParseExact with the invariant culture enforces the exact layout; digits the regex
            // accepts but the format or calendar rejects raise FormatException.
            return DateTime.ParseExact(folderMatch.Groups[1].Value, _dayFolderFormat, CultureInfo.InvariantCulture);
        }

        public static string GetBackupFolderPathFromResKey(string backupFolderNameResKey, string driveRoot)
        {
            // The translated text of the resource key is the category folder name under the drive
            // root.
            string folder = Language.GetTranslation(backupFolderNameResKey);
            return ZlpPathHelper.Combine(driveRoot, folder);
        }

        public static IEnumerable<string> GetBackupFolderPathsFromResKey(string backupFolderNameResKey, bool includeIncomplete, string driveRoot)
        {
            var backupFolderPath = GetBackupFolderPathFromResKey(backupFolderNameResKey, driveRoot);
            return GetBackupFolderPathsFromPath(backupFolderPath, includeIncomplete);
        }

        public static IEnumerable<string> GetBackupFolderPathsFromFolderName(string backupFolderName, bool includeIncomplete, string driveRoot)
        {
            var backupFolderPath = ZlpPathHelper.Combine(driveRoot, backupFolderName);
            return GetBackupFolderPathsFromPath(backupFolderPath, includeIncomplete);
        }

        public static IEnumerable<string> GetBackupFolderPathsFromPath(string backupFolderPath, bool includeIncomplete = false)
        {
            // GetDirectories runs immediately, but the "!" filter and the path projection are
            // deferred until the result is enumerated.
            IEnumerable<ZlpDirectoryInfo> dayDirs = ZlpIOHelper.GetDirectories(backupFolderPath, "*").AsEnumerable();
            if (!includeIncomplete)
            {
                dayDirs = dayDirs.Where(di => !di.Name.StartsWith("!"));
            }

            return dayDirs.Select(di => di.FullName);
        }

        public static bool GetFolderNamesFromConfig(string rootDrivePath, out string dayFolder, out string weekFolder, out string monthFolder, out string yearFolder)
        {
            // Outputs start empty, so a config lacking an element yields an empty name for that
            // category; if an element repeats, the last one wins.
            dayFolder = weekFolder = monthFolder = yearFolder = string.Empty;
            try
            {
                string rootConfigPath = ZlpPathHelper.Combine(rootDrivePath, StringConstants.CONFIG_FILE_NAME);
                if (ZlpIOHelper.FileExists(rootConfigPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(rootConfigPath);
                    foreach (XmlElement element in doc.DocumentElement.ChildNodes)
                    {
                        dayFolder = (element.Name == StringConstants.BACKUP_DAYS_FOLDER_NAME) ? element.InnerText : dayFolder;
                        weekFolder = (element.Name == StringConstants.BACKUP_WEEKS_FOLDER_NAME) ? element.InnerText : weekFolder;
                        monthFolder = (element.Name == StringConstants.BACKUP_MONTHS_FOLDER_NAME) ? element.InnerText : monthFolder;
                        yearFolder = (element.Name == StringConstants.BACKUP_YEARS_FOLDER_NAME) ? element.InnerText : yearFolder;
                    }

                    // True only means the file existed and loaded; it says nothing about which
                    // names were found.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log?.Error("Unexpected error trying to get folder names from config file for " + rootDrivePath, ex);
            }

            // Reached when the config file is missing or loading failed; a failure is logged.
            return false;
        }

        public static DateTime EvaluateLatestBackupDate(string rootDrivePath)
        {
            try
            {
                // Passes includeIncomplete as true, so folders marked with "!" also count toward
                // the latest date.
                if (GetFolderNamesFromConfig(rootDrivePath, out string dayFolder, out string weekFolder, out string monthFolder, out string yearFolder))
                {
                    return FindNewestBackupDate(rootDrivePath, true, dayFolder, weekFolder, monthFolder, yearFolder);
                }
            }
            catch (Exception ex)
            {
                Log?.Error("Error while retrieving latest backup date from drive", ex);
            }

            // Returned when no config was read or the lookup threw.
            return DateTime.MinValue;
        }

        public static string FindNewestBackupFolderPath(string driveRoot)
        {
            // Week folders are checked before day folders; the first category holding any complete
            // backup decides, even if the other holds a newer one.
            return FindNewestBackupFolderPath(
                GetBackupFolderPathsFromResKey(StringConstants.BACKUP_WEEKS_FOLDER_RESKEY, false, driveRoot),
                GetBackupFolderPathsFromResKey(StringConstants.BACKUP_DAYS_FOLDER_RESKEY, false, driveRoot));
        }

        private static string FindNewestBackupFolderPath(params IEnumerable<string>[] folders)
        {
            foreach (IEnumerable<string> folder in folders)
            {
                if (folder.Any())
                {
                    // Sorting parses every name, so one unreadable folder name throws out of this
                    // method.
                    return folder.OrderBy(f => GetTimestampFromFolderName(f)).Last();
                }
            }

            return null;
        }

        private static DateTime FindNewestBackupDate(string driveRoot, bool includeIncomplete, params string[] folderNames)
        {
            DateTime backupDate = DateTime.MinValue;
            IEnumerable<string> folders = Enumerable.Empty<string>();

            try
            {
                // Builds a lazy flattened list of the dated folders in all categories; Max below
                // forces the enumeration.
                folders = folderNames.Select(fn => GetBackupFolderPathsFromFolderName(fn, includeIncomplete, driveRoot)).SelectMany(f => f);
                // Max on an empty sequence throws InvalidOperationException, so a drive without
                // backups ends in the catch and returns MinValue, as does any unreadable name.
                backupDate = folders.Select(f => GetTimestampFromFolderName(f)).Max();
            }
            catch (Exception ex)
            {
                Log?.Error("Not able to get latest Backupdate from the folder list:\n" + string.Join("\r\t", folders), ex);
            }

            return backupDate;
        }
    }
}
