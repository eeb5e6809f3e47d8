/*
 * Lists the plugin's localization keys and lets a service be stored in the shell;
 * PluginLocalizationService registers itself here from its static constructor.
 */
using PACU2.Shared.Localization;

namespace PACU2.Plugin.Localization
{
    /// <summary>
    /// Members take their values from their position, starting at 0, so inserting one in the middle
    /// renumbers every key after it.
    /// </summary>
    public enum PluginLocalizationKey
    {
        SaveProfileSucceeded,
        SaveProfileFailed,
        LoadProfileSucceeded,
        LoadProfileFailed,
        DeviceStatusStr,
        StatusText1,
        InletHumidity,
        OutletHumidity,
        Filter1,
        Filter2,
        PumpPower,
        Hours,
        StatusError,
        StatusWarning,
        StatusReady,
        StatusDisconnect,
        OutletHumidityHigh,
        InletHumidityFailure,
        OutletHumidityFailure,
        PumpFailure,
        Confirm,
        ResetCounterTime,
        ResetCounter1Time,
        ResetCounter2Time,
        ResetCounterConfirm,
        FrontPanelMode,
        NormalMode,
        DarkMode,
        AlertMessageTitle,
        AlertMessageContent1,
        AlertMessageContent2
    }

    public class PluginLocalizationShell : LocalizationClassTemplate<PluginLocalizationKey>
    {
        /// <summary>
        /// Each call replaces the stored service, so the last one registered is kept.
        /// </summary>
        public static void RegisterService(ILocalizationService service)
        {
            serviceInstance = service;
        }
    }
}
