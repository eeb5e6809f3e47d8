using System;

namespace PACU2.Shared.Localization
{
    /// <summary>
    /// Keeps the service that answers for the keys of TKey.
    /// </summary>
    public abstract class LocalizationClassTemplate<TKey> where TKey : struct, Enum
    {
        protected static ILocalizationService serviceInstance;

        public static void RegisterService(ILocalizationService service)
        {
            serviceInstance = service;
        }
    }
}
