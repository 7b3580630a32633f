using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EasyBackup.ViewModel.ViewModels
{
    /// <summary>
    /// The folder tree of one folder chosen by the user: its subfolders, checked unless left out.
    /// </summary>
    public class FolderTreeViewModel
    {
        public FolderTreeViewModel(string sourcePath, ICollection<string> uncheckedFolders = null)
        {
            SourcePath = sourcePath;
            Folders = new ObservableCollection<FolderItemViewModel>(FolderItemViewModel.GetSubFolderPaths(sourcePath)
                .Select(path => new FolderItemViewModel(path, uncheckedFolders)));
        }

        public string SourcePath { get; }

        public ObservableCollection<FolderItemViewModel> Folders { get; }
    }
}
