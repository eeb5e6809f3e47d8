using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace PACU2.Shared.Localization
{
    /// <summary>
    /// Strings for the keys of TKey in the current language. Each language is one plain data file
    /// of "Key=Text" lines, embedded in TKey's assembly as "Localization.{language}.txt".
    /// The indexer lets bound text follow a language change.
    /// </summary>
    public abstract class LocalizationServiceTemplate<TKey> : ILocalizationService, INotifyPropertyChanged where TKey : struct, Enum
    {
        private Dictionary<string, string> strings = Load("en-US");

        public event PropertyChangedEventHandler PropertyChanged;

        public string this[string key] => GetLocalizationString(Enum.Parse<TKey>(key));

        /// <summary>
        /// A key with no text in the data file gives its own name.
        /// </summary>
        public string GetLocalizationString(TKey key)
        {
            return strings.TryGetValue(key.ToString(), out var text) ? text : key.ToString();
        }

        public void SetLanguage(string language)
        {
            strings = Load(language);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }

        private static Dictionary<string, string> Load(string language)
        {
            var result = new Dictionary<string, string>();
            using var stream = typeof(TKey).Assembly.GetManifestResourceStream($"Localization.{language}.txt");
            if (stream == null)
            {
                return result;
            }
            using var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    result[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
            return result;
        }
    }
}
