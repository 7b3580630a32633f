/*
 * Formats a signed byte count from a binding as a number with one decimal and a per-second unit.
 * The parameter chooses the whole string, only the number or only the unit. Conversion runs one
 * way; ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace AlbeLix.Converter
{
    /// <summary>
    /// converts a long value to a readable string 
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class ByteLongToReadableStringConverter : IValueConverter
    {
        /// <param name="size">The long value in Bytes format</param>
        /// <param name="parameter">Can be "Value", "Filetype", Leave Empty for both in one string</param>
        public object Convert(object size, Type targetType, object parameter, CultureInfo culture)
        {
            var bytes = (long) size;
            // Zero is handled first because Math.Log of zero is negative infinity, which
            // Convert.ToInt32 below cannot take. Zero reports the KB/s unit, while other values
            // pick the unit from their size.
            if (bytes == 0) // edge case
            {
                if (parameter != null && parameter.ToString() == "Value")
                {
                    return "0";
                }
                else if (parameter != null && parameter.ToString() == "Filetype")
                {
                    return "KB/s";
                }
                return "0 KB/s";
            }

            long positive = Math.Abs(bytes);
            // The unit index is the count of whole 1024 powers in the magnitude. For 1536, the log
            // base 1024 is about 1.06 and its floor is 1, so 1536 / 1024 gives 1.5 with suffix
            // KB/s.
            var toRound = Math.Floor(Math.Log(positive, 1024));
            int i = System.Convert.ToInt32(toRound);
            var unitSize = Math.Pow(1024, i);
            var scaled = Math.Round(positive / unitSize, 1);

            if (parameter != null && parameter.ToString() == "Value")
            {
                // The sign is put back only after scaling, so -1536 gives -1.5 with the same unit
                // as 1536. ToString() without arguments uses the current thread culture.
                return (Math.Sign(bytes) * scaled).ToString();
            }
            else if (parameter != null && parameter.ToString() == "Filetype")
            {
                return SizeSuffixes[i];
            }

            return (Math.Sign(bytes) * scaled).ToString() + " " + SizeSuffixes[i];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Indexed by the power of 1024; long.MaxValue is about 8 EB and gives index 6, the last
        /// entry.
        /// </summary>
        private string[] SizeSuffixes =
                   { "B/s", "KB/s", "MB/s", "GB/s", "TB/s", "PB/s", "EB/s" };
    }
}
