/*
 * Checks that the folder tree turns unchecked folders into excludes of a custom backup folder, and
 * that marking a cloud folder unchecks and flags it along with its subfolders.
 */
using System.IO;
using System.Linq;
using EasyBackup.Helpers;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.ViewModels;
using Xunit;

namespace EasyBackup.Tests.EasyBackup
{
    public class FolderSelectionTests : TempFolder
    {
        [Fact]
        public void UncheckedSubfoldersBecomeTheCustomFoldersExcludes()
        {
            var source = Path.Combine(Dir, "Data");
            var photos = Path.Combine(source, "Photos");
            var raw = Path.Combine(photos, "Raw");
            var music = Path.Combine(source, "Music");
            Directory.CreateDirectory(raw);
            Directory.CreateDirectory(Path.Combine(music, "Old"));

            // The second argument lists folders already excluded; only the direct children of Data
            // show up, as Music then Photos.
            var tree = new FolderTreeViewModel(source, new[] { raw });
            Assert.Equal(new[] { music, photos }, tree.Folders.Select(f => f.FullPath));
            tree.Folders[0].IsChecked = false;

            // The whole tree gives one custom folder, rooted at Data and tied to no default
            // folder.
            var folder = PathHelper.GetCustomBackupFolders(new[] { tree }).Single();

            Assert.Equal(DefaultFolder.None, folder.DefaultFolder);
            Assert.Equal(source, folder.Path);
            // The unchecked Music folder, and Raw, saved unchecked beneath Photos that was never opened.
            Assert.Equal(new[] { music, raw }, folder.ExcludedFolders);
            Assert.False(tree.Folders[1].SubFoldersLoaded);
        }

        [Fact]
        public void CloudFolderIsUncheckedAndLockedWithItsSubfolders()
        {
            var cloud = Path.Combine(Dir, "Cloud");
            Directory.CreateDirectory(Path.Combine(cloud, "Shared"));
            var tree = new FolderTreeViewModel(Dir);

            // Dir's only child is Cloud, which matches the cloud path given here.
            tree.Folders.Single().SetIfCloudFolder(new[] { cloud });

            var folder = tree.Folders.Single();
            Assert.False(folder.IsChecked);
            // The flag reaches the Shared subfolder too.
            Assert.True(folder.IsCloudFolder && folder.SubFolders.Single().IsCloudFolder);
        }
    }
}
