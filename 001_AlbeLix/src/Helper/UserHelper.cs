/*
 * Reads user names two ways: the WMI computer-system record, or the identity of the running
 * process, optionally keeping only the part after the last backslash.
 */
using System;
using System.Management;
using System.Security.Principal;

namespace AlbeLix.Helper {
	public static class UserHelper
	{
		public static string GetLoggedInUserName(bool withoutDomain = false)
		{
			string username = null;
			using var mc = new ManagementClass("Win32_ComputerSystem");
			using var moc = mc.GetInstances();
			// Only the first instance is read; a null UserName is kept and returned as null.
			foreach (ManagementObject mo in moc)
			{
				username = (string)mo["UserName"];
				mo.Dispose();
				break;
			}
			if (withoutDomain && username != null)
			{
				var usernames = username.Split('\\');
				username = usernames[usernames.Length - 1];
			}
			return username;
		}

		public static string GetUserName(bool withoutDomain = false)
		{
			using var windowsIdentity = WindowsIdentity.GetCurrent();
			// Falls back to Environment.UserName when the token name is empty.
			string username = !string.IsNullOrEmpty(windowsIdentity.Name) ? windowsIdentity.Name : Environment.UserName;
			if (withoutDomain)
			{
				var usernames = username.Split('\\');
				return usernames[usernames.Length - 1];
			}
			return username;
		}

	}
}
