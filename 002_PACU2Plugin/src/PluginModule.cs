/*
 * Prism module that, once initialised, registers a stand-alone PACU2PluginEntry with the common
 * services, and registers PACU2PluginEntry as a singleton PluginEntry named Device_Entry.
 */
using PACU2.Plugin.Localization;
using PACU2.Plugin.Plugin;
using PACU2.Shared.Interfaces;
using Prism.Ioc;
using Prism.Modularity;
using Thorlabs.PluginInterfaces;

namespace PACU2.Plugin
{
    /// <summary>
    /// PACU2.Plugin module
    /// </summary>
    [Module(ModuleName = "plugin", OnDemand = false)]
    public class PluginModule : IModule
    {
        /// <summary>
        /// init module instance
        /// <param name="containerProvider"></param>
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var commonServices = containerProvider.Resolve<ICommonServices>();
            // True selects stand-alone mode, so this entry runs no bootstrapper of its own and
            // broadcasts connect state as events.
            commonServices.RegisterPlugin(new PACU2PluginEntry(true));
        }

        /// <summary>
        ///  register plugin
        /// </summary>
        /// <param name="containerRegistry"></param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<PluginEntry, PACU2PluginEntry>("Device_Entry");
        }
    }
}
