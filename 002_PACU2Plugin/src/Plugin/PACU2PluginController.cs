/*
 * Opens and closes the device through the shared data service and sets the product serial number.
 * It remembers the id of the last device that connected, so that Reconnect can reopen it. In
 * stand-alone mode it publishes connect and disconnect events, which the main view model
 * subscribes to. Language changes are passed on to the localization manager only when they differ
 * from the current language.
 */
using PACU2.Plugin.Model;
using PACU2.Shared;
using PACU2.Shared.DeviceDataService;
using PACU2.Shared.Event;
using PACU2.Shared.Interfaces;
using PACU2.Shared.Localization;
using Prism.Events;
using Prism.Ioc;
using System;
using Thorlabs.PluginInterfaces;

namespace PACU2.Plugin.Plugin
{
    public class PACU2PluginController : PluginControler, IReconnectionController
    {
        private LocalizationManager localizationManager;
        readonly PACU2DataService dataService;
        private IEventAggregator eventAggregator;

        private string id = string.Empty;

        public PACU2PluginController(DataService dataService)
        {
            // The cast throws InvalidCastException if any other DataService type is passed in.
            this.dataService = (PACU2DataService)dataService;
            localizationManager = LocalizationManager.GetInstance();
            eventAggregator = ContainerLocator.Container.Resolve<IEventAggregator>();
        }

        public override void Connect(string id)
        {
            if (dataService.IsConnected)
            {
                return;
            }
            if (dataService.TryOpenDevice(id) != PACU2DataService.SUCCESS)
            {
                throw new Exception("connect failed");
            }
            // The id is stored only after a successful open, so Reconnect retries the last device
            // that actually connected.
            ThorlabsProduct.SerialNo = this.id = id;
            BroadcastDeviceStateMessage(ConnectState.Connect);
        }

        public override void Disconnect()
        {
            // Published before the connection check, so subscribers are told to tear down even
            // when the device is already closed or the close then throws.
            BroadcastDeviceStateMessage(ConnectState.Disconnect);

            ThorlabsProduct.SerialNo = "";
            if (!dataService.IsConnected)
            {
                return;
            }

            if (dataService.TryCloseDevice() != PACU2DataService.SUCCESS)
            {
                throw new Exception("disconnect failed");
            }
        }

        public int Reconnect()
        {
            // Returns the raw data service code, where PACU2DataService.SUCCESS means the device
            // reopened; the id stays empty until a first Connect succeeds.
            return dataService.TryOpenDevice(id);
        }

        public override bool IsConnected()
        {
            return dataService.IsConnected;
        }

        public override void SetLocalization(string lanId)
        {
            if (localizationManager.CurrentLanguage != lanId)
            {
                localizationManager.SetLanguage(lanId);
            }
        }

        private void BroadcastDeviceStateMessage(ConnectState connectState)
        {
            // Hosted inside the platform, no event is sent.
            if (PACU2PluginEntry.IsStandAlone)
            {
                eventAggregator.GetEvent<ConnectDeviceEvent>().Publish(new DeviceStatus(id, connectState));
            }
        }
    }
}
