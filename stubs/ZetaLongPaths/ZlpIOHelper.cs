// Stand-in for the ZetaLongPaths library (not served by the registry here): file system helpers over System.IO.
using System.IO;
using System.Linq;
using Microsoft.Win32.SafeHandles;
using ZetaLongPaths.Native;

namespace ZetaLongPaths
{
    public static class ZlpIOHelper
    {
        public static bool DirectoryExists(string path) => Directory.Exists(path);

        public static bool FileExists(string path) => File.Exists(path);

        public static void CreateDirectory(string path) => Directory.CreateDirectory(path);

        public static void DeleteDirectory(string path, bool recursive)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, recursive);
            }
        }

        public static void DeleteDirectoryContents(string path, bool recursive)
        {
            foreach (var dir in Directory.GetDirectories(path))
            {
                Directory.Delete(dir, recursive);
            }
            foreach (var file in Directory.GetFiles(path))
            {
                File.Delete(file);
            }
        }

        public static ZlpDirectoryInfo[] GetDirectories(string path, string pattern = "*")
        {
            return Directory.Exists(path)
                ? Directory.GetDirectories(path, pattern).Select(d => new ZlpDirectoryInfo(d)).ToArray()
                : new ZlpDirectoryInfo[0];
        }

        public static ZlpFileInfo[] GetFiles(string path, string pattern = "*.*")
        {
            return Directory.Exists(path)
                ? Directory.GetFiles(path, pattern).Select(f => new ZlpFileInfo(f)).ToArray()
                : new ZlpFileInfo[0];
        }

        public static SafeFileHandle CreateFileHandle(string path, CreationDisposition creationDisposition, Native.FileAccess fileAccess, Native.FileShare fileShare)
        {
            // Unlike the library, which hands these flags to the Win32 CreateFile call, this stub
            // maps them onto a FileStream: CreateAlways becomes Create and any other disposition
            // Open, and GENERIC_ALL becomes ReadWrite while anything else is read-only.
            var mode = creationDisposition == CreationDisposition.CreateAlways ? FileMode.Create : FileMode.Open;
            var access = (fileAccess & Native.FileAccess.GENERIC_ALL) != 0 ? System.IO.FileAccess.ReadWrite : System.IO.FileAccess.Read;
            var stream = new FileStream(path, mode, access, (System.IO.FileShare)fileShare);
            // The caller's FileStream takes over the handle; this stream must not close it when collected.
            System.GC.SuppressFinalize(stream);
            return stream.SafeFileHandle;
        }
    }
}
