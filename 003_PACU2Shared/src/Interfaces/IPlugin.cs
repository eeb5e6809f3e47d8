using PACU2.Shared.Common;

namespace PACU2.Shared.Interfaces
{
    public interface IPlugin
    {
        /// <summary>
        /// The units of this plugin's kind that are attached now.
        /// </summary>
        DeviceInfo[] GetAvailableDevices();
    }
}
