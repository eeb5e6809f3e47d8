// Stand-in for Thorlabs.PluginInterfaces, the plugin contract of the outside host program that
// loads device plugins. Written from the calls this code makes; it holds no host logic.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Thorlabs.PluginInterfaces
{
    /// <summary>
    /// What the host finds in a plugin assembly: it lists units and makes a plugin for one.
    /// </summary>
    public abstract class PluginEntry
    {
        public abstract DevicePlugin CreatePlugin();

        /// <summary>
        /// Gives the serial numbers comma-separated and returns their count.
        /// </summary>
        public abstract int GetAvailableDevices(out string devices);
    }

    public abstract class DevicePlugin : IDisposable
    {
        public abstract void Dispose();
        public abstract PluginControler GetControler();
        public abstract DeviceSDK GetDeviceSDK();
        public abstract IPluginUI GetPluginUI();
    }

    public abstract class PluginControler
    {
        public abstract void Connect(string id);
        public abstract void Disconnect();
        public abstract bool IsConnected();
        public abstract void SetLocalization(string lanId);
    }

    /// <summary>
    /// Actions the host can list as JSON and run by name.
    /// </summary>
    public abstract class DeviceSDK
    {
        public abstract string GetActions();
        public abstract void InvokeQueryAction(string actionName, out double returnValue);
        public abstract void InvokeQueryAction(string actionName, out string returnValue);
        public abstract void InvokeNonQueryAction(string actionName, double paramValue);
        public abstract void InvokeNonQueryAction(string actionName, string strParams);
    }

    public interface IPluginUI
    {
        FrameworkElement GetMainView();
        FrameworkElement GetTopView();
    }

    /// <summary>
    /// Marks a method the host may call as an action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportActionAttribute : Attribute
    {
        public string Unit { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class ParameterAttribute : Attribute
    {
        public string Name { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string Unit { get; set; }
    }

    public enum BaseType
    {
        Void,
        Integer,
        Double,
        String,
        Enum
    }

    public class DeviceAction
    {
        public string Name { get; set; }
        public BaseType ReturnType { get; set; }
        public string Unit { get; set; }
        public List<ActionParameter> Parameters { get; set; }
    }

    public class ActionParameter
    {
        public string Name { get; set; }
        public BaseType ParamType { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string Unit { get; set; }
        public string EnumDefinition { get; set; }
    }
}
