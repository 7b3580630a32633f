// Stand-in for the maker's AbDefault library: the app-wide services, set by the app at start-up.
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AlbeLix.Models;

namespace AbDefault
{
    /// <summary>
    /// Not a WPF type, so code and tests can use Log and Language without WPF.
    /// </summary>
    public static class AbstractApplication
    {
        public static IAbLog Log { get; set; }

        public static ILanguage Language { get; set; }

        public static AppInformation AppInformation { get; set; }

        public static AbNotification.NotificationManager NotificationManager { get; set; }
    }
}

namespace AbDefault.Abstract
{
    internal static class NamespaceAnchor
    {
    }
}

namespace AbDefault.Model
{
    internal static class NamespaceAnchor
    {
    }
}
