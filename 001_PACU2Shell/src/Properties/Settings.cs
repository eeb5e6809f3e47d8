using System.Configuration;

namespace PACU2.Shell.Properties
{
    /// <summary>
    /// The user's settings, kept between runs.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The friendly names of the units, as serialized by CommonServices.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FriendlyName
        {
            get => (string)this[nameof(FriendlyName)];
            set => this[nameof(FriendlyName)] = value;
        }
    }
}
