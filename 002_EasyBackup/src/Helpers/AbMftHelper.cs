/*
 * Computes two totals over a set of root paths: how many files lie under them, and the sum of
 * those files' RealSize values. Both public methods create one Win32ApiIndexer per call. They pass
 * every path through GetAllFiles, so both totals come from the same enumeration.
 */
namespace EasyBackup.Helpers
{
    using System.Collections.Generic;
    using System.Linq;

    using AbMft.AlternativeScanner;
    using AbMft.FileSystemScanner;

    public static class AbMftHelper
    {
        public static int CountAllFilesInPaths(IEnumerable<string> paths)
        {
            var indexer = new Win32ApiIndexer();

            var count = 0;

            foreach (var path in paths)
            {
                // Count() walks the whole enumeration for this path. Nothing removes duplicates,
                // so overlapping or repeated paths add their shared files more than once.
                count += GetAllFiles(indexer, path).Count();
            }

            return count;
        }

        public static ulong GetSizeOfAllFilesInPaths(IEnumerable<string> paths)
        {
            var indexer = new Win32ApiIndexer();

            ulong size = 0;

            foreach (var path in paths)
            {
                var files = GetAllFiles(indexer, path);

                foreach (var file in files)
                {
                    // RealSize is cast to ulong before it is added, so the running total uses the
                    // unsigned 64-bit range.
                    size += (ulong)file.RealSize;
                }
            }

            return size;
        }

        private static IEnumerable<FileEntry> GetAllFiles(Win32ApiIndexer indexer, string path)
        {
            // The trailing backslash is added before the indexer is asked, so "C:\Data" and
            // "C:\Data\" give the same query.
            return indexer.FindAllFilesInInternal(PathHelper.EnsureTrailingBackslash(path));
        }
    }
}
