/*
 * Hosts the device plugin. The constructor creates one data service and hands it to the
 * controller, SDK and UI objects. Each of those three is built lazily on its first request and
 * then reused, so all of them work against the same device connection state.
 */
using PACU2.Plugin.Model;
using Thorlabs.PluginInterfaces;

namespace PACU2.Plugin.Plugin
{
    public class PACU2Plugin : DevicePlugin
    {
        private PluginControler controller;
        private IPluginUI ui;
        private DeviceSDK sdk;

        PACU2DataService dataService;

        /// <summary>
        /// initialization
        /// </summary>
        public PACU2Plugin()
        {
            // Created once per plugin, so the controller, SDK and UI returned below all receive
            // this same instance.
            dataService = new PACU2DataService();
        }

        /// <summary>
        /// destroy this object
        /// </summary>
        public override void Dispose()
        {
        }

        public override PluginControler GetControler()
        {
            if (controller == null)
            {
                controller = new PACU2PluginController(dataService);
            }
            return controller;
        }

        public override DeviceSDK GetDeviceSDK()
        {
            if (sdk == null)
            {
                sdk = new PACU2SDK(dataService);
            }
            return sdk;
        }

        public override IPluginUI GetPluginUI()
        {
            if (ui == null)
            {
                ui = new PACU2PluginUI(dataService);
            }
            return ui;
        }
    }
}
