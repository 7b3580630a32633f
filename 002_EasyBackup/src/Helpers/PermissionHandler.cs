/*
 * Resets the access control of a file or directory tree so that the current user owns it and holds
 * a full-control rule, with inheritance from parents turned off. Directories are processed
 * recursively through their subdirectories. Errors are logged per item rather than thrown.
 */
using AbDefault;
using ZetaLongPaths;
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace EasyBackup.Helpers
{
    internal static class PermissionHandler
    {
        /// <summary>
        /// Captured once, when the type is first used, from the process token's user; the owner set
        /// below comes from Environment.UserDomainName and UserName instead.
        /// </summary>
        private static readonly IdentityReference _userIdentity = WindowsIdentity.GetCurrent().User;

        public static void AdjustRules(string path)
        {
            //Normal Windows file path is restricted to 260/248 characters
            if (path.Length > 250 && !path.StartsWith(@"\\?\"))
            {
                // The extended-length prefix lets the file APIs accept the longer path; an already
                // prefixed path is left as it is.
                path = @"\\?\" + path;
            }

            // A path that is neither an existing file nor an existing directory is left untouched,
            // with nothing logged.
            if (File.Exists(path))
            {
                try
                {
                    FileSecurity fileSecurity = File.GetAccessControl(path);
                    // Blocks inheritance and discards inherited rules instead of copying them as
                    // explicit ones.
                    fileSecurity.SetAccessRuleProtection(true, false);
                    fileSecurity.SetOwner(new NTAccount(Environment.UserDomainName, Environment.UserName));

                    // Removes the rules still listed, then adds one full-control allow rule for
                    // the current user.
                    foreach (FileSystemAccessRule accessRule in fileSecurity.GetAccessRules(true, true, typeof(NTAccount)))
                    {
                        fileSecurity.RemoveAccessRule(accessRule);
                    }

                    fileSecurity.AddAccessRule(new FileSystemAccessRule(_userIdentity, FileSystemRights.FullControl, AccessControlType.Allow));
                    File.SetAccessControl(path, fileSecurity);
                }
                catch (FileNotFoundException)
                {
                    AbstractApplication.Log?.Error($"Could not find file: {path}");
                }
                catch (Exception ex)
                {
                    AbstractApplication.Log?.Error($"Error happened on setting file permissions: {path}", ex);
                }
            }
            else if (Directory.Exists(path))
            {
                try
                {
                    DirectorySecurity directorySecurity = Directory.GetAccessControl(path);
                    directorySecurity.SetAccessRuleProtection(true, false);
                    directorySecurity.SetOwner(new NTAccount(Environment.UserDomainName, Environment.UserName));

                    foreach (FileSystemAccessRule accessRule in directorySecurity.GetAccessRules(true, true, typeof(NTAccount)))
                    {
                        directorySecurity.RemoveAccessRule(accessRule);
                    }

                    // Two rules, so that files (ObjectInherit) and subfolders (ContainerInherit)
                    // created inside both inherit full control.
                    directorySecurity.AddAccessRule(new FileSystemAccessRule(_userIdentity, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                    directorySecurity.AddAccessRule(new FileSystemAccessRule(_userIdentity, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
                    Directory.SetAccessControl(path, directorySecurity);

                    // Only subdirectories are recursed into, and files inside are not visited;
                    // because this runs inside the try, a failure on a directory also skips its
                    // whole subtree.
                    var folder = new ZlpDirectoryInfo(path).GetDirectories();
                    if (folder != null && folder.Any())
                    {
                        foreach (var child in folder)
                        {
                            AdjustRules(child.FullName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AbstractApplication.Log?.Error($"Error happened on setting folder permissions: {path}", ex);
                }
            }
        }
    }
}
