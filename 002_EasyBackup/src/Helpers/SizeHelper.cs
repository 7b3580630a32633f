/*
 * Formats a byte count with 1024-based units and up to two decimals.
 */
using System;

namespace EasyBackup.Helpers
{
    public static class SizeHelper
    {
        public static string ByteConverter(long backupSize)
        {
            var sizes = new[] { "bytes", "KB", "MB", "GB", "TB" };

            uint i = 0;
            double len = Convert.ToDouble(backupSize);

            for (int j = 0; j < sizes.Length; j++)
            {
                // Divides by 1024 until the value drops below 1, then undoes that last division;
                // 1536 gives 1.5 at i = 1, so "1.5 KB", and 500 stays "500 bytes".
                len = (len / 1024);

                if (len < 1)
                {
                    len = len * 1024;
                    break;
                }

                i++;
            }

            // Zero skips rounding and prints as "0 bytes".
            if (len != 0)
                len = Math.Round(len, 2);

            return $"{len} {sizes[i]}";
        }
    }
}
