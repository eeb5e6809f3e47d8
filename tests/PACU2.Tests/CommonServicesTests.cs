/*
 * Tests CommonServices with the units that TestHost's plugin entry lists. A refresh keeps the same
 * detail objects, connect and disconnect reach the plugin's controller, and friendly names outlive
 * an instance only while the static ThorlabsProduct.IsAllowMultiConnection is true.
 */
using PACU2.Shared;
using PACU2.Shell.Infrastructure;
using System;
using System.Linq;
using Xunit;

namespace PACU2.Tests
{
    public class CommonServicesTests
    {
        internal static CommonServices NewServices()
        {
            var services = new CommonServices();
            services.RegisterPlugin(TestHost.NewEntry());
            services.RefreshDevicesDetailList();
            return services;
        }

        [Fact]
        public void RefreshConnectDisconnectAndReconnect()
        {
            var services = NewServices();
            Assert.Equal(new[] { "M00000001", "M00000002" }, services.DevicesDetails.Select(d => d.SerialNumber));
            var unit = services.DevicesDetails[0];
            services.RefreshDevicesDetailList();
            // A refresh must keep the same detail object for a unit already listed.
            Assert.Same(unit, services.DevicesDetails[0]);

            services.ConnectDevice("M00000001");
            Assert.True(unit.IsConnected);
            Assert.True(unit.Plugin.GetControler().IsConnected());
            Assert.Throws<ArgumentException>(() => services.ConnectDevice("NOSUCHUNIT"));

            Assert.Equal(0, services.ReconnectDevice("M00000001"));
            // Unknown serials fail differently: ConnectDevice throws ArgumentException, while
            // ReconnectDevice returns -2.
            Assert.Equal(-2, services.ReconnectDevice("NOSUCHUNIT"));

            services.DisconnectDevice("M00000001");
            Assert.False(unit.IsConnected);
            Assert.False(unit.Plugin.GetControler().IsConnected());
            // Disconnect removes the unit from DevicesDetails; the next refresh lists it again.
            Assert.DoesNotContain(unit, services.DevicesDetails);
            services.RefreshDevicesDetailList();
            Assert.Contains(services.DevicesDetails, d => d.SerialNumber == "M00000001");
        }

        [Fact]
        public void FriendlyNamesAreKeptOnlyWithMultiConnection()
        {
            // A fresh GUID keeps a name stored by an earlier run from passing the check.
            var name = "Unit " + Guid.NewGuid();
            NewServices().UpdateFriendlyName("M00000002", name);
            // Read through a second instance, so the check passes only for a name stored beyond
            // the first instance.
            Assert.Null(NewServices().DevicesDetails[1].FriendlyName);

            ThorlabsProduct.IsAllowMultiConnection = true;
            try
            {
                NewServices().UpdateFriendlyName("M00000002", name);
                Assert.Equal(name, NewServices().DevicesDetails[1].FriendlyName);
            }
            finally
            {
                ThorlabsProduct.IsAllowMultiConnection = false;
            }
        }
    }
}
