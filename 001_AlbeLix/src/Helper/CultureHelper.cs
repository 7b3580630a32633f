using System;
using System.Globalization;
using System.Linq;

namespace AlbeLix.Helper
{
    /// <summary>
    /// Checks a name against all cultures known to .NET.
    /// </summary>
    public class CultureHelper
    {
        /// <summary>
        /// Prüft ob eine bestimmte Kultur unterstützt wird an Hand des Namens.
        /// z.B. de-DE oder en-EN
        /// </summary>
        public static bool IsCultureExist(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName)) return false;
            // The comparison ignores case, so "DE-de" matches "de-DE". An unknown name such as
            // "en-EN" gives false.
            return CultureInfo.GetCultures(CultureTypes.AllCultures).Any(x => String.Equals(x.Name, cultureName, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
