/*
 * Pure string helpers for paths: stripping trailing folder levels, splitting a command line into
 * an executable and its arguments, and picking a file name not yet taken. GetUniqueFilePath is the
 * only method that checks the disk.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace AlbeLix.Helper {
	public static class PathHelper
    {
        public static string NavigateFolderUp(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return folder;
            }

            // Only the platform separator is searched. "C:\a\b" gives "C:\a", and a string with no
            // separator comes back unchanged.
            int lastSlash = folder.LastIndexOf(Path.DirectorySeparatorChar);
            return lastSlash < 0 ? folder : folder.Substring(0, lastSlash);
        }

        public static string NavigateFolderUpByLevel(string path, int level)
        {
            string currentPath = path;
            // Each pass drops one trailing segment; once a root is passed, GetDirectoryName yields
            // null, and null stays null for the remaining passes.
            for (int i = 0; i < level; i++)
            {
                currentPath = Path.GetDirectoryName(currentPath);
            }
            return currentPath;
        }

        public static void GetPathAndArguments(string path, out string programPath, out string arguments) {
            programPath = "";
            arguments = "";
            if (!string.IsNullOrEmpty(path))
            {
                string fullpath = path.Trim('\"');
                fullpath = fullpath.Trim(' ');

                // Splits at the first ".exe", ignoring case. "\"C:\x\app.exe\" -v" loses its
                // leading quote, giving programPath "C:\x\app.exe" and, after trimming quotes and
                // spaces, arguments "-v".
                int argument = fullpath.IndexOf(".exe", StringComparison.InvariantCultureIgnoreCase);

                // If ".exe" is missing or ends the string, the whole trimmed text is the program
                // path and arguments stay empty.
                if (argument > -1 && argument + 4 != fullpath.Length)
                {
                    programPath = fullpath.Substring(0, argument + 4);
                    arguments = fullpath.Substring(argument + 4);
                    arguments = arguments.Trim('\"');
                    arguments = arguments.Trim(' ');

                    // For cmd.exe, the argument text is split again by the same ".exe" rule, so
                    // whatever precedes the inner ".exe" becomes programPath.
                    if (programPath.EndsWith("cmd.exe", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var subcmd = arguments.Trim('\"');
                        subcmd = subcmd.Trim(' ');
                        int subargument = subcmd.IndexOf(".exe", StringComparison.InvariantCultureIgnoreCase);

                        if (subargument > -1 && subargument + 4 != subcmd.Length)
                        {
                            programPath = subcmd.Substring(0, subargument + 4);
                            arguments = subcmd.Substring(subargument + 4);

                            arguments = arguments.Trim('\"');
                            arguments = arguments.Trim(' ');
                        }
                        else
                        {
                            // With no inner ".exe", the whole argument text becomes programPath,
                            // and arguments keep that same text.
                            programPath = subcmd;
                        }
                    }
                }
                else
                {
                    programPath = fullpath;
                }
            }
        }

		public static string GetUniqueFilePath(string dir, string name, string ext)
		{
			string filePath = Path.Combine(dir, name + ext);
			int index = 1;
			// For name "report" and ext ".txt", the candidates are tried in order: "report.txt",
			// "report (1).txt", "report (2).txt", and so on, until one does not exist.
			while (File.Exists(filePath))
			{
				filePath = Path.Combine(dir, $"{name} ({index++}){ext}");
			}
			return filePath;
		}

	}
}
