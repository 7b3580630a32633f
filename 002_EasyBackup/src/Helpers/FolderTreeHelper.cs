/*
 * Works on folder selection trees and path tests. It collects the paths a user left unchecked,
 * tests whether a file lies under any of a set of directories, and detects whether a path sits
 * inside an existing backup by looking for the config file in it or any parent.
 */
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using EasyBackup.Model;
using EasyBackup.ViewModel.ViewModels;
using ZetaLongPaths;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EasyBackup.Helpers
{
    public static class FolderTreeHelper
    {
        public static void GetUncheckedFoldersRecursive(IEnumerable<FolderItemViewModel> folders, IEnumerable<string> cloudFolders, ref List<string> unSelectedFolders)
        {
            // Iterates a copy, so changes to the source collection during the walk do not break
            // the loop.
            foreach (FolderItemViewModel folder in folders.ToList())
            {
                // An unchecked folder is recorded and its descendants are not visited, since both
                // later branches require IsChecked.
                if (!folder.IsChecked)
                {
                    if (cloudFolders != null && cloudFolders.Contains(folder.FullPath))
                    {
                        unSelectedFolders.Add(folder.FullPath);
                        continue;
                    }
                    else
                    {
                        unSelectedFolders.Add(folder.FullPath);
                    }
                }

                // Subfolders nobody has shown yet keep the unchecked folders saved for them.
                if (folder.IsChecked && !folder.SubFoldersLoaded)
                {
                    // Only saved paths strictly beneath this folder are taken; the separator keeps
                    // a sibling such as "Data2" from matching "Data".
                    unSelectedFolders.AddRange(folder.UncheckedFolders.Where(f => f.StartsWith(folder.FullPath + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)));
                }
                else if (folder.IsChecked && folder.SubFolders != null && folder.SubFolders.Any())
                {
                    // Loaded children are walked recursively, adding their unchecked paths to the
                    // same list.
                    GetUncheckedFoldersRecursive(folder.SubFolders, cloudFolders, ref unSelectedFolders);
                }
            }
        }

        public static bool IsFilePathInDirectories(string filePath, IEnumerable<string> listOfDirectories)
        {
            // Appending a backslash keeps "C:\Data2\f.txt" from matching the directory "C:\Data";
            // the comparison ignores case.
            return listOfDirectories.Any(d => filePath.StartsWith(d + "\\", StringComparison.OrdinalIgnoreCase));
        }

        public static bool CheckPathIsPartOfExistingBackup(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                ZlpDirectoryInfo configDirectoryInfo = new ZlpDirectoryInfo(path);
                // Walks up from path through each existing ancestor; a path that does not exist
                // returns false at once, and the walk stops when Parent is null or missing.
                while (configDirectoryInfo != null && configDirectoryInfo.Exists)
                {
                    string configFilePath = ZlpPathHelper.Combine(configDirectoryInfo.FullName, StringConstants.CONFIG_FILE_NAME);
                    if (ZlpIOHelper.FileExists(configFilePath))
                    {
                        return true;
                    }

                    configDirectoryInfo = configDirectoryInfo.Parent;
                }
            }

            return false;
        }
    }
}
