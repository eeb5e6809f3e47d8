/*
 * Gives the host the plugin's views: the main view is built once, with a MainContentViewModel over
 * the shared PACU2DataService, and reused afterwards, while the top view is a new empty Grid on
 * each call.
 */
using PACU2.Plugin.Model;
using PACU2.Plugin.View;
using PACU2.Plugin.ViewModel;
using PACU2.Shared.DeviceDataService;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Thorlabs.PluginInterfaces;

namespace PACU2.Plugin.Plugin
{
    public class PACU2PluginUI : IPluginUI
    {
        public PACU2PluginUI(DataService dataService)
        {
            // Throws InvalidCastException unless the DataService passed in is a PACU2DataService.
            this.dataService = (PACU2DataService)dataService;
        }

        public FrameworkElement GetMainView()
        {
            if (mainContent == null)
            {
                mainContent = new MainContent();
                mainContent.DataContext = new MainContentViewModel(dataService);
            }
            return mainContent;
        }

        public FrameworkElement GetTopView()
        {
            return new Grid();
        }

        private MainContent mainContent;
        private PACU2DataService dataService;
    }
}
