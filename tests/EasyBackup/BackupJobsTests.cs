/*
 * Checks that backup jobs and app settings survive a write to JSON and a fresh read. It also
 * checks that next backup dates come out right for each period, and that a passed next date is
 * replaced and saved. Each persistence test writes through Save or SaveNextBackup, then calls Load
 * again on the same path, so the assertions see what reached the file and not objects held in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EasyBackup.Helpers;
using EasyBackup.Model;
using EasyBackup.Model.Enums;
using EasyBackup.ViewModel.Commands;
using Xunit;

namespace EasyBackup.Tests.EasyBackup
{
    public class BackupJobsTests : TempFolder
    {
        [Fact]
        public void JobsFileKeepsTheAutomaticJobAndAJobsSettings()
        {
            var path = Path.Combine(Dir, "Jobs.json");
            // Dir is new and empty, so this Load starts with no file; the assertions below show it
            // still returns a job set holding an automatic job of type Default.
            var jobs = BackupJobs.Load(path);
            var auto = jobs.AutomaticBackupCommand;
            // The automatic job is one of the jobs, so it gets the RsyncAPI and a place in the expert list.
            Assert.Same(auto, jobs.Jobs[auto.Settings.BackupID]);
            Assert.Equal(BackupType.Default, auto.Settings.Type);

            // The dictionary key matches the BackupID, and the reload below finds the job again by
            // that key.
            jobs.Jobs["job"] = new BackupCommand
            {
                Settings = new BackupCommandSettings
                {
                    Name = "Photos", Type = BackupType.Local, BackupID = "job", Drive = @"D:\Backups",
                    UseMusic = false, BackupFolders = { @"C:\Photos" },
                    ExcludedFolders = { [@"C:\Photos"] = new List<string> { @"C:\Photos\Raw" } },
                    BackupPeriod = Period.Weekly, BackupDays = new List<DayOfWeek> { DayOfWeek.Friday },
                    StartingOn = new DateTime(2030, 1, 2), MonthlyDay = 15,
                },
            };
            // Save takes no path; it writes to the one given to Load.
            jobs.Save();

            var loaded = BackupJobs.Load(path);
            // After the reload, the automatic job is still the very object stored in Jobs, not an
            // equal copy.
            Assert.Same(loaded.AutomaticBackupCommand, loaded.Jobs[auto.Settings.BackupID]);
            var settings = loaded.Jobs["job"].Settings;
            // Both arrays box the scalar settings, so one assertion compares all seven by Equals,
            // in order.
            Assert.Equal(new object[] { "Photos", BackupType.Local, @"D:\Backups", false, Period.Weekly, new DateTime(2030, 1, 2), 15 },
                new object[] { settings.Name, settings.Type, settings.Drive, settings.UseMusic, settings.BackupPeriod, settings.StartingOn, settings.MonthlyDay });
            Assert.Equal(new[] { @"C:\Photos" }, settings.BackupFolders);
            Assert.Equal(new[] { @"C:\Photos\Raw" }, settings.ExcludedFolders[@"C:\Photos"]);
            Assert.Equal(new List<DayOfWeek> { DayOfWeek.Friday }, settings.BackupDays);
        }

        [Fact]
        public void SettingsFileMadeOnFirstStartIsReadBack()
        {
            var path = Path.Combine(Dir, "AppSettings.json");
            // A missing file gives null rather than default settings.
            Assert.Null(AppSettings.Load(path));

            var settings = new AppSettings(path) { LastOpenView = EBViewKind.Expert };
            settings.BackupFolders.Add(@"C:\Projects");
            settings.Save();

            var loaded = AppSettings.Load(path);
            Assert.Equal(EBViewKind.Expert, loaded.LastOpenView);
            Assert.Equal(new[] { @"C:\Projects" }, loaded.BackupFolders);
        }

        [Fact]
        public void NextDateForEachPeriod()
        {
            var time = new TimeSpan(12, 30, 0);
            var settings = new BackupCommandSettings { BackupHour = 12, BackupMinute = 30 };

            settings.BackupPeriod = Period.Daily;
            // Daily expects tomorrow at 12:30 whatever the current time, so today is never chosen.
            Assert.Equal(DateTime.Today.AddDays(1) + time, BackupDateHelper.FindNextBackupDate(settings));

            // The nearest of the chosen days, whatever order they were picked in.
            settings.BackupPeriod = Period.Weekly;
            // If today is Monday, the list holds Thursday then Wednesday, and Wednesday at 12:30
            // is expected.
            settings.BackupDays = new List<DayOfWeek> { DateTime.Today.AddDays(3).DayOfWeek, DateTime.Today.AddDays(2).DayOfWeek };
            Assert.Equal(DateTime.Today.AddDays(2) + time, BackupDateHelper.FindNextBackupDate(settings));

            // A day later this month is not skipped.
            settings.BackupPeriod = Period.Monthly;
            settings.MonthlyDay = DateTime.Today.AddDays(3).Day;
            Assert.Equal(DateTime.Today.AddDays(3) + time, BackupDateHelper.FindNextBackupDate(settings));

            settings.BackupPeriod = Period.Manual;
            // Manual gives today at midnight, with no hour or minute added.
            Assert.Equal(DateTime.Today, BackupDateHelper.FindNextBackupDate(settings));

            settings.BackupPeriod = Period.Daily;
            // A start date five days ahead moves the first daily run to that day instead of
            // tomorrow.
            settings.StartingOn = DateTime.Today.AddDays(5);
            Assert.Equal(DateTime.Today.AddDays(5) + time, BackupDateHelper.FindNextBackupDate(settings));
        }

        [Fact]
        public void RunSavesTheNextDateOfAScheduledJobWhoseDateHasPassedOnly()
        {
            var path = Path.Combine(Dir, "Jobs.json");
            var jobs = BackupJobs.Load(path);
            var daily = new BackupCommandSettings { BackupID = "daily", BackupPeriod = Period.Daily, BackupHour = 8 };
            var ahead = new BackupCommandSettings { BackupID = "ahead", BackupPeriod = Period.Daily, BackupHour = 8 };
            // An hour ago counts as passed; three days ahead has not.
            jobs.NextBackups["daily"] = DateTime.Now.AddHours(-1);
            jobs.NextBackups["ahead"] = DateTime.Today.AddDays(3);

            // True means a new date was stored: the passed daily date becomes tomorrow at 08:00,
            // the future date is left alone, and a settings object with only an ID gets no entry.
            Assert.True(BackupCommand.SaveNextBackup(jobs, daily));
            Assert.False(BackupCommand.SaveNextBackup(jobs, ahead));
            Assert.False(BackupCommand.SaveNextBackup(jobs, new BackupCommandSettings { BackupID = "manual" }));

            // The fresh load shows SaveNextBackup wrote the file itself, with no Save call in
            // between.
            var loaded = BackupJobs.Load(path);
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(8), loaded.NextBackups["daily"]);
            Assert.Equal(DateTime.Today.AddDays(3), loaded.NextBackups["ahead"]);
            Assert.False(loaded.NextBackups.ContainsKey("manual"));
        }
    }
}
