/*
 * Works out which Windows release the machine runs and packs it into a ClientOS record. The static
 * constructor queries WMI's Win32_OperatingSystem through GetWindowsVersionInfo. It maps the
 * OSType code and dotted Version to a WindowsVersion value, derives a feature-update name for
 * Windows 10 and 11, and joins the raw WMI fields into VersionString, all when the type is first
 * used. GetClientOsInfo reads those three properties and adds culture, .NET versions and bitness.
 * It then runs a second WMI query for platform, edition, build and service pack, with
 * GetProductTypeFromCode turning the OperatingSystemSKU number into edition text.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using AlbeLix.Models;

namespace AlbeLix.Helper
{
    public static class WindowsVersionHelper
    {
        /// <summary>
        /// Set by the static constructor on first use of the type; the public setters let other
        /// code overwrite them, and GetClientOsInfo reports whatever values are current.
        /// </summary>
        public static string VersionString { get => _VersionString; set => _VersionString = value; }
        public static WindowsVersion Version { get => _Version; set => _Version = value; }
        public static string UpdateVersion { get => _UpdateVersion; set => _UpdateVersion = value; }

        /// <summary>
        /// Never hides the backing fields from debugger variable windows, so only the properties
        /// appear there.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static string _VersionString;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static WindowsVersion _Version; 
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static string _UpdateVersion;

        static WindowsVersionHelper()
        {
            // Starts empty so the appends below can build on it and the final check can tell that
            // nothing was found.
            _VersionString = "";
            try
            {
                // One WMI round trip feeds all three properties; any exception from the query or
                // from parsing the version falls to the catch below.
                WindowsVersionInfo info = GetWindowsVersionInfo();

                Version = ConvertVersionStringToWindowsVersion(info.OsTypeCode, info.VersionNumber);;
                // otherInfo is the same WMI Version string, so the version-number append below
                // repeats it.
                VersionString = info.otherInfo;
                // Runs after Version is set because an update name is looked up only when Version
                // is Win10 or Win11.
                UpdateVersion = ConvertUpdateToString(Version, info.VersionNumber);

                // Pieces are appended in a fixed order, each only when non-empty: OSType code,
                // caption, service-pack text, then version and build after " , ". For example
                // Version 6.1.7601, OSType 18, no caption, CSDVersion "Service Pack 1" and build
                // 7601 give "6.1.7601 18 Service Pack 1 , 6.1.7601 , 7601".
                if (!string.IsNullOrEmpty(info.OsType))
                    VersionString += " " + info.OsType;
                if (!string.IsNullOrEmpty(info.ProductName))
                    VersionString += " " + info.ProductName;
                if (!string.IsNullOrEmpty(info.CsdVersion))
                    VersionString += " " + info.CsdVersion;
                if (!string.IsNullOrEmpty(info.VersionNumber))
                    VersionString += " , " + info.VersionNumber;
                if (!string.IsNullOrEmpty(info.BuildNumber))
                    VersionString += " , " + info.BuildNumber;
                // Reached only when every WMI field read above was null or empty.
                if (VersionString == "")
                    VersionString = "Unknown";
            }
            catch (Exception)
            {
                // UpdateVersion is not assigned on this path and keeps its default null.
                Version = WindowsVersion.UnknownVersion;
                VersionString = "Unknown";
            }
        }

        /// <summary>
        /// Returns the number of characters written on success and 0 when the call fails, which
        /// is64bit reads as a 32-bit system.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetSystemWow64Directory")]
        private static extern uint GetSystemWow64Directory(
        StringBuilder lpBuffer,
        uint uSize);

        public static bool is64bit()
        {
            // The capacity passed as uSize matches the StringBuilder's, 260 characters; only
            // whether the result is nonzero matters, the directory text itself is never read.
            StringBuilder sb = new StringBuilder(260);
            uint result = GetSystemWow64Directory(sb, 260);
            if (result != 0) // function succeeded. running in WOW64, or 64-bit mode. i.e this is a 64 bit OS
                return true;

            return false;
        }

        /// <summary>
        /// Relies on the static constructor having filled Version, UpdateVersion and VersionString;
        /// Version.ToString() gives the enum member name, such as "Win7".
        /// </summary>
        public static ClientOS GetClientOsInfo()
        {
            ClientOS clientInfo = new ClientOS();
            clientInfo.Family = "Windows";
            clientInfo.Version = Version.ToString();
            clientInfo.Update = UpdateVersion;
            clientInfo.Language = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
            clientInfo.Details = VersionString;
            clientInfo.NetVersions = FrameworkHelper.GetInstalledNetVersions();
            clientInfo.Architecture = is64bit() ? 64 : 32;
            clientInfo.Revision = System.Environment.OSVersion.Version.Revision;

            // The WMI fields are read again here rather than taken from the static properties. If
            // the query throws, the empty catch leaves Platform, Edition, BuildNumber and
            // ServicePack unset while the fields filled above are still returned.
            try
            {
                WindowsVersionInfo winInfo = GetWindowsVersionInfo();

                clientInfo.Platform = winInfo.VersionNumber;
                clientInfo.Edition = winInfo.ProductType;
                // A BuildNumber such as "7601" parses to 7601; a null or non-numeric value gives
                // 0.
                clientInfo.BuildNumber = Int32.TryParse(winInfo.BuildNumber, out var buildNumber) ? buildNumber : 0;

                //try to extract service pack from latest info (e.g. "Service Pack 2")
                if (!String.IsNullOrEmpty(winInfo.CsdVersion) && Int32.TryParse(winInfo.CsdVersion.Substring(winInfo.CsdVersion.Length - 1, 1), out var spNum))
                    clientInfo.ServicePack = spNum;
            }
            catch (Exception)
            {
            }

            return clientInfo;
        }

        /// <summary>
        /// Holds one Win32_OperatingSystem row as text, plus the numeric OSType and the edition
        /// text derived from the SKU code.
        /// </summary>
        private struct WindowsVersionInfo
        {
            public string ProductName;
            public string CsdVersion;
            public ushort OsTypeCode;
            public string VersionNumber;
            public string BuildNumber;
            /// <summary>
            /// The same OSType value as OsTypeCode, kept as text only for appending to
            /// VersionString.
            /// </summary>
            public string OsType;
            public string ProductType;
            public string otherInfo;
        }

        private static WindowsVersionInfo GetWindowsVersionInfo()
        {
            var info = new WindowsVersionInfo();
            // Stays 0 when the query returns no rows; 0 has no case in GetProductTypeFromCode, so
            // the edition becomes "UNKNOWN".
            uint productTypeCode = 0;

            using ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            using var results = searcher.Get();

            // Normally one row comes back; if several did, each overwrites the fields and the last
            // row wins. With no rows every string field stays null.
            foreach (ManagementObject ros in results)
            {
                // Only Caption and CSDVersion are null-checked; Version, OSType and BuildNumber
                // are dereferenced directly and throw if the property is null.
                info.ProductName = ros["Caption"]?.ToString();
                info.VersionNumber = ros["Version"].ToString();
                // The service pack text, e.g. "Service Pack 2"; null when none is installed.
                info.CsdVersion = ros["CSDVersion"] != null ? ros["CSDVersion"].ToString() : null;
                // The WMI OSType value (17 for Windows 9x, 18 for Windows NT), on which the switch
                // in ConvertVersionStringToWindowsVersion branches.
                info.OsTypeCode = ushort.Parse(ros["OSType"].ToString());
                info.otherInfo = ros["Version"].ToString();
                info.BuildNumber = ros["BuildNumber"].ToString();
                // The boxed value is unboxed straight to uint, so it must arrive as a UInt32 or
                // the cast throws.
                productTypeCode = (uint)ros["OperatingSystemSKU"];
                info.OsType = ros["OSType"].ToString();
            }
            
            info.ProductType = GetProductTypeFromCode(productTypeCode);

            return info;
        }

        /// <summary>
        /// Splits a dotted version such as "6.1.7601" into major 6, minor 1 and build "7601", then
        /// branches first on the OSType code and then on those numbers. With code 18 that example
        /// reaches the major-6, minor-1 case and yields Win7. Any combination without a case
        /// returns UnknownVersion, and fewer than three parts or a non-numeric major or minor
        /// throws.
        /// </summary>
        private static WindowsVersion ConvertVersionStringToWindowsVersion(ushort osTypeCode, string versionNumber)
        {
            var version = versionNumber.Split('.');
            var major = int.Parse(version[0]);
            var minor = int.Parse(version[1]);
            var build = version[2];

            WindowsVersion windowsVersion = WindowsVersion.UnknownVersion;

            switch (osTypeCode)
            {
                // Under code 17 only the minor number decides; the major number is not checked.
                case 17:
                    switch (minor)
                    {
                        case 10:
                            windowsVersion = WindowsVersion.Win98;
                            break;
                        case 90:
                            windowsVersion = WindowsVersion.WinME;
                            break;
                    }
                    break;

                case 18:
                    switch (major)
                    {
                        case 4:			// Windows NT  4.0
                            windowsVersion = WindowsVersion.WinNT;
                            break;

                        case 5:
                            switch (minor)
                            {
                                case 0:
                                    windowsVersion = WindowsVersion.Win2000;
                                    break;
                                case 1:
                                    windowsVersion = WindowsVersion.WinXP;
                                    break;
                                case 2:
                                    windowsVersion = WindowsVersion.WinServer2003; // Windows XP Professional x64
                                    break;
                            }
                            break;

                        case 6:		// =6 Longhorn or Windows Server "Longhorn"
                            switch (minor)
                            {
                                case 0:
                                    windowsVersion = WindowsVersion.WinVista;
                                    break;
                                case 1:
                                    windowsVersion = WindowsVersion.Win7;
                                    break;
                                case 2:
                                    windowsVersion = WindowsVersion.Win8;
                                    break;
                                case 3:
                                    windowsVersion = WindowsVersion.Win81;
                                    break;
                            }
                            break;

                        // For 10.0 the build decides. The Windows10Version enum is checked first,
                        // then Windows11Version, then three fixed builds, so a build listed in
                        // either enum is never reported as a server. A build matching none leaves
                        // UnknownVersion.
                        case 10:
                            switch (minor)
                            {
                                case 0:
                                    if (System.Enum.IsDefined(typeof(Windows10Version), int.Parse(build)))
                                        windowsVersion = WindowsVersion.Win10;
                                    else if (System.Enum.IsDefined(typeof(Windows11Version), int.Parse(build)))
                                        windowsVersion = WindowsVersion.Win11;
                                    else if (int.Parse(build) == 14393)
                                        windowsVersion = WindowsVersion.WinServer2016;
                                    else if (int.Parse(build) == 17763)
                                        windowsVersion = WindowsVersion.WinServer2019;
                                    else if (int.Parse(build) == 20348)
                                        windowsVersion = WindowsVersion.WinServer2022;

                                    break;
                            }
                            break;
                    }
                    break;
                    
                default:
                    windowsVersion = WindowsVersion.UnknownVersion;
                    break;
            }
            return windowsVersion;
        }

        /// <summary>
        /// Returns the name of the Windows10Version or Windows11Version member whose value equals
        /// the build part, and empty text for every other version. Because Version is Win10 or
        /// Win11 only when the build is a defined member of that enum, the lookup finds a name on
        /// the normal path.
        /// </summary>
        private static string ConvertUpdateToString(WindowsVersion version, string versionNumber)
        {
            var versionParts = versionNumber.Split('.');
            // Reading part 2 happens outside the try, so a version string with fewer than three
            // parts throws to the caller, where the static constructor's catch handles it; parse
            // failures inside the try return empty text.
            var build = versionParts[2];
            try
            {
                switch (version)
                {
                    case WindowsVersion.Win10:
                        return Enum.GetName(typeof(Windows10Version), int.Parse(build));
                    case WindowsVersion.Win11:
                        return Enum.GetName(typeof(Windows11Version), int.Parse(build));
                    default:
                        return "";
                }
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Maps the WMI OperatingSystemSKU code; several codes share the same text, and any code
        /// not listed yields "UNKNOWN".
        /// </summary>
        private static string GetProductTypeFromCode(uint code) {
            // The case labels skip some codes, for example 0x39, 0x3A and 0x41, which fall to the
            // default like any other unlisted value.
            switch (code) {
				case 0x00000001:
					return "ULTIMATE";
				case 0x00000002:
					return "PRODUCT 2";
				case 0x00000003:
					return "PRODUCT 3";
				case 0x00000004:
					return "SERVER PRODUCT_ENTERPRISE_SERVER";
				case 0x00000005:
					return "PRODUCT 5";
				case 0x00000006:
					return "BUSINESS";
				case 0x00000007:
					return "PRODUCT 7";
				case 0x00000008:
					return "DATACENTER";
				case 0x00000009:
					return "WEB PRODUCT_WEB_SERVER";
				case 0x0000000A:
					return "ENTERPRISE";
				case 0x0000000B:
					return "SERVER PRODUCT_ENTERPRISE_SERVER_V";
				case 0x0000000C:
					return "Server Enterprise";
				case 0x0000000D:
					return "SERVER PRODUCT_ENTERPRISE_SERVER_IA64";
				case 0x0000000E:
					return "SERVER PRODUCT_ENTERPRISE_SERVER_CORE";
				case 0x0000000F:
					return "ENTERPRISE";
				case 0x00000010:
					return "BUSINESS";
				case 0x00000011:
					return "Server Datacenter, Core installation";
				case 0x00000012:
					return "Cluster Server";
				case 0x00000013:
					return "PRODUCT 19";
				case 0x00000014:
					return "PRODUCT 20";
				case 0x00000015:
					return "PRODUCT 21";
				case 0x00000016:
					return "PRODUCT 22";
				case 0x00000017:
					return "PRODUCT 23";
				case 0x00000018:
					return "PRODUCT 24";
				case 0x00000019:
					return "PRODUCT 25";
				case 0x0000001A:
					return "HOME PRODUCT_HOME_PREMIUM N";
				case 0x0000001B:
					return "HOME_BASIC";
				case 0x0000001C:
					return "HOME_BASIC_E";
				case 0x0000001D:
					return "HOME_BASIC_N";
				case 0x0000001E:
					return "ULTIMATE";
				case 0x0000001F:
					return "ULTIMATE";
				case 0x00000020:
					return "PRODUCT 32";
				case 0x00000021:
					return "PRODUCT 33";
				case 0x00000022:
					return "HOME PRODUCT_HOME_SERVER";
				case 0x00000023:
					return "PRODUCT 35";
				case 0x00000024:
					return "PRODUCT 36";
				case 0x00000025:
					return "PRODUCT 37";
				case 0x00000026:
					return "PRODUCT 38";
				case 0x00000027:
					return "PRODUCT 39";
				case 0x00000028:
					return "PRODUCT 40";
				case 0x00000029:
					return "PRODUCT 41";
				case 0x0000002A:
					return "PRODUCT 42";
				case 0x0000002B:
					return "PRODUCT 43";
				case 0x0000002C:
					return "PRODUCT 44";
				case 0x0000002D:
					return "PRODUCT 45";
				case 0x0000002E:
					return "PRODUCT 46";
				case 0x0000002F:
					return "PRODUCT 47";
				case 0x00000030:
					return "PROFESSIONAL";
				case 0x00000031:
					return "PROFESSIONAL";
				case 0x00000032:
					return "PRODUCT 50";
				case 0x00000033:
					return "PRODUCT 51";
				case 0x00000034:
					return "PRODUCT 52";
				case 0x00000035:
					return "PRODUCT 53";
				case 0x00000036:
					return "PRODUCT 54";
				case 0x00000037:
					return "PRODUCT 54";
				case 0x00000038:
					return "PRODUCT 56";
				case 0x0000003B:
					return "PRODUCT 59";
				case 0x0000003C:
					return "PRODUCT 60";
				case 0x0000003D:
					return "PRODUCT 61";
				case 0x0000003E:
					return "PRODUCT 62";
				case 0x0000003F:
					return "PRODUCT 63";
				case 0x00000040:
					return "PRODUCT 64";
				case 0x00000042:
					return "PRODUCT 66";
				case 0x00000043:
					return "HOME PRODUCT_HOME_PREMIUM";
				case 0x00000044:
					return "HOME PRODUCT_HOME_PREMIUM E";
				case 0x00000045:
					return "PROFESSIONAL E";
				case 0x00000046:
					return "Enterprise E";
				case 0x00000047:
					return "PRODUCT 71";
				case 0x00000048:
					return "PRODUCT 72";
				case 0x0000004C:
					return "PRODUCT 76";
				case 0x0000004D:
					return "PRODUCT 77";
				case 0x0000004F:
					return "PRODUCT 79";
				case 0x00000050:
					return "PRODUCT 80";
				case 0x00000054:
					return "PRODUCT 84";
				case 0x0000005F:
					return "PRODUCT 95";
				case 0x00000060:
					return "PRODUCT 96";
				case 0x00000062:
					return "wmc";
				case 0x00000063:
					return "PRODUCT 99";
				case 0x00000064:
					return "PRODUCT 100";
				case 0x00000065:
					return "PRODUCT 101";
				case 0x00000067:
					return "MEDIUMBUSINESS PRODUCT_MEDIUMBUSINESS_SERVER_MANAGEMENT";
				default:
					return "UNKNOWN";
			}
        }
    }
}
