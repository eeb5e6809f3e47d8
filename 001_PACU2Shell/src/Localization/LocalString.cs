/*
 * Exposes a single localization service for shell keys. Creating it registers the service with
 * LocalizationShell, and every LocalString markup extension is built on that same instance.
 */
using PACU2.Shared.Localization;

namespace PACU2.Shell.Localization
{
    public class LocalizationService : LocalizationServiceTemplate<ShellLocalizationKey>
    {
        private static LocalizationService instance;

        private LocalizationService() { }
        /// <summary>
        /// Runs once, before the first use of the type, so the shared service is registered before
        /// GetInstance can return it.
        /// </summary>
        static LocalizationService()
        {
            instance = new LocalizationService();
            LocalizationShell.RegisterService(instance);
        }
        public static LocalizationService GetInstance()
        {
            return instance;
        }
    }

    public class LocalizationShell : LocalizationClassTemplate<ShellLocalizationKey>
    {

        /// <summary>
        /// The new modifier hides the base method, and the call stores the service in the
        /// template's static field used for lookups.
        /// </summary>
        public static new void RegisterService(ILocalizationService service)
        {
            LocalizationClassTemplate<ShellLocalizationKey>.serviceInstance = service;
        }
    }

    public class LocalString : LocalizationExtensionTemplate<ShellLocalizationKey>
    {
        public LocalString() : base(LocalizationService.GetInstance())
        {
        }

        /// <summary>
        /// Fixes the key at construction so markup can supply it as a positional argument.
        /// </summary>
        public LocalString(ShellLocalizationKey kind) : base(LocalizationService.GetInstance())
        {
            Kind = kind;
        }

    }
}
