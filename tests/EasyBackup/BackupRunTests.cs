/*
 * Checks how a backup target folder is laid out, how its dated backup folders are found and how a
 * running backup folder is finished. It also checks how exclude lists are built for each source,
 * and when the restore view lets the chosen backup be opened. The level folder names come from the
 * English language file that TempFolder loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using EasyBackup.Helpers;
using EasyBackup.Model;
using EasyBackup.ViewModel.Commands;
using EasyBackup.ViewModel.ViewModels;
using Xunit;

namespace EasyBackup.Tests.EasyBackup
{
    public class BackupRunTests : TempFolder
    {
        [Fact]
        public void TargetGetsItsConfigAndLevelFoldersAndTheNewestCompleteBackupIsLinked()
        {
            var root = Path.Combine(Dir, "EasyBackup");

            // PrepareTarget writes the config file carrying the job ID, makes the four level
            // folders and returns the path of the Days folder.
            var days = BackupCommand.PrepareTarget(root, "job-1");

            var config = new XmlDocument();
            config.Load(Path.Combine(root, StringConstants.CONFIG_FILE_NAME));
            Assert.Equal("job-1", config.GetElementsByTagName("ID")[0].InnerText);
            Assert.True(DateFolderHelper.GetFolderNamesFromConfig(root, out var day, out var week, out var month, out var year));
            Assert.Equal(new[] { "Days", "Weeks", "Months", "Years" }, new[] { day, week, month, year });
            Assert.All(new[] { day, week, month, year }, f => Assert.True(Directory.Exists(Path.Combine(root, f))));
            Assert.Equal(Path.Combine(root, "Days"), days);

            // A second backup to the same target keeps the first one's config.
            BackupCommand.PrepareTarget(root, "job-2");
            config.Load(Path.Combine(root, StringConstants.CONFIG_FILE_NAME));
            Assert.Equal("job-1", config.GetElementsByTagName("ID")[0].InnerText);

            // Backup folders are named day-month-year_hour~minute~second, so this one is 1
            // February 2024 at 10:00.
            Directory.CreateDirectory(Path.Combine(days, "01-02-2024_10~00~00"));
            Directory.CreateDirectory(Path.Combine(days, "03-02-2024_09~00~00"));
            // A leading ! marks a backup that is still running.
            var running = Path.Combine(days, "!05-02-2024_08~00~00");
            Directory.CreateDirectory(running);

            // The 5 February folder is the newest but unfinished, so the newest complete one is 3
            // February; the latest date still counts it and gives 5 February 08:00.
            Assert.Equal(Path.Combine(days, "03-02-2024_09~00~00"), DateFolderHelper.FindNewestBackupFolderPath(root));
            Assert.Equal(new System.DateTime(2024, 2, 5, 8, 0, 0), DateFolderHelper.EvaluateLatestBackupDate(root));

            // Finishing renames the folder without the !, and it then counts as the newest
            // complete backup.
            var final = BackupCommand.FinishBackupFolder(running);
            Assert.Equal(Path.Combine(days, "05-02-2024_08~00~00"), final);
            Assert.True(Directory.Exists(final));
            Assert.False(Directory.Exists(running));
            Assert.Equal(final, DateFolderHelper.FindNewestBackupFolderPath(root));
        }

        [Fact]
        public void UncheckedSubfoldersAndATargetInsideASourceAreExcludedPerSource()
        {
            // Windows paths: the run compares folders with backslash separators.
            var photos = @"C:\Users\me\Photos";
            var music = @"C:\Users\me\Music";
            // With the four default folders off, only the two listed folders are backed up.
            var settings = new BackupCommandSettings
            {
                UseDocuments = false, UseImages = false, UseMusic = false, UseVideos = false,
                BackupFolders = { photos, music },
                ExcludedFolders = { [photos] = new List<string> { photos + @"\Raw" } },
                Drive = music + @"\Backup",
            };

            Assert.Equal(new[] { photos, music }, settings.GetEffectiveBackupFolders());
            // Excludes are keyed by source: Photos gets its unchecked Raw folder, and Music gets
            // the target because Drive lies inside it.
            var excludes = BackupCommand.GetExcludeFolders(settings, new[] { photos, music });

            Assert.Equal(new[] { photos, music }, excludes.Keys);
            Assert.Equal(new[] { photos + @"\Raw" }, excludes[photos].ToList());
            Assert.Equal(new[] { settings.Drive }, excludes[music].ToList());
        }

        [Fact]
        public void RestoreOpensTheBackupFolderOnlyOnceOneIsChosen()
        {
            var restore = new RestoreBackupViewModel();
            restore.DisplayBackups.Add(new System.DateTime(2024, 2, 3, 9, 0, 0));

            // A listed backup date is not enough; the command stays disabled until a path is
            // chosen.
            Assert.False(restore.ShowBackUpPathCommand.CanExecute(null));
            restore.ChosenBackupPath = Dir;
            Assert.True(restore.ShowBackUpPathCommand.CanExecute(null));
        }
    }
}
