/*
 * Entry point the host uses to find and create PACU2 devices. The constructor records stand-alone
 * mode in a static flag that other classes read. When hosted, it also runs a Prism bootstrapper.
 * Discovery asks a fresh data service for a device list string, splits it on commas and
 * ampersands, and reads the fields in groups of seven. Only devices whose product field matches
 * the hardware filter name are kept.
 */
using PACU2.Plugin.Model;
using PACU2.Shared;
using PACU2.Shared.Common;
using PACU2.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Thorlabs.PluginInterfaces;

namespace PACU2.Plugin.Plugin
{
    public class PACU2PluginEntry : PluginEntry, IPlugin
    {
        /// <summary>
        /// Static, so the most recently constructed entry decides the mode for the whole process.
        /// </summary>
        public static bool IsStandAlone = false;

        public PACU2PluginEntry(bool standAlone)
        {
            IsStandAlone = standAlone;
            PluginExtension.Init(IsStandAlone);
            if (!IsStandAlone)
            {
                XplatFormBootstrapper bootstrapper = new XplatFormBootstrapper(this);
                bootstrapper.Run();
            }
        }

        /// <summary>
        /// The parameterless form defaults to hosted mode, which runs the bootstrapper.
        /// </summary>
        public PACU2PluginEntry() : this(false)
        {

        }

        public override DevicePlugin CreatePlugin()
        {
            return new PACU2Plugin();
        }


        /// <summary>
        /// Kinesis call this to get the Available Device
        /// </summary>
        /// <param name="devices"> Comma-separated serial numbers of the found instruments </param>
        /// <returns>The number of instruments found</returns>
        public override int GetAvailableDevices(out string devices)
        {
            DeviceInfo[] availableDevices = GetAvailableDevices();
            // For matches with serial numbers S1 and S2 this yields "S1,S2" and returns 2.
            devices = String.Join(",", availableDevices.Select(d => d.SerialNumber));
            return availableDevices.Length;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public DeviceInfo[] GetAvailableDevices()
        {
            var deviceInfo = new List<DeviceInfo>();
            var listText = string.Empty;
            var dataService = new PACU2DataService();
            if (dataService.TryListDevice(ref listText) == PACU2DataService.SUCCESS)
            {
                ReadOnlySpan<char> input = listText.AsSpan();
                var separators = new char[] { ',', '&' };
                var fields = new List<string>();

                // Only text before a separator becomes a field, and whatever follows the last
                // separator is dropped; a final field must therefore end with a separator to be
                // read.
                while (true)
                {
                    var index = input.IndexOfAny(separators);
                    if (index == -1)
                    {
                        break;
                    }
                    else
                    {
                        fields.Add(input.Slice(0, index).ToString());
                        input = input.Slice(index + 1);
                    }

                }

                // Records are seven fields wide: serial number at 0, product at 3, manufacturer at
                // 4 and port at 5. A record needs fields only up to the port, so 13 fields give
                // records at 0 and 7 (12 < 13) but not at 14.
                for (int i = 0; i + 5 < fields.Count; i += 7)
                {
                    if (string.Equals(ThorlabsProduct.HardwareFilterName, fields[i + 3], StringComparison.OrdinalIgnoreCase))
                        deviceInfo.Add(new DeviceInfo
                        {
                            SerialNumber = fields[i],
                            Product = fields[i + 3],
                            Manufactory = fields[i + 4],
                            Port = fields[i + 5],
                            CreatePlugin = CreatePlugin
                        });
                }
            }
            return deviceInfo.ToArray();
        }
    }

}
