/*
 * A checkable node for one folder in a folder tree. Its starting check state comes from a
 * collection of unchecked paths, and the same collection is handed to every child, so one
 * collection serves the whole tree. Children are built the first time SubFolders is read: they are
 * sorted ignoring case and take the parent's IsCloudFolder value. A folder that cannot be read
 * yields no children and logs a warning. GetSubFolderPaths also supplies the top level for
 * FolderTreeViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using AlbeLix.ViewModels;

namespace EasyBackup.ViewModel.ViewModels
{
    /// <summary>
    /// One folder in a checkable folder tree; its subfolders are read when first asked for.
    /// Cloud folders stay unchecked and locked.
    /// </summary>
    public class FolderItemViewModel : BaseViewModel
    {
        private readonly ICollection<string> _uncheckedFolders;
        private ObservableCollection<FolderItemViewModel> _subFolders;
        private bool _isChecked;
        private bool _isCloudFolder;

        public FolderItemViewModel(string fullPath, ICollection<string> uncheckedFolders = null)
        {
            FullPath = fullPath;
            // A null collection becomes a private empty list, so every folder starts checked.
            _uncheckedFolders = uncheckedFolders ?? new List<string>();
            // The match depends on the collection passed in; for example, a List compares paths
            // case-sensitively.
            _isChecked = !_uncheckedFolders.Contains(fullPath);
        }

        public string FullPath { get; }

        /// <summary>
        /// Trailing separators are trimmed first, so "C:\Data\" gives "Data" rather than an empty
        /// name.
        /// </summary>
        public string Name => Path.GetFileName(FullPath.TrimEnd('\\', '/'));

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public bool IsCloudFolder
        {
            get => _isCloudFolder;
            set => SetProperty(ref _isCloudFolder, value);
        }

        /// <summary>
        /// This tells callers whether the children exist without triggering a disk read.
        /// </summary>
        internal bool SubFoldersLoaded => _subFolders != null;

        internal IEnumerable<string> UncheckedFolders => _uncheckedFolders;

        public ObservableCollection<FolderItemViewModel> SubFolders
        {
            get
            {
                if (_subFolders == null)
                {
                    // IsCloudFolder is copied when the children are built, so changing it later
                    // does not reach children that already exist.
                    _subFolders = new ObservableCollection<FolderItemViewModel>(GetSubFolderPaths(FullPath)
                        .Select(path => new FolderItemViewModel(path, _uncheckedFolders) { IsCloudFolder = IsCloudFolder }));
                }
                return _subFolders;
            }
        }

        internal static IEnumerable<string> GetSubFolderPaths(string path)
        {
            try
            {
                // The paths are ordered ignoring case, e.g. "b", "A" becomes "A", "b".
                return Directory.GetDirectories(path).OrderBy(p => p, StringComparer.OrdinalIgnoreCase).ToList();
            }
            catch (Exception e)
            {
                // Any read failure, such as a missing folder or no access, gives an empty list
                // instead of an exception. When Log is unset, nothing is written.
                AbDefault.AbstractApplication.Log?.Warn("Could not read the subfolders of " + path + ": " + e.Message);
                return Enumerable.Empty<string>();
            }
        }
    }
}
