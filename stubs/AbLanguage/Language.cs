// Stand-in for the maker's AbLanguage library: translations read from a plain key=value file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using AbLanguage.Interface;
using AbLanguage.Model;

namespace AbLanguage
{
    public delegate void LanguageChangedEventHandler(LanguageMeta newLanguage);

    /// <summary>
    /// Reads UTF-8 "key=value" lines; '#' lines and blank lines are skipped. Only en-US is offered.
    /// </summary>
    public class FileLanguage : ILanguage
    {
        private readonly Dictionary<string, string> _translations = new Dictionary<string, string>();

        public FileLanguage(string filePath)
        {
            foreach (var line in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                var trimmed = line.TrimStart();
                var index = trimmed.IndexOf('=');
                if (trimmed.Length == 0 || trimmed.StartsWith("#") || index < 0)
                {
                    continue;
                }
                _translations[trimmed.Substring(0, index).Trim()] = trimmed.Substring(index + 1);
            }
        }

        public event LanguageChangedEventHandler LanguageChanged;

        public LanguageMeta SelectedLanguage { get; } = new LanguageMeta(new CultureInfo("en-US"));

        public bool IsGermanSelected => SelectedLanguage.CultureInfo.TwoLetterISOLanguageName == "de";

        public string GetTranslation(string key)
        {
            return key != null && _translations.TryGetValue(key, out var value) ? value : key;
        }
    }
}

namespace AbLanguage.Interface
{
    public interface ILanguage
    {
        event LanguageChangedEventHandler LanguageChanged;

        LanguageMeta SelectedLanguage { get; }

        bool IsGermanSelected { get; }

        string GetTranslation(string key);
    }
}

namespace AbLanguage.Model
{
    public class LanguageMeta
    {
        public LanguageMeta(CultureInfo cultureInfo)
        {
            CultureInfo = cultureInfo;
        }

        public CultureInfo CultureInfo { get; }
    }
}
