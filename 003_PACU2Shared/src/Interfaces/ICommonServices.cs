using PACU2.Shared.Common;

namespace PACU2.Shared.Interfaces
{
    /// <summary>
    /// The list of units from every registered plugin, and their connections.
    /// </summary>
    public interface ICommonServices
    {
        DeviceDetail[] DevicesDetails { get; }
        void RegisterPlugin(IPlugin plugin);
        void UpdateFriendlyName(string serialNumber, string friendlyName);
        void RefreshDevicesDetailList();
        void ConnectDevice(string serialNumber);
        void DisconnectDevice(string serialNumber);
        int ReconnectDevice(string serialNumber);
    }
}
