using System;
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
                Assert.False(File.Exists(logPath) && File.ReadAllText(logPath).Contains("Rsync command"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
