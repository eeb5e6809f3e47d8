/*
 * Creates exactly one localization service for the plugin: the static constructor builds it and
 * registers it with PluginLocalizationShell before the first GetInstance returns, so the shell and
 * all callers share the same object.
 */
using PACU2.Shared.Localization;

namespace PACU2.Plugin.Localization
{
    public class PluginLocalizationService : LocalizationServiceTemplate<PluginLocalizationKey>
    {
        static PluginLocalizationService()
        {
            instance = new PluginLocalizationService();
            PluginLocalizationShell.RegisterService(instance);
        }

        public static PluginLocalizationService GetInstance()
        {
            return instance;
        }

        #region singleton
        // singleton
        private PluginLocalizationService() : base()
        {
        }

        private static PluginLocalizationService instance;
        #endregion
    }
}
