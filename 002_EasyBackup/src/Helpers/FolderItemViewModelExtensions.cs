/*
 * Sets check and cloud flags on a tree of folder view models, optionally down through every
 * descendant. Checking stops at cloud folders, so those subtrees keep their current check state.
 * SetIfCloudFolder walks the whole tree: each folder whose FullPath matches a listed cloud path is
 * unchecked and marked, together with all of its descendants, as cloud.
 */
namespace EasyBackup.Helpers
{
    using System.Collections.Generic;
    using System.Linq;

    using EasyBackup.ViewModel.ViewModels;

    public static class FolderItemViewModelExtensions
    {
        public static void SetIsChecked(this FolderItemViewModel vm, bool isChecked, bool includeSubFolders = false)
        {
            vm.IsChecked = isChecked;

            if (includeSubFolders)
            {
                // A cloud subfolder is skipped together with everything below it, so its
                // descendants are never reached by this recursion.
                foreach (var subVm in vm.SubFolders.Where(x => !x.IsCloudFolder))
                {
                    subVm.SetIsChecked(isChecked, true);
                }
            }
        }

        public static void SetIsCloudFolder(this FolderItemViewModel vm, bool isCloudFolder, bool includeSubFolders = false)
        {
            vm.IsCloudFolder = isCloudFolder;

            if (includeSubFolders)
            {
                foreach (var subVm in vm.SubFolders)
                {
                    subVm.SetIsCloudFolder(isCloudFolder, true);
                }
            }
        }

        public static void SetIfCloudFolder(this FolderItemViewModel vm, IEnumerable<string> cloudFolders)
        {
            // string.Equals here is ordinal and case-sensitive, so a path that differs only in
            // case or in a trailing backslash does not match.
            if (cloudFolders.Any(cf => cf.Equals(vm.FullPath)))
            {
                vm.IsChecked = false;
                // Only the matched folder itself is unchecked here. Its descendants get the cloud
                // flag but keep their own IsChecked value.
                vm.SetIsCloudFolder(true, true);
            }

            // The recursion continues below a match as well, so nested listed paths are processed
            // again, with the same result.
            foreach (var subVm in vm.SubFolders)
            {
                subVm.SetIfCloudFolder(cloudFolders);
            }
        }
    }
}
