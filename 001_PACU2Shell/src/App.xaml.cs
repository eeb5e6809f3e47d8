/*
 * Starts the WPF program through Prism: OnStartup first sets the font, the light colour style and
 * hooks the shell's localization service to the shared language manager, then hands over to Prism,
 * which calls RegisterTypes, ConfigureModuleCatalog and CreateShell in turn.
 */
using PACU2.Shared.Interfaces;
using PACU2.Shared.Localization;
using PACU2.Shell.Alert;
using PACU2.Shell.Infrastructure;
using PACU2.Shell.Localization;
using PACU2.Shell.View;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using System.Windows;

namespace PACU2.Shell
{
    /// <summary>
    /// The program's start: theme, localization, services, the plugin module, then the main window.
    /// </summary>
    public partial class App : PrismApplication
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            ApplicationTheme.SetFontFamily();
            ApplicationTheme.SetColorStyle(0);
            // This runs before base.OnStartup, so the service already holds the current language
            // when the plugin module and the main window are built; AddListener applies it at
            // once.
            LocalizationManager.GetInstance().AddListener(LocalizationService.GetInstance());
            base.OnStartup(e);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ICommonServices, CommonServices>();
            containerRegistry.RegisterSingleton<IAlertService, AlertService>();
            containerRegistry.RegisterInstance(LocalizationManager.GetInstance());
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            moduleCatalog.AddModule<PACU2.Plugin.PluginModule>();
        }

        protected override Window CreateShell()
        {
            return new MainWindow();
        }
    }
}
