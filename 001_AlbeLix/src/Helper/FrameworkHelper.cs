/*
 * Lists the .NET Framework versions installed on the machine by reading the subkeys of the NDP key
 * under HKLM. Each subkey whose name starts with "v" is cut to a major.minor number. From version
 * 4 on, the Version values of its own subkeys, such as Client, are added as well, kept to their
 * first three characters. Every failure at any level is swallowed, so a missing key or odd entry
 * only shortens the list, which may be empty. Entries keep registry order and are never added
 * twice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

namespace AlbeLix.Helper
{
    public static class FrameworkHelper
    {
        public static List<string> GetInstalledNetVersions()
        {
            var list = new List<string>();
            
            try
            {
                // If the key is absent, OpenSubKey returns null and GetSubKeyNames throws; the
                // outer catch then leaves an empty list.
                using var ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
                var versionNames = ndpKey.GetSubKeyNames();

                foreach (var versionName in versionNames)
                {
                    try
                    {
                        var finalName = versionName;

                        // Only names such as "v2.0.50727" or "v4" pass; any other subkey name is
                        // skipped.
                        if (!finalName.StartsWith("v"))
                        {
                            continue;
                        }

                        if (versionName.StartsWith("v"))
                        {
                            finalName = versionName.Remove(0, 1);
                        }

                        // With more than one dot, everything from the last dot on is dropped:
                        // "2.0.50727" becomes "2.0", while "3.5" and "4" stay as they are.
                        if (!(finalName.IndexOf('.') == finalName.LastIndexOf('.')))
                        {
                            finalName = finalName.Remove(finalName.LastIndexOf('.'));
                        }
                        
                        var convertedToDouble = Convert.ToDouble(finalName, CultureInfo.InvariantCulture);
                        // From 4 on, versions are read from the subkeys (such as Client) with
                        // their Version value.
                        if (convertedToDouble >= 4)
                        {
                            // Client profile works a tiny bit different;
                            using var unitKey = ndpKey.OpenSubKey(versionName);
                            var unitKeyNames = unitKey.GetSubKeyNames();

                            foreach (var unitKeyName in unitKeyNames)
                            {
                                try
                                {
                                    using var subKey = unitKey.OpenSubKey(unitKeyName);
                                    // A missing Version value gives the int default, whose cast
                                    // throws and skips that subkey.
                                    var value = (string)subKey.GetValue("Version", 0);
                                    // Keeps the first three characters, e.g. "4.8.04084" becomes
                                    // "4.8"; a value of three characters or fewer throws, and that
                                    // subkey is skipped.
                                    var normalizedValue = value.Remove(3);

                                    // The suffix lists the Client subkey apart from the full
                                    // install of the same version.
                                    if (!string.IsNullOrWhiteSpace(normalizedValue) &&
                                        unitKeyName == "Client") normalizedValue += " Client Profile";

                                    if (!string.IsNullOrWhiteSpace(normalizedValue) && !list.Contains(normalizedValue))
                                    {
                                        list.Add(normalizedValue);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        // The key's own number is added after its subkeys' versions, in invariant
                        // form: "v3.5" gives "3.5" and "v2.0.50727" gives "2", because the double
                        // drops the trailing ".0".
                        if (!list.Contains(convertedToDouble.ToString(CultureInfo.InvariantCulture))) list.Add(convertedToDouble.ToString(CultureInfo.InvariantCulture));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return list;
        }
    }
}
