// Stand-in for Prism.Unity's PrismApplication and PrismBootstrapper, written from the calls this
// code makes.
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Windows;

namespace Prism.Unity
{
    internal static class PrismContainer
    {
        /// <summary>
        /// Makes the container, sets it on ContainerLocator and registers the Prism services.
        /// </summary>
        internal static IContainerExtension Create()
        {
            var container = new UnityContainerExtension();
            ContainerLocator.SetContainerExtension(() => container);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterSingleton<IRegionManager, RegionManager>();
            return container;
        }
    }

    /// <summary>
    /// Starts the program: container, RegisterTypes, modules, then the shell as main window.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = PrismContainer.Create();
            RegisterTypes(container);
            var moduleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog(moduleCatalog);
            moduleCatalog.Initialize(container);
            MainWindow = CreateShell();
            MainWindow.Show();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }
    }

    /// <summary>
    /// Starts Prism inside a host that already runs: container, RegisterTypes, then the shell.
    /// </summary>
    public abstract class PrismBootstrapper
    {
        public void Run()
        {
            var container = PrismContainer.Create();
            ConfigureViewModelLocator();
            RegisterTypes(container);
            if (CreateShell() is Window shell)
            {
                shell.Show();
            }
        }

        protected abstract DependencyObject CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureViewModelLocator()
        {
        }
    }
}
