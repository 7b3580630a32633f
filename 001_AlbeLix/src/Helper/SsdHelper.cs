/*
 * Determines whether a path lies on a solid state drive by chaining WMI queries. The drive letter
 * selects an MSFT_Partition in the storage namespace, whose disk number selects a Win32_DiskDrive
 * in cimv2. That disk's serial number then selects MSFT_Disk and MSFT_PhysicalDisk, whose numeric
 * codes are turned into names through the lookup tables. Everything is gathered into one string
 * dictionary, and lookup errors are stored in it under "Exception" instead of being thrown.
 * IsOnSolidStateDrive reads "MediaType" from that dictionary, and SystemHasSolidStateDrive runs it
 * for each drive root.
 */
using System;
using System.Linq;
using System.IO;
using System.Management;
using System.Collections.Generic;

namespace AlbeLix.Helper
{
	public static class SsdHelper
	{
		/// <summary>
		/// Maps MediaType codes from MSFT_PhysicalDisk to names; only code 4 produces the "SSD"
		/// text that IsOnSolidStateDrive looks for.
		/// </summary>
		static Dictionary<int, string> _deviceTypes = new Dictionary<int, string>
		{
			{ 0, "Unspecified" },
			{ 3, "HDD" },
			{ 4, "SSD" },
			{ 5, "SCM" },
		};

		/// <summary>
		/// Maps BusType codes to names for the "BusType" entry; a code not listed here passes
		/// through as its number text.
		/// </summary>
		static Dictionary<int, string> _busTypes = new Dictionary<int, string>
		{
			{ 0, "Unknown" },
			{ 1, "SCSI" },
			{ 2, "ATAPI" },
			{ 3, "ATA" },
			{ 4, "IEEE 1394" },
			{ 5, "SSA" },
			{ 6, "Fiber" },
			{ 7, "USB" },
			{ 8, "RAID" },
			{ 9, "iSCSI" },
			{ 10, "SAS" },
			{ 11, "SATA" },
			{ 12, "SD" },
			{ 13, "MMC" },
			{ 14, "Virtual" },
			{ 15, "File Backed Virtual" },
			{ 16, "Storage Spaces" },
			{ 17, "NVMe" },
		};

		static Dictionary<int, string> _memTypes = new Dictionary<int, string>
		{
			{ 0, "Unspecified" },
			{ 1, "DDR" },
			{ 2, "DDR2" },
			{ 3, "DDR3" },
			{ 4, "DDR4" },
			{ 5, "LPDDR" },
			{ 6, "LPDDR2" },
		};

		/// <summary>
		/// With basicDiskInformation only the drive letter and partition fields are gathered. Any
		/// exception, from an illegal path to a missing partition, stops collection and is stored
		/// under "Exception", so callers get the keys added so far instead of a throw.
		/// </summary>
		private static Dictionary<string, string> GetPhysicalDisk(string path, bool basicDiskInformation)
		{
			var diskData = new Dictionary<string, string>();
			try
			{
				char driveLetter = GetDriveLetter(path);
				diskData.Add("DriveLetter", driveLetter.ToString());
				ManagementScope scope = new ManagementScope(@"\root\Microsoft\Windows\Storage");
				scope.Connect();

				// Must run before HandleDiskQuery, which reads "DiskNumber" from the dictionary.
				HandlePartitionQuery(scope, driveLetter, ref diskData);
				if (basicDiskInformation)
				{
					return diskData;
				}
				HandleDiskQuery(scope, driveLetter, ref diskData);
			}
			catch (Exception ex)
			{
				diskData.Add("Exception", ex.Message);
			}
			return diskData;
		}

		/// <summary>
		/// If no partition has this letter, nothing is added, and a following full query then fails
		/// on the missing "DiskNumber" key.
		/// </summary>
		private static void HandlePartitionQuery(ManagementScope scope, char driveLetter, ref Dictionary<string, string> dict)
		{
			string msftSearchString = string.Format("SELECT * FROM MSFT_PARTITION WHERE DriveLetter='{0}'", driveLetter);
			var partition = GetManagementBaseObject(scope, msftSearchString);
			if (partition != null)
			{
				dict.Add("OperationalStatus", GetStringValue(partition, "OperationalStatus"));
				dict.Add("PartitionNumber", GetStringValue(partition, "PartitionNumber"));
				dict.Add("DiskNumber", GetStringValue(partition, "DiskNumber"));
				dict.Add("DiskId", GetStringValue(partition, "DiskId"));
				dict.Add("Size", GetStringValue(partition, "Size"));
			}
		}

		/// <summary>
		/// For disk number 1 the WQL literal matches the device id \\.\PHYSICALDRIVE1; its serial
		/// number then keys both storage-class lookups.
		/// </summary>
		private static void HandleDiskQuery(ManagementScope scope, char driveLetter, ref Dictionary<string, string> dict)
		{
			// The partition's disk number is the physical drive number in the device id; win32
			// classes live in the cimv2 namespace, not in the storage one.
			var diskDriveSearchString = string.Format("SELECT * FROM win32_diskdrive WHERE deviceid = '\\\\\\\\.\\\\PHYSICALDRIVE{0}'", dict["DiskNumber"]);
			var diskDrive = GetManagementBaseObject(new ManagementScope(@"\root\cimv2"), diskDriveSearchString);
			if (diskDrive == null)
			{
				return;
			}
			string uniqueId = GetStringValue(diskDrive, "SerialNumber");
			dict.Add("SerialNumber", uniqueId);
			// An empty serial cannot identify the disk in the storage classes, so the remaining
			// lookups are skipped.
			if (uniqueId.Length == 0)
			{
				return;
			}
			// Escapes backslashes and single quotes for the WQL string literal, e.g. serial AB'C
			// becomes AB\'C.
			string escapedId = uniqueId.Replace("\\", "\\\\").Replace("'", "\\'");

			string diskSearchString = "SELECT * FROM MSFT_Disk WHERE SerialNumber = '" + escapedId + "'";
			var disk = GetManagementBaseObject(scope, diskSearchString);
			if (disk != null)
			{
				dict.Add("FriendlyName", GetStringValue(disk, "FriendlyName"));
				dict.Add("Manufacturer", GetStringValue(disk, "Manufacturer"));
				dict.Add("Model", GetStringValue(disk, "Model"));
				dict.Add("FirmwareVersion", GetStringValue(disk, "FirmwareVersion"));
			}

			//query MSFT_PhysicalDisk-Class to retrieve SSD or HDD information
			string searchString = "SELECT * FROM MSFT_PhysicalDisk WHERE SerialNumber = '" + escapedId + "'";
			var diskInfo = GetManagementBaseObject(scope, searchString);
			if (diskInfo != null)
			{
				// E.g. a raw MediaType of "4" is stored as "SSD", and "3" as "HDD".
				dict.Add("MediaType", GetStringOrDefault(_deviceTypes, GetStringValue(diskInfo, "MediaType")));
				dict.Add("BusType", GetStringOrDefault(_busTypes, GetStringValue(diskInfo, "BusType")));
				dict.Add("HealthStatus", GetStringValue(diskInfo, "HealthStatus"));
			}
		}

		/// <summary>
		/// With _busTypes, "11" gives "SATA", while "99", a non-number or "" is returned unchanged.
		/// </summary>
		private static string GetStringOrDefault(Dictionary<int, string> codeNames, string value)
		{
			int intValue;
			string stringValue;

			// try to parse value number and see if it exists in dictionary
			if (int.TryParse(value, out intValue) && codeNames.Keys.Contains(intValue))
				// if it does return text version
				stringValue = codeNames[intValue];
			else
				// otherwise returned passed value
				stringValue = value;

			return stringValue;
		}


		/// <summary>
		/// A null property becomes an empty string; other values are converted to text and trimmed
		/// of padding.
		/// </summary>
		private static string GetStringValue(ManagementBaseObject managementObject, string attribute)
		{
			return managementObject[attribute] != null ? managementObject[attribute].ToString().Trim() : string.Empty;
		}

		/// <summary>
		/// Resolves the path to absolute form and accepts only a root shaped like X:\ with an ASCII
		/// letter, upper-cased: "d:\data\a.txt" gives 'D'. A UNC root throws ArgumentException.
		/// </summary>
		private static char GetDriveLetter(string path)
		{
			var fileInfo = new FileInfo(path);
			var rootOfPath = Path.GetPathRoot(fileInfo.FullName);
			if (rootOfPath.Length == 3 && rootOfPath[1] == ':' && rootOfPath[2] == '\\')
			{
				// rootOfPath is form "D:\"
				if (rootOfPath[0] >= 'A' && rootOfPath[0] <= 'Z')
				{
					return rootOfPath[0];
				}
				else if (rootOfPath[0] >= 'a' && rootOfPath[0] <= 'z')
				{
					return char.ToUpper(rootOfPath[0]);
				}
			}
			throw new ArgumentException("Illegal path: " + path + ". Path must be a fully qualified path starting with a drive letter, e. g. D:\\myfile.txt");
		}

		/// <summary>
		/// Returns the first object the query finds, or null when none matches.
		/// </summary>
		private static ManagementBaseObject GetManagementBaseObject(ManagementScope scope, string filter)
		{
			ObjectQuery query = new ObjectQuery(filter);
			using ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
			using var results = searcher.Get();
			var attributes = results.Cast<ManagementBaseObject>().FirstOrDefault();
			return attributes;
		}

		/// <summary>
		/// Stops at the first drive root found on an SSD; drives whose lookup fails count as not
		/// SSD.
		/// </summary>
		public static bool SystemHasSolidStateDrive()
		{
			string[] allDrives = Directory.GetLogicalDrives();
			bool DriveIsSSD = false;
			foreach (string drive in allDrives)
			{
				if (IsOnSolidStateDrive(drive))
				{
					DriveIsSSD = true;
					break;
				}
			}
			return DriveIsSSD;
		}

		public static bool IsOnSolidStateDrive(string path)
		{
			bool result = false;
			// This check throws before any WMI access, so unlike lookup errors this exception
			// reaches the caller.
			if ((WindowsVersionHelper.Version == WindowsVersion.Win7) || (WindowsVersionHelper.Version == WindowsVersion.WinXP))
			{
				throw new PlatformNotSupportedException("Unsupported OS version. Feature introduced in Windows 8.");
			}
			var diskInfo = GetPhysicalDisk(path, false);
			// A failed lookup leaves "MediaType" absent, so the result is false rather than an
			// exception.
			if (diskInfo.TryGetValue("MediaType", out string mediaType))
			{
				if (mediaType == "SSD")
				{
					result = true;
				}
			}
			return result;
		}
	}
}
