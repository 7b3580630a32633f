/*
 * An immutable record of one folder to back up: its path, which DefaultFolder it stands for, and
 * the paths to leave out.
 */
namespace EasyBackup.Model
{
    using System.Collections.Generic;
    using System.Linq;

    using EasyBackup.Model.Enums;

    public sealed class BackupFolder
    {
        public string Path { get; }

        public DefaultFolder DefaultFolder { get; }

        /// <summary>
        /// Any DefaultFolder value other than None counts as default.
        /// </summary>
        public bool IsDefault { get => this.DefaultFolder != DefaultFolder.None; }

        public IEnumerable<string> ExcludedFolders { get; }

        public BackupFolder(DefaultFolder defaultFolder, string path, IEnumerable<string>? excludedFolders = null)
        {
            this.DefaultFolder = defaultFolder;
            this.Path = path;
            // A null exclusion list is stored as an empty sequence, so readers can enumerate
            // ExcludedFolders without a null check.
            this.ExcludedFolders = excludedFolders ?? Enumerable.Empty<string>();
        }
    }
}
