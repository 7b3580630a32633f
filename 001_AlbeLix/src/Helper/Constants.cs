namespace AlbeLix.Helper
{
    public static class Constants
    {
        /// <summary>
        /// The settings file in the application's local app data folder; callers derive
        /// other file names from it by replacing "Settings.json".
        /// </summary>
        public const string APPSETTING_JSON = "AppSettings.json";
        public const string LANGUAGE_FOLDER_NAME = "Language";
        public const string FOLDER_NAME_LANGUAGE_DLL = "Dll";
        public const string TRANSLATOR_NAME = "Translator.exe";
    }
}
