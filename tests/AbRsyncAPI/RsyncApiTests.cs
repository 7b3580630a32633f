/*
 * Tests for RsyncAPI.CopyFiles covering source folders that do not exist. When every source is
 * missing, the tests expect no copying, no ProcessFinished event and no logged rsync command. When
 * one source exists and another is missing, ProcessFinished must fire exactly once. The second
 * test places a shell script where the rsync executable is looked up and makes it runnable with
 * chmod, so it needs a Unix-like system with sh and chmod.
 */
using System;
using System.Diagnostics;
using System.IO;
using AbLog;
using AbRsyncAPI;
using AlbeLix.Models;
using Xunit;

namespace EasyBackup.Tests.AbRsyncAPI
{
    public class RsyncApiTests
    {
        [Fact]
        public void CopyFiles_SkipsMissingFolders_WithoutRsyncOrProcessFinished()
        {
            // A fresh GUID-named root keeps runs apart, and the finally block deletes the whole
            // tree.
            var root = Path.Combine(Path.GetTempPath(), "RsyncApiTests_" + Guid.NewGuid().ToString("N"));
            var target = Path.Combine(root, "Target");
            Directory.CreateDirectory(target);
            var logPath = Path.Combine(root, "Logs", "test.log");
            var log = new FileLog(logPath);
            var appInformation = new AppInformation { CompanyName = "TestCompany", AppName = "RsyncApiTests" };
            var rsync = new RsyncAPI();
            var finished = false;
            rsync.ProcessFinished += (s, e) => finished = true;

            try
            {
                rsync.CopyFiles(log, appInformation, new[] { Path.Combine(root, "missing1"), Path.Combine(root, "missing2") }, target);

                Assert.False(finished);
                Assert.Empty(Directory.GetFileSystemEntries(target));
                // Passes whether the log file was never written or was written without any "Rsync
                // command" line.
                Assert.False(File.Exists(logPath) && File.ReadAllText(logPath).Contains("Rsync command"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void CopyFiles_FinishesAfterTheLastExistingFolder_WhenAnotherIsMissing()
        {
            // A stand-in for the bundled rsync that prints only rsync's closing summary line, late
            // enough for the run to set its priority first.
            var rsyncPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Rsync", "bin", "rsync.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(rsyncPath));
            File.WriteAllText(rsyncPath, "#!/bin/sh\nsleep 0.5\necho 'total size is 4  speedup is 1.00'\n");
            // WaitForExit makes sure the script is executable before CopyFiles tries to start it.
            Process.Start("chmod", "+x \"" + rsyncPath + "\"").WaitForExit();
            var root = Path.Combine(Path.GetTempPath(), "RsyncApiTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Source"));
            var rsync = new RsyncAPI();
            var finished = 0;
            rsync.ProcessFinished += (s, e) => finished++;

            try
            {
                // The log is null and AppInformation is default-built here, and Target is not
                // created beforehand.
                rsync.CopyFiles(null, new AppInformation(), new[] { Path.Combine(root, "Source"), Path.Combine(root, "missing") }, Path.Combine(root, "Target"));

                // A count of one shows the missing second folder neither raises a second finish
                // nor suppresses the one for "Source".
                Assert.Equal(1, finished);
            }
            finally
            {
                Directory.Delete(root, true);
                // Removes the fake rsync from the test output folder so it does not stay behind
                // after the run.
                Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), true);
            }
        }
    }
}
