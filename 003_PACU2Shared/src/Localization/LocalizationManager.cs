using System.Collections.Generic;

namespace PACU2.Shared.Localization
{
    /// <summary>
    /// Holds the current language and tells every listener when it changes.
    /// </summary>
    public class LocalizationManager
    {
        private static readonly LocalizationManager instance = new LocalizationManager();
        private readonly List<ILocalizationService> listeners = new List<ILocalizationService>();

        private LocalizationManager()
        {
        }

        public static LocalizationManager GetInstance()
        {
            return instance;
        }

        public string CurrentLanguage { get; private set; } = "en-US";

        /// <summary>
        /// A new listener is set to the current language at once; adding it again does nothing.
        /// </summary>
        public void AddListener(ILocalizationService listener)
        {
            lock (listeners)
            {
                if (listeners.Contains(listener))
                {
                    return;
                }
                listeners.Add(listener);
            }
            listener.SetLanguage(CurrentLanguage);
        }

        public void SetLanguage(string language)
        {
            CurrentLanguage = language;
            ILocalizationService[] current;
            lock (listeners)
            {
                current = listeners.ToArray();
            }
            foreach (var listener in current)
            {
                listener.SetLanguage(language);
            }
        }
    }
}
