// Stand-in for Prism's modules (Prism.Modularity), written from the calls this code makes.
using Prism.Ioc;
using System;
using System.Collections.Generic;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
        void OnInitialized(IContainerProvider containerProvider);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
        public bool OnDemand { get; set; }
    }

    public interface IModuleCatalog
    {
        IModuleCatalog AddModule<T>() where T : IModule, new();
    }

    /// <summary>
    /// Registers every module's types first, then initializes each one.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModule> modules = new List<IModule>();

        public IModuleCatalog AddModule<T>() where T : IModule, new()
        {
            modules.Add(new T());
            return this;
        }

        /// <summary>
        /// Every module's RegisterTypes runs before any OnInitialized. Prism instead registers and
        /// then initializes each module in turn.
        /// </summary>
        internal void Initialize(IContainerExtension container)
        {
            modules.ForEach(module => module.RegisterTypes(container));
            modules.ForEach(module => module.OnInitialized(container));
        }
    }
}
