/*
 * Prism bootstrapper run in hosted mode. It builds its own PACU2Plugin and uses that plugin's main
 * view as the shell. It registers no extra types and replaces the default rule that maps a view
 * type to its view model.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Thorlabs.PluginInterfaces;
using Prism.Unity;
using Prism.Ioc;
using Prism.Mvvm;

namespace PACU2.Plugin.Plugin
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XplatFormBootstrapper : PrismBootstrapper
    {
        DevicePlugin plugin;
        PluginEntry entry;
        public XplatFormBootstrapper(PluginEntry entry)
        {
            this.entry = entry;
            plugin = new PACU2Plugin();
        }
        protected override DependencyObject CreateShell()
        {
            return plugin.GetPluginUI().GetMainView();
        }
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }
        protected override void ConfigureViewModelLocator()
        {
            base.ConfigureViewModelLocator();

            // Swaps .View. for .ViewModel., then appends Model if the name ends in View and
            // ViewModel otherwise; X.View.MainView becomes X.ViewModel.MainViewModel. GetType with
            // true throws if the type is not in the view's assembly.
            ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver((viewType) =>
            {
                var viewModelTypeName = viewType.FullName;
                viewModelTypeName = viewModelTypeName.Replace(".View.", ".ViewModel.");
                var suffix = viewModelTypeName.EndsWith("View") ? "Model" : "ViewModel";
                var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", viewModelTypeName, suffix);
                return viewType.Assembly.GetType(viewModelName, true);
            });
        }
    }
}
