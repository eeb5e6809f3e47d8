// Stand-in for Prism's container abstraction (Prism.Ioc, Prism.Unity); the container work is
// handed to the Unity package.
using Prism.Ioc;
using System;
using Unity;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        /// <summary>
        /// Only this one Resolve is declared; Prism's IContainerProvider also resolves by name and
        /// with parameters.
        /// </summary>
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);
        IContainerRegistry RegisterSingleton(Type from, Type to);
        IContainerRegistry RegisterSingleton(Type from, Type to, string name);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    /// <summary>
    /// The application's container, for code that cannot have it injected.
    /// </summary>
    public static class ContainerLocator
    {
        private static Lazy<IContainerExtension> container;

        public static IContainerExtension Container => container?.Value;

        public static void SetContainerExtension(Func<IContainerExtension> factory)
        {
            container = new Lazy<IContainerExtension>(factory);
        }
    }

    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance)
        {
            return registry.RegisterInstance(typeof(T), instance);
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            return registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry, string name) where TTo : TFrom
        {
            return registry.RegisterSingleton(typeof(TFrom), typeof(TTo), name);
        }
    }
}

namespace Prism.Unity
{
    /// <summary>
    /// The container interfaces over a Unity container. It resolves itself as IContainerExtension.
    /// </summary>
    public class UnityContainerExtension : IContainerExtension
    {
        private readonly IUnityContainer container = new UnityContainer();

        public UnityContainerExtension()
        {
            container.RegisterInstance<IContainerExtension>(this);
        }

        public object Resolve(Type type)
        {
            return container.Resolve(type);
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            container.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            container.RegisterSingleton(from, to);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to, string name)
        {
            container.RegisterSingleton(from, to, name);
            return this;
        }
    }
}
