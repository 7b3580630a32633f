// Stand-in for the ZetaLongPaths library (not served by the registry here): directory and file info over System.IO.
using System;
using System.IO;
using System.Linq;

namespace ZetaLongPaths
{
    public class ZlpDirectoryInfo
    {
        public ZlpDirectoryInfo(string path)
        {
            FullName = path;
        }

        public string FullName { get; }

        public string Name => ZlpPathHelper.GetFileNameFromFilePath(FullName.TrimEnd('\\', '/'));

        public bool Exists => Directory.Exists(FullName);

        /// <summary>
        /// Null above the root.
        /// </summary>
        public ZlpDirectoryInfo Parent
        {
            get
            {
                var trimmed = FullName.TrimEnd('\\', '/');
                var index = trimmed.LastIndexOfAny(new[] { '\\', '/' });
                if (index < 0)
                {
                    return null;
                }
                var parent = trimmed.Substring(0, index);
                if (parent.Length == 0)
                {
                    // A rooted path like "/home" still has "/" above it; a drive root has nothing.
                    return FullName.StartsWith("/") && trimmed.Length > 1 ? new ZlpDirectoryInfo("/") : null;
                }
                return new ZlpDirectoryInfo(parent.EndsWith(":") ? parent + "\\" : parent);
            }
        }

        public ZlpDirectoryInfo[] GetDirectories() => ZlpIOHelper.GetDirectories(FullName);

        public ZlpFileInfo[] GetFiles() => ZlpIOHelper.GetFiles(FullName);
    }

    public class ZlpFileInfo
    {
        public ZlpFileInfo(string path)
        {
            FullName = path;
        }

        public string FullName { get; }

        public DateTime CreationTime => File.GetCreationTime(FullName);

        public void Delete() => File.Delete(FullName);
    }
}
