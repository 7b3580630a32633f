// Stand-in for the ZetaLongPaths library (not served by the registry here): Windows path string helpers.
using System.IO;
using System.Linq;

namespace ZetaLongPaths
{
    public static class ZlpPathHelper
    {
        public static char DirectorySeparatorChar => Path.DirectorySeparatorChar;

        public static char AltDirectorySeparatorChar => Path.AltDirectorySeparatorChar;

        /// <summary>
        /// Unlike Path.Combine, a second part starting with a separator is appended, not taken as a new root.
        /// </summary>
        public static string Combine(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
            {
                return path2;
            }
            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }
            return path1.TrimEnd('\\', '/') + Path.DirectorySeparatorChar + path2.TrimStart('\\', '/');
        }

        public static string Combine(string path1, string path2, string path3, params string[] paths)
        {
            return new[] { path3 }.Concat(paths).Aggregate(Combine(path1, path2), Combine);
        }

        /// <summary>
        /// "C:" for drive paths (no trailing backslash), "\\server\share" for UNC paths.
        /// </summary>
        public static string GetPathRoot(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            if (path.Length >= 2 && path[1] == ':')
            {
                return path.Substring(0, 2);
            }
            if (path.StartsWith("\\\\"))
            {
                var parts = path.Substring(2).Split('\\');
                return parts.Length >= 2 ? "\\\\" + parts[0] + "\\" + parts[1] : path;
            }
            return string.Empty;
        }

        /// <summary>
        /// Parent folder; a file at the drive root gives the root with its backslash ("C:\").
        /// </summary>
        public static string GetDirectoryPathNameFromFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return filePath;
            }
            var index = filePath.TrimEnd('\\', '/').LastIndexOfAny(new[] { '\\', '/' });
            if (index < 0)
            {
                return string.Empty;
            }
            var directory = filePath.Substring(0, index);
            return directory.EndsWith(":") ? directory + "\\" : directory;
        }

        public static string GetFileNameFromFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return filePath;
            }
            return filePath.Substring(filePath.LastIndexOfAny(new[] { '\\', '/', ':' }) + 1);
        }
    }
}
