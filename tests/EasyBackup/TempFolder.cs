using System;
using System.IO;
using AbLanguage;
using EasyBackup.Helpers;

namespace EasyBackup.Tests.EasyBackup
{
    /// <summary>
    /// A temporary folder per test, and the program's shipped English texts for the folder names.
    /// </summary>
    public abstract class TempFolder : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "easybackup-" + Guid.NewGuid());

        protected TempFolder()
        {
            Directory.CreateDirectory(Dir);
            DateFolderHelper.Language = new FileLanguage(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language", "en-US.txt"));
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
