/*
 * Describes the application settings as read-write properties, with Save as the only method. The
 * window bounds are nullable, so an absent bound can be told apart from zero.
 */
namespace AlbeLix.Interfaces
{
    public interface ISettings
    {
        string Language { get; set; }

        double Version { get; set; }

        bool IsAutomaticUpdateEnabled { get; set; }

        double? MainWindowWidth { get; set; }

        double? MainWindowHeight { get; set; }

        double? MainWindowLeft { get; set; }

        double? MainWindowTop { get; set; }

        bool IsMainWindowMaximized { get; set; }

        bool IsExpired { get; set; }

        void Save();
    }
}
