using System.ComponentModel;

namespace AlbeLix.Helper
{
    public static class DebugHelper
    {
        /// <summary>
        /// True while the code runs inside a designer.
        /// </summary>
        public static bool IsDesignTime()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }
    }
}
