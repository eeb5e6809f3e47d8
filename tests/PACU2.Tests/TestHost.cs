using NLog;
using NLog.Config;
using PACU2.Plugin.Model;
using PACU2.Plugin.Plugin;
using PACU2.Shared.Interfaces;
using PACU2.Shared.Localization;
using PACU2.Shell.Infrastructure;
using Prism.Events;
using Prism.Ioc;
using Prism.Unity;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PACU2.Tests
{
    /// <summary>
    /// The container with the registrations the Shell makes, and an NLog configuration: the view
    /// models resolve both statically. The Shell's PluginModule passes standAlone true.
    /// </summary>
    public static class TestHost
    {
        public static readonly IContainerExtension Container = Create();

        /// <summary>
        /// Sets the container before any test touches a class that resolves from it.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            _ = Container;
        }

        public static AlertDouble Alerts => (AlertDouble)Container.Resolve<IAlertService>();

        public static IEventAggregator Events => Container.Resolve<IEventAggregator>();

        private static IContainerExtension Create()
        {
            var container = new UnityContainerExtension();
            ContainerLocator.SetContainerExtension(() => container);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterSingleton<IAlertService, AlertDouble>();
            container.RegisterInstance(LocalizationManager.GetInstance());
            container.RegisterSingleton<ICommonServices, CommonServices>();
            LogManager.Configuration = new LoggingConfiguration();
            PACU2PluginEntry.IsStandAlone = true;
            container.Resolve<ICommonServices>().RegisterPlugin(NewEntry());
            return container;
        }

        public static ICommonServices CommonServices => Container.Resolve<ICommonServices>();

        /// <summary>
        /// Connects the unit as the Shell does and gives the data service its plugin shares with
        /// the main view.
        /// </summary>
        public static PACU2DataService Connect(string serialNumber)
        {
            CommonServices.RefreshDevicesDetailList();
            CommonServices.ConnectDevice(serialNumber);
            var plugin = Array.Find(CommonServices.DevicesDetails, d => d.SerialNumber == serialNumber).Plugin;
            return (PACU2DataService)typeof(PACU2Plugin).GetField("dataService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugin);
        }

        /// <summary>
        /// The entry's constructor loads WPF theme resources, which can't load here.
        /// </summary>
        public static PACU2PluginEntry NewEntry()
        {
            return (PACU2PluginEntry)RuntimeHelpers.GetUninitializedObject(typeof(PACU2PluginEntry));
        }

        public static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "timed out");
                Thread.Sleep(10);
            }
        }
    }

    /// <summary>
    /// Test double of the alert service: the real one needs a screen. Closing an alert sets its
    /// reset event, as the real one does.
    /// </summary>
    public class AlertDouble : IAlertService
    {
        public class Message : IAlertMessage
        {
            public string Header { get; set; }
            public string Content { get; set; }
            public ManualResetEvent ResetEvent;
        }

        public Message Last;

        public void Close(string serialNumber, string key) => Last?.ResetEvent?.Set();

        public void CloseAll() => Close(null, null);

        public void ShowCustomControl(string serialNumber, string key, object content, ManualResetEvent resetEvent)
        {
        }

        public IAlertMessage ShowMessage(string serialNumber, string key, string header, string content, ManualResetEvent resetEvent)
        {
            return Last = new Message { Header = header, Content = content, ResetEvent = resetEvent };
        }
    }
}
