/*
 * Tests PACU2PluginController over a PACU2DataService. Connect sets ThorlabsProduct.SerialNo and
 * Disconnect clears it, each publishing a ConnectDeviceEvent with serial and state. Reconnect
 * reopens a unit whose handle was closed elsewhere. The subscription is on the shared
 * TestHost.Events, so finally removes it.
 */
using PACU2.Plugin.Model;
using PACU2.Plugin.Plugin;
using PACU2.Shared;
using PACU2.Shared.Event;
using Prism.Events;
using System;
using System.Collections.Generic;
using Xunit;

namespace PACU2.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void ConnectAndDisconnectOpenCloseAndPublish()
        {
            var published = new List<(string, ConnectState)>();
            Action<DeviceStatus> record = s => published.Add((s.DeviceDetailNo, s.State));
            // PublisherThread runs record synchronously during Publish, so the list is complete
            // when Disconnect returns. The true argument keeps a strong reference until
            // Unsubscribe.
            TestHost.Events.GetEvent<ConnectDeviceEvent>().Subscribe(record, ThreadOption.PublisherThread, true);
            var dataService = new PACU2DataService();
            var controller = new PACU2PluginController(dataService);
            try
            {
                controller.Connect("M00000001");
                Assert.True(controller.IsConnected());
                Assert.Equal("M00000001", ThorlabsProduct.SerialNo);

                controller.Disconnect();
                Assert.False(dataService.IsConnected);
                Assert.Equal("", ThorlabsProduct.SerialNo);
                Assert.Equal(new[] { ("M00000001", ConnectState.Connect), ("M00000001", ConnectState.Disconnect) }, published);

                // Assert.Throws demands exactly Exception, not a subclass.
                Assert.Throws<Exception>(() => new PACU2PluginController(new PACU2DataService()).Connect("NOSUCHUNIT"));
            }
            finally
            {
                TestHost.Events.GetEvent<ConnectDeviceEvent>().Unsubscribe(record);
            }
        }

        [Fact]
        public void ReconnectReopensALostUnit()
        {
            var dataService = new PACU2DataService();
            var controller = new PACU2PluginController(dataService);
            controller.Connect("M00000001");
            try
            {
                // Another caller closes the unit: the controller's handle is lost.
                PACU2CommandProvider.Close(PACU2CommandProvider.Open("M00000001"));
                // The controller still holds the closed handle, so reads throw.
                Assert.Throws<Exception>(() => dataService.GetInletHumidity());

                Assert.Equal(0, controller.Reconnect());
                // Reconnect returns 0, and the same data service then reads again.
                Assert.Equal(45f, dataService.GetInletHumidity());
            }
            finally
            {
                controller.Disconnect();
            }
        }
    }
}
