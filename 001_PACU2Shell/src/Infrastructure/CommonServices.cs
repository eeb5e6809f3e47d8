/*
 * Tracks the devices that registered plugins expose and connects or disconnects them by serial
 * number. RegisterPlugin collects plugins, and RefreshDevicesDetailList merges their current
 * devices into a persistent detail list. That list is what the connect, disconnect and reconnect
 * methods search. When multi-connection is allowed, a serial-number-to-friendly-name map is loaded
 * from application settings, and it is written back as DataContract XML whenever a name changes.
 */
using PACU2.Shared;
using PACU2.Shared.Common;
using PACU2.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace PACU2.Shell.Infrastructure
{
    public class CommonServices : ICommonServices
    {
        /// <summary>
        /// Plugins in registration order, each of which reports its devices and supplies the
        /// controller that drives them.
        /// </summary>
        private List<IPlugin> entries;
        /// <summary>
        /// Detail objects persist across refreshes, so per-device state such as IsConnected
        /// survives as long as the device keeps being reported.
        /// </summary>
        private List<DeviceDetail> deviceDetails;
        /// <summary>
        /// Stays null when multi-connection is off, so GetFriendlyName then always yields null.
        /// </summary>
        private Dictionary<string, string> serialNumberFriendlyNameDictionary;

        /// <summary>
        /// Serializes connect, disconnect and reconnect calls so only one controller operation runs
        /// at a time.
        /// </summary>
        private Object connectLock = new();

        public CommonServices()
        {
            entries = new();
            deviceDetails = new();

            if (ThorlabsProduct.IsAllowMultiConnection)
            {
                // On first run the setting is empty, so an empty map is written first to give
                // DeserializeFriendlyNames valid XML to read.
                if (string.IsNullOrEmpty(Properties.Settings.Default.FriendlyName))
                {
                    serialNumberFriendlyNameDictionary = new Dictionary<string, string>();
                    SerializeFriendlyNames();
                }
                DeserializeFriendlyNames();
            }
        }

        public void RegisterPlugin(IPlugin plugin)
        {
            entries.Add(plugin);
        }

        #region Friendly Name serialization/deserialization
        private void SerializeFriendlyNames()
        {
            DataContractSerializer dcs = new DataContractSerializer(typeof(Dictionary<string, string>));

            MemoryStream ms = new MemoryStream();
            dcs.WriteObject(ms, serialNumberFriendlyNameDictionary);
            // The writer leaves the position at the end, so it must rewind before reading back the
            // XML text.
            ms.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(ms);

            Properties.Settings.Default.FriendlyName = reader.ReadToEnd();
            reader.Close();
            ms.Close();
            // Persists the settings straight away, so every name change is saved immediately.
            Properties.Settings.Default.Save();
        }

        private void DeserializeFriendlyNames()
        {
            var reader = XmlDictionaryReader.CreateTextReader(Encoding.UTF8.GetBytes(Properties.Settings.Default.FriendlyName), new XmlDictionaryReaderQuotas());
            DataContractSerializer dcs = new DataContractSerializer(typeof(Dictionary<string, string>));
            // The true argument makes the serializer check that the root element name matches the
            // Dictionary contract before reading.
            serialNumberFriendlyNameDictionary = (Dictionary<string, string>)dcs.ReadObject(reader, true);
        }

        private string GetFriendlyName(string serialNumber)
        {
            if (serialNumberFriendlyNameDictionary == null)
                return null;
            if (serialNumberFriendlyNameDictionary.ContainsKey(serialNumber))
                return serialNumberFriendlyNameDictionary[serialNumber];
            return null;
        }

        /// <summary>
        /// Does nothing unless multi-connection is allowed. Otherwise it adds or replaces the entry
        /// and saves the whole map again.
        /// </summary>
        public void UpdateFriendlyName(string serialNumber, string friendlyName)
        {
            if (ThorlabsProduct.IsAllowMultiConnection)
            {
                serialNumberFriendlyNameDictionary[serialNumber] = friendlyName;
                SerializeFriendlyNames();
            }
        }
        #endregion

        #region DeviceInfo List
        private List<DeviceInfo> GetAllDeviceInfoList()
        {
            List<DeviceInfo> deviceInfoList = new();
            foreach (var entry in entries)
            {
                deviceInfoList.AddRange(entry.GetAvailableDevices());
            }
            return deviceInfoList;
        }


        /// <summary>
        /// Returns a copy, so callers cannot add or remove entries in the internal list.
        /// </summary>
        public DeviceDetail[] DevicesDetails => deviceDetails.ToArray();


        /// <summary>
        /// Matches by serial number. For example, if the list holds A and B and the plugins now
        /// report B and C, then C is added with its saved friendly name, A is removed, and B keeps
        /// its existing object.
        /// </summary>
        public void RefreshDevicesDetailList()
        {
            var devices = GetAllDeviceInfoList();
            List<DeviceDetail> newDetails = devices.Where(d => deviceDetails.All(di => di.SerialNumber != d.SerialNumber)).Select(d => new DeviceDetail(d)
            { FriendlyName = GetFriendlyName(d.SerialNumber) }).ToList();
            var removeList = deviceDetails.Where(di => devices.All(d => di.SerialNumber != d.SerialNumber)).ToList();

            foreach (var item in removeList)
                deviceDetails.Remove(item);

            foreach (var detail in newDetails)
                deviceDetails.Add(detail);
        }

        public void ConnectDevice(string serialNumber)
        {
            lock (connectLock)
            {
                DeviceDetail device = deviceDetails.FirstOrDefault(di => di.SerialNumber == serialNumber);

                // Throws for any serial not present since the last refresh, including one that a
                // previous disconnect removed.
                if (device is null) throw new ArgumentException(serialNumber + " is not a available device serial number");

                device.Plugin.GetControler().Connect(device.SerialNumber);
                device.IsConnected = true;
            }
        }

        public void DisconnectDevice(string serialNumber)
        {
            lock (connectLock)
            {
                DeviceDetail device = deviceDetails.FirstOrDefault(di => di.SerialNumber == serialNumber);

                if (device is null) throw new ArgumentException(serialNumber + " is not a available device serial number");

                device.Plugin.GetControler().Disconnect();
                device.IsConnected = false;

                // The disconnected device leaves the list, so it can be found again only after
                // RefreshDevicesDetailList reports it once more.
                deviceDetails.Remove(device);
            }
        }

        /// <summary>
        /// Returns -2 for an unknown serial; otherwise it passes back whatever the controller's
        /// Reconnect returns.
        /// </summary>
        public int ReconnectDevice(string serialNumber)
        {
            lock (connectLock)
            {
                DeviceDetail device = deviceDetails.FirstOrDefault(di => di.SerialNumber == serialNumber);

                if (device is null)
                    return -2;

                return (device.Plugin.GetControler() as IReconnectionController).Reconnect();
            }
        }
        #endregion
    }
}
