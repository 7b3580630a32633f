/*
 * Normalises trailing backslashes and builds BackupFolder lists. Default folders resolve to the
 * logged-in user's shell folder paths, with matching cloud folders attached. Each folder tree
 * yields one custom folder together with the paths left unchecked in it.
 */
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EasyBackup.Helpers
{
    public static class PathHelper
    {
        public static void EnsureTrailingBackslash(ref string path)
        {
            // "C:\Data" becomes "C:\Data\", and a path that already ends in a backslash is
            // unchanged; a null path throws NullReferenceException.
            if (!path.EndsWith("\\"))
            {
                path = path + "\\";
            }
        }

        public static string RemovesTrailingBackslash(string path)
        {
            // Removes a single backslash only, so a path ending in two keeps one.
            if (!path.EndsWith("\\"))
            {
                return path;
            }
            else
            {
                return path.Substring(0, path.Length - 1);
            }
        }

        /// <summary>
        /// Works on the parameter copy, so the caller's variable is left as it was, unlike with the
        /// ref overload.
        /// </summary>
        public static string EnsureTrailingBackslash(this string path)
        {
            EnsureTrailingBackslash(ref path);
            return path;
        }

        public static IEnumerable<BackupFolder> GetDefaultBackupFolders(
            IEnumerable<DefaultFolder> defaultFolders,
            IEnumerable<string> cloudFolders)
        {
            List<BackupFolder> backupFolders = new List<BackupFolder>();

            foreach (DefaultFolder folder in defaultFolders)
            {
                // Null when the folder is not Documents, Images, Music or Videos, or when the
                // registry lookup fails.
                string path = GetEffectiveBackupPath(folder);

                // Stays null when there are no cloud folders; otherwise the filter below is
                // deferred until it is enumerated.
                IEnumerable<string> cFolders = null;
                if (cloudFolders != null && cloudFolders.Any())
                {
                    // Cloud folders that are subsets of, or the same
                    // as, this folder's path
                    cFolders = cloudFolders.Where(
                        x => x.StartsWith(path) || x.Equals(path));
                }

                backupFolders.Add(new BackupFolder(folder, path, cFolders));
            }

            return backupFolders;
        }

        public static IEnumerable<BackupFolder> GetCustomBackupFolders(IEnumerable<FolderTreeViewModel> folderTreeViewModels)
        {
            List<BackupFolder> backupFolders = new List<BackupFolder>();

            foreach (var folderTreeViewModel in folderTreeViewModels)
            {
                List<string> unSelectedFolders = new List<string>();
                // Passes null for cloud folders, so every unchecked folder in the tree is simply
                // recorded.
                FolderTreeHelper.GetUncheckedFoldersRecursive(folderTreeViewModel.Folders, null, ref unSelectedFolders);

                // Trees sharing a SourcePath by exact, case-sensitive match produce one folder,
                // which uses the first tree's unchecked list.
                if (!backupFolders.Any(x => x.Path == folderTreeViewModel.SourcePath))
                {
                    backupFolders.Add(new BackupFolder(DefaultFolder.None, folderTreeViewModel.SourcePath, unSelectedFolders));
                }
            }

            return backupFolders;
        }

        private static string GetEffectiveBackupPath(DefaultFolder defaultFolder)
        {
            switch (defaultFolder)
            {
                case DefaultFolder.Documents:
                    return EnvironmentHelper.GetLoggedInFolderPath(Environment.SpecialFolder.Personal);
                case DefaultFolder.Images:
                    return EnvironmentHelper.GetLoggedInFolderPath(Environment.SpecialFolder.MyPictures);
                case DefaultFolder.Music:
                    return EnvironmentHelper.GetLoggedInFolderPath(Environment.SpecialFolder.MyMusic);
                case DefaultFolder.Videos:
                    return EnvironmentHelper.GetLoggedInFolderPath(Environment.SpecialFolder.MyVideos);
                default:
                    return null;
            }
        }
    }
}
