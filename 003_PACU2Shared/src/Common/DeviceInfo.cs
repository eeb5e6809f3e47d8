using System;
using Thorlabs.PluginInterfaces;

namespace PACU2.Shared.Common
{
    /// <summary>
    /// One attached unit as a plugin lists it.
    /// </summary>
    public class DeviceInfo
    {
        public string SerialNumber { get; set; }
        public string Product { get; set; }
        public string Manufactory { get; set; }
        public string Port { get; set; }
        public Func<DevicePlugin> CreatePlugin { get; set; }
    }
}
