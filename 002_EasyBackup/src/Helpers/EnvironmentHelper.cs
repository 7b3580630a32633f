/*
 * Resolves shell folder paths such as Documents or Pictures for the logged-in user rather than the
 * process account. It reads the Explorer "Shell Folders" registry key under that user's SID in
 * HKEY_USERS, and falls back to HKEY_CURRENT_USER when no SID is known. User names and the SID are
 * computed once, on first use, and reused.
 */
using System;
using System.Security.Principal;
using Microsoft.Win32;
using AlbeLix.Helper;

namespace EasyBackup.Helpers
{
    internal static class EnvironmentHelper
    {
        private static readonly string _regShellFolders = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        public static string LoggedInUsername => _loggedInUsername.Value;
        public static string Username => _username.Value;
        public static string LoggedInSid => _loggedInSid?.Value;

        /// <summary>
        /// Lazy computes each value on first access and keeps it; an exception thrown by the
        /// factory is cached as well and rethrown on every later access.
        /// </summary>
        private static readonly Lazy<string> _loggedInUsername = new Lazy<string>(() => UserHelper.GetLoggedInUserName(true));
        private static readonly Lazy<string> _username = new Lazy<string>(() => UserHelper.GetUserName(true));
        private static readonly Lazy<string> _loggedInSid = new Lazy<string>(() => GetSidofLoggedUser(UserHelper.GetLoggedInUserName(false)));

        /// <summary>
        /// Supports ten SpecialFolder values, each mapped to its registry value name; any other
        /// value throws ArgumentOutOfRangeException, and a failed lookup returns null.
        /// </summary>
        public static string GetLoggedInFolderPath(Environment.SpecialFolder folder)
        {
            switch (folder)
            {
                case Environment.SpecialFolder.ApplicationData:
                    return GetShellFolderValue("AppData");
                case Environment.SpecialFolder.LocalApplicationData:
                    return GetShellFolderValue("Local AppData");
                case Environment.SpecialFolder.History:
                    return GetShellFolderValue("History");
                case Environment.SpecialFolder.Favorites:
                    return GetShellFolderValue("Favorites");
                case Environment.SpecialFolder.Cookies:
                    return GetShellFolderValue("Cookies");
                case Environment.SpecialFolder.Recent:
                    return GetShellFolderValue("Recent");
                case Environment.SpecialFolder.Personal:
                    return GetShellFolderValue("Personal");
                case Environment.SpecialFolder.MyPictures:
                    return GetShellFolderValue("My Pictures");
                case Environment.SpecialFolder.MyVideos:
                    return GetShellFolderValue("My Video");
                case Environment.SpecialFolder.MyMusic:
                    return GetShellFolderValue("My Music");
                default:
                    throw new ArgumentOutOfRangeException(nameof(folder), folder, "Not supported");
            }
        }

        private static string GetSidofLoggedUser(string username)
        {
            if (String.IsNullOrWhiteSpace(username))
            {
                return null;
            }

            try
            {
                // Translation throws IdentityNotMappedException for an unknown account name; other
                // exceptions propagate into the Lazy.
                var id = new NTAccount(username).Translate(typeof(SecurityIdentifier));
                return id.Value;
            }
            catch (IdentityNotMappedException)
            {
                try
                {
                    // Fallback for names with at least three backslash-separated parts: it keeps
                    // the second and third, so "X\Y\Z" becomes "Y\Z"; fewer parts give null.
                    string[] split = username.Split('\\');
                    if (split.Length < 3)
                    {
                        return null;
                    }

                    username = split[1] + "\\" + split[2];
                    var id = new NTAccount(username).Translate(typeof(SecurityIdentifier));
                    return id.Value;
                }
                catch (IdentityNotMappedException)
                {
                    return null;
                }
            }
        }

        private static string GetShellFolderValue(string subFolder)
        {
            try
            {
                RegistryKey key = null;
                // LoggedInSid is read inside the try, so a failed SID lookup is caught here and
                // every folder lookup returns null.
                if (LoggedInSid == null)
                    key = Registry.CurrentUser.OpenSubKey(_regShellFolders);
                else
                    key = Registry.Users.OpenSubKey(LoggedInSid + "\\" + _regShellFolders);

                if (key != null)
                {
                    // A missing value makes GetValue return null and ToString throw, and the catch
                    // turns that into null too; the using disposes the opened key.
                    using (key)
                        return key.GetValue(subFolder).ToString();
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }
    }
}
