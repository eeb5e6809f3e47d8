using Prism.Events;
using System.Windows.Controls;

namespace PACU2.Shared.Event
{
    /// <summary>
    /// Connected and Disconnected are the same states as Connect and Disconnect.
    /// </summary>
    public enum ConnectState
    {
        Connect,
        Disconnect,
        Connected = Connect,
        Disconnected = Disconnect
    }

    public class DeviceStatus
    {
        public DeviceStatus(string deviceDetailNo, ConnectState state)
        {
            DeviceDetailNo = deviceDetailNo;
            State = state;
        }

        public string DeviceDetailNo { get; }
        public ConnectState State { get; }
    }

    /// <summary>
    /// A unit was connected or disconnected.
    /// </summary>
    public class ConnectDeviceEvent : PubSubEvent<DeviceStatus>
    {
    }

    /// <summary>
    /// True while a lost unit is being reconnected, false once that ends.
    /// </summary>
    public class ReconnectDeviceEvent : PubSubEvent<bool>
    {
    }

    /// <summary>
    /// Reconnection ended without success and without a disconnect.
    /// </summary>
    public class StopReconnectionEvent : PubSubEvent
    {
    }

    /// <summary>
    /// The language changed; the payload is the new language.
    /// </summary>
    public class UpdateStatusEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// The options window asks the plugin for its option page.
    /// </summary>
    public class OptionLoadEvent : PubSubEvent
    {
    }

    /// <summary>
    /// The plugin's answer to OptionLoadEvent: its option page.
    /// </summary>
    public class OptionSettingEvent : PubSubEvent<UserControl>
    {
    }

    /// <summary>
    /// The unit's dark mode as last read.
    /// </summary>
    public class OptionUpdateEvent : PubSubEvent<bool>
    {
    }
}
