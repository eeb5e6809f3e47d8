/*
 * Localization markup extension tied to the plugin's single PluginLocalizationService; the second
 * constructor also presets Kind to the key to look up.
 */
using PACU2.Shared.Localization;

namespace PACU2.Plugin.Localization
{
    public class LocalString : LocalizationExtensionTemplate<PluginLocalizationKey>
    {
        public LocalString() : base(PluginLocalizationService.GetInstance())
        {

        }

        public LocalString(PluginLocalizationKey kind) : base(PluginLocalizationService.GetInstance())
        {
            Kind = kind;
        }
    }
}
