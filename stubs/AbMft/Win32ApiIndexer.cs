// Stand-in for the maker's AbMft library: lists all files below a folder.
using System.Collections.Generic;
using System.IO;
using AbMft.FileSystemScanner;

namespace AbMft.AlternativeScanner
{
    public class Win32ApiIndexer
    {
        /// <summary>
        /// Every file below path, recursively; folders that cannot be read are skipped.
        /// </summary>
        public IEnumerable<FileEntry> FindAllFilesInInternal(string path)
        {
            var result = new List<FileEntry>();
            var pending = new Stack<string>();
            pending.Push(path);
            while (pending.Count > 0)
            {
                var folder = pending.Pop();
                try
                {
                    foreach (var file in new DirectoryInfo(folder).GetFiles())
                    {
                        result.Add(new FileEntry { FullPath = Path.Combine(folder, file.Name), RealSize = file.Length });
                    }
                    foreach (var directory in Directory.GetDirectories(folder))
                    {
                        pending.Push(directory);
                    }
                }
                catch (IOException)
                {
                }
                catch (System.UnauthorizedAccessException)
                {
                }
            }
            return result;
        }
    }
}

namespace AbMft.FileSystemScanner
{
    public class FileEntry
    {
        public string FullPath { get; set; }

        public long RealSize { get; set; }
    }
}
