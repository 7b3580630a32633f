/*
 * Keeps an app's user settings, such as language, version, the auto-update flag, main window size,
 * position and state, and an expiry flag, and writes them to or reads them from a JSON file
 * through SerializationHelper. Save writes the object to SettingsPath, and both Load methods read
 * a file and then store its path on the result, so a later Save overwrites the same file. An
 * instance made with the parameterless constructor has no path until one is set. One static lock
 * covers every save and load, in this class and in derived types.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using AlbeLix.Helper;
using AlbeLix.Interfaces;

namespace AlbeLix.Models
{
    /// <summary>
    /// BaseSettings Class which any App should derive from.
    /// </summary>
    public class BaseSettings : ISettings
    {
        private string _language;

        public string Language
        {
            get => _language;
            set => _language = value;
        }

        private double _version;

        public double Version
        {
            get => _version;
            set => _version = value;
        }

        /// <summary>
        /// A new instance starts with automatic updates turned on unless this is set to false.
        /// </summary>
        private bool _isAutomaticUpdateEnabled = true;

        public bool IsAutomaticUpdateEnabled
        {
            get => _isAutomaticUpdateEnabled;
            set => _isAutomaticUpdateEnabled = value;
        }

        /// <summary>
        /// The window size and position values are nullable, so an unset value stays null instead
        /// of 0.
        /// </summary>
        private double? _mainWindowWidth;

        public double? MainWindowWidth
        {
            get => _mainWindowWidth;
            set => _mainWindowWidth = value;
        }

        private double? _mainWindowHeight;

        public double? MainWindowHeight
        {
            get => _mainWindowHeight;
            set => _mainWindowHeight = value;
        }

        private double? _mainWindowLeft;

        public double? MainWindowLeft
        {
            get => _mainWindowLeft;
            set => _mainWindowLeft = value;
        }

        private double? _mainWindowTop;

        public double? MainWindowTop
        {
            get => _mainWindowTop;
            set => _mainWindowTop = value;
        }

        private bool _isMainWindowMaximized;

        public bool IsMainWindowMaximized
        {
            get => _isMainWindowMaximized;
            set => _isMainWindowMaximized = value;
        }
        private bool _isExpired;

        public bool IsExpired
        {
            get => _isExpired;
            set => _isExpired = value;
        }
        /// <summary>
        /// Only the path constructor or Load sets this, and Save uses it as the target file.
        /// </summary>
        protected string SettingsPath;


        /// <summary>
        /// Empty Constructor for Serialization.
        /// </summary>
        public BaseSettings()
        {

        }

        /// <summary>
        /// Constructor for Deserialization.
        /// </summary>
        /// <param name="path"></param>
        public BaseSettings(string path)
        {
            SettingsPath = path;
        }

        /// <summary>
        /// This lock is static, so saving or loading one file waits on the same operations for any
        /// other file.
        /// </summary>
        protected static readonly object Lock = new object();
        
        /// <summary>
        /// Saves the and overwrites current Setting File
        /// </summary>
        public virtual void Save()
        {
            lock (Lock)
            {
                SerializationHelper.JsonSerializeToFile(this, SettingsPath);
            }
        }

        /// <summary>
        /// Loads a Setting File
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static BaseSettings Load( string filePath)
        {
            lock (Lock)
            {
                if (File.Exists(filePath))
                {
                    BaseSettings settingsFile = SerializationHelper.JsonDeserializeFromFile<BaseSettings>(filePath);
                    // The path is stored only on a non-null result, and a null result is returned
                    // as it is.
                    if (settingsFile != null)
                    {
                        settingsFile.SettingsPath = filePath;
                    }
                    return settingsFile;
                }
                // A missing file gives null, not an exception or a default object.
                return null;
            }
        }

        /// <summary>
        /// Loads a Settifile and deserializes it to given Type
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static T Load<T>(string filePath) where T : BaseSettings
        {
            lock (Lock)
            {
                if (File.Exists(filePath))
                {
                    // Reading into T keeps the properties that a derived class adds, while the
                    // non-generic Load reads only BaseSettings properties.
                    T settings = SerializationHelper.JsonDeserializeFromFile<T>(filePath);
                    if (settings != null)
                    {
                        settings.SettingsPath = filePath;
                    }
                    return settings;
                }
                return null;
            }
        }
    }
}
