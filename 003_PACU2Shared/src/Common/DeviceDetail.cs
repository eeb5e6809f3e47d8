/*
 * Wraps a listed DeviceInfo for binding: it copies the serial number and port, formats a
 * description and builds the plugin in the constructor. Only IsConnected raises change
 * notification.
 */
using Prism.Mvvm;
using Thorlabs.PluginInterfaces;

namespace PACU2.Shared.Common
{
    /// <summary>
    /// A listed unit with its own plugin, made once from the info's CreatePlugin.
    /// </summary>
    public class DeviceDetail : BindableBase
    {
        public DeviceDetail(DeviceInfo info)
        {
            SerialNumber = info.SerialNumber;
            // For example, Product PACU2 with Manufactory Thorlabs gives "PACU2 (Thorlabs)".
            Description = $"{info.Product} ({info.Manufactory})";
            Port = info.Port;
            Plugin = info.CreatePlugin();
        }

        public string SerialNumber { get; }
        public string Description { get; }
        public string Port { get; }
        public DevicePlugin Plugin { get; }
        public string FriendlyName { get; set; }

        private bool isConnected;
        public bool IsConnected { get => isConnected; set => SetProperty(ref isConnected, value); }
    }
}
