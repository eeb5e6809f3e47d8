/*
 * Drives the shell's main window: it connects to a device, puts that device's plugin view into the
 * MainContent region, and opens the option, update, support and help windows. At construction it
 * subscribes to the connect, reconnect and stop-reconnection events, and then connects on its own
 * when exactly one device is listed. ConnectionCommand toggles: with no connection it shows the
 * device picker and connects to the chosen serial, otherwise it disconnects. The serialNumber
 * field is shared by every connect and disconnect path, and the view switches to connected only
 * when OnDeviceConnected receives a Connected status, not when a connect call returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;

using NLog;

using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;

using PACU2.Shared;
using PACU2.Shared.Common;
using PACU2.Shared.Event;
using PACU2.Shared.Interfaces;
using PACU2.Shell.Infrastructure;
using PACU2.Shell.View;
using PACU2.Shell.Localization;
using System.Windows.Threading;

namespace PACU2.Shell.ViewModel;

public class MainWindowViewModel : BindableBase
{
    public ICommand ConnectionCommand { get; private set; }
    public ICommand SWOptionsCommand { get; private set; }
    public ICommand SWUpdateCommand { get; private set; }

    public ICommand SupportCommand { get; private set; }

    public ICommand HelpCommand { get; private set; }

    public ICommand ClosingCommand { get; private set; }

    public int LineHeight => ApplicationTheme.RibbonHeight;
    /// <summary>
    /// Picks the ribbon button's localization key from isConnected: Disconnect while a device is
    /// connected, Connect otherwise. The IsConnected setter re-raises it.
    /// </summary>
    public ShellLocalizationKey ConnectButtonLocalizationKind => this.isConnected ? ShellLocalizationKey.DisconnectRibbonButton : ShellLocalizationKey.ConnectRibbonButton;

    /// <summary>
    /// Makes the same choice as ConnectButtonLocalizationKind, but resolves it to the localized
    /// text.
    /// </summary>
    public string ButtonText
    {
        get
        {
            if (!this.isConnected)
            {
                return localizationService.GetLocalizationString(ShellLocalizationKey.ConnectRibbonButton);
            }
            else
            {
                return localizationService.GetLocalizationString(ShellLocalizationKey.DisconnectRibbonButton);
            }
        }
    }

    #region Field
    /// <summary>
    /// Holds the serial of the device last chosen or auto-connected. The disconnect calls use it,
    /// so it must hold the serial of the connected device.
    /// </summary>
    private string serialNumber;
    private string headerString;
    private bool isConnected;
    private bool isConnecting;
    private object buttonImageSource;

    private ICommonServices commonServices;
    private IContainerExtension container;
    private IRegionManager regionManager;

    #endregion

    #region Property

    public string HeaderString
    {
        get { return headerString; }
        set
        {
            SetProperty(ref headerString, value);
        }
    }

    public bool IsConnected
    {
        get { return isConnected; }
        set
        {
            // ConnectButtonLocalizationKind and ButtonText are computed from isConnected, so they
            // are raised on every set, even when SetProperty finds no change.
            SetProperty(ref isConnected, value);
            RaisePropertyChanged(nameof(ConnectButtonLocalizationKind));
            RaisePropertyChanged(nameof(ButtonText));
        }
    }

    /// <summary>
    /// Set while the connect dialog is open and while a reconnection is in progress.
    /// </summary>
    public bool IsConnecting
    {
        get { return isConnecting; }
        set
        {
            SetProperty(ref isConnecting, value);
        }
    }

    public object ButtonImageSource
    {
        get { return buttonImageSource; }
        set
        {
            SetProperty(ref buttonImageSource, value);
        }
    }
    #endregion

    LocalizationService localizationService = LocalizationService.GetInstance();
    public MainWindowViewModel(ICommonServices services, IContainerExtension container, IEventAggregator ea, IRegionManager regionManager)
    {
        HeaderString = ThorlabsProduct.ProductShortDisplayName;
        ButtonImageSource = Application.Current.FindResource("Link_OutlineDrawingImage");

        commonServices = services;
        this.container = container;
        this.regionManager = regionManager;
        ConnectionCommand = new DelegateCommand(ConnectionCommandExecute);
        SWOptionsCommand = new DelegateCommand<object>(SWOptionsCommandExecute);
        SWUpdateCommand = new DelegateCommand(SWUpdateCommandExecute);
        SupportCommand = new DelegateCommand(SupportCommandExecute);
        HelpCommand = new DelegateCommand(HelpCommandExecute);
        ClosingCommand = new DelegateCommand(ClosingCommandExecute);
        // The connect status handler runs on the UI thread because it changes regions, window
        // resources and bound properties; the true keeps a strong reference to this subscriber.
        ea.GetEvent<ConnectDeviceEvent>().Subscribe(OnDeviceConnected, ThreadOption.UIThread, true);
        ea.GetEvent<ReconnectDeviceEvent>().Subscribe(OnDeviceReconnected);
        ea.GetEvent<StopReconnectionEvent>().Subscribe(ClosingCommandExecute);
        // AutoConnect runs last, after the commands and subscriptions are in place.
        AutoConnect();
    }
    /// <summary>
    /// True only when exactly one device was found and its connect call did not throw; it stays
    /// false when zero devices or more than one are listed.
    /// </summary>
    public bool AutoConnected;
    private void AutoConnect()
    {
        commonServices.RefreshDevicesDetailList();
        DeviceDetail[] devices = commonServices.DevicesDetails;
        // The list is refreshed first so that DevicesDetails reflects the devices present now.
        // Example: with one device listed, its serial is stored and connected; with two listed,
        // nothing happens and the user picks one through ConnectionCommand.
        if (devices.Length == 1)
        {
            AutoConnected = true;
            DeviceDetail device = devices.First();
            serialNumber = device.SerialNumber;
            try
            {
                commonServices.ConnectDevice(serialNumber);
            }
            catch
            {
                // A connect that throws resets the flag, but serialNumber keeps the failed serial.
                AutoConnected = false;
            }
        }
    }

    /// <summary>
    /// Runs the same toggle as ConnectionCommand, so when a device is already connected it
    /// disconnects instead of showing the picker.
    /// </summary>
    public void ShowConnectionWindow()
    {
        ConnectionCommandExecute();
    }

    private void OnDeviceConnected(DeviceStatus obj)
    {
        // A disconnect marks the matching device entry as not connected, and an unknown serial is
        // ignored. Execution also reaches the reset branch below, because Disconnected is not
        // Connected.
        if (obj.State == ConnectState.Disconnected)
        {
            DeviceDetail device = commonServices.DevicesDetails.FirstOrDefault((d) => d.SerialNumber == obj.DeviceDetailNo);
            if (device != null)
            {
                device.IsConnected = false;
            }
        }

        if (obj.State == ConnectState.Connected)
        {
            try
            {
                // If the serial number is not listed, device is null and the next line throws into
                // the catch, which disconnects the device again.
                DeviceDetail device = commonServices.DevicesDetails.FirstOrDefault((d) => d.SerialNumber == obj.DeviceDetailNo);
                ThorlabsProduct.SerialNo = device.SerialNumber;
                ButtonImageSource = Application.Current.FindResource("Link_Broken_OutlineDrawingImage");
                var mainView = device.Plugin.GetPluginUI().GetMainView();
                // Example: short name X, serial 12345, hardware 2 and firmware 1.3 give "X -
                // SN12345 HW 2 FW 1.3".
                HeaderString = ThorlabsProduct.ProductShortDisplayName + " - SN" + ThorlabsProduct.SerialNo + " HW " + ThorlabsProduct.HardwareVersion + " FW " + ThorlabsProduct.FirmwareVersion;
                // The plugin view is added and then activated so that it becomes the visible
                // content.
                regionManager.Regions["MainContent"].Add(mainView);
                regionManager.Regions["MainContent"].Activate(mainView);
                IsConnected = true;
            }
            catch (Exception ex)
            {
                Logger logger = LogManager.GetLogger("General");
                logger.Error(ex.ToString());
                // When setting up the view fails, the device is disconnected, so the shell is not
                // left connected without a view.
                commonServices.DisconnectDevice(obj.DeviceDetailNo);
                
                string caption = localizationService.GetLocalizationString(ShellLocalizationKey.StatusError);
                string connectionFailed = localizationService.GetLocalizationString(ShellLocalizationKey.ConnectionFailed);
                MessageBox.Show(Application.Current.MainWindow, connectionFailed, caption);
            }
        }
        else
        {
            // Any status other than Connected clears the serial, restores the link icon and the
            // plain header, and empties MainContent.
            ThorlabsProduct.SerialNo = "";
            ButtonImageSource = Application.Current.FindResource("Link_OutlineDrawingImage");
            HeaderString = ThorlabsProduct.ProductShortDisplayName;
            regionManager.Regions["MainContent"].RemoveAll();
            IsConnected = false;
        }
    }

    private void OnDeviceReconnected(bool isReconnecting)
    {
        if (isReconnecting) // Disable UI
        {
            IsConnecting = true;
            // This handler was subscribed without a thread option, so closing the windows is
            // marshalled to the UI thread. Invoke waits until every window other than the main
            // window is closed.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                foreach (Window window in Application.Current.Windows.OfType<Window>())
                {
                    if (window != Application.Current.MainWindow)
                    {
                        window.Close();
                    }
                }
            }));
        }
        else // Enable UI
        {
            IsConnecting = false;
        }
    }
    private void ClosingCommandExecute()
    {
        // Acts only while connected, and clears IsConnected at once instead of waiting for a
        // status event. It also handles StopReconnectionEvent.
        if (this.IsConnected)
        {
            this.commonServices.DisconnectDevice(this.serialNumber);
            IsConnected = false;
        }
    }
    private void ConnectionCommandExecute()
    {
        if (!this.IsConnected)
        {
            // IsConnecting stays true while the modal picker is open and the connect call runs. It
            // is cleared whether or not the connect threw.
            IsConnecting = true;
            SelectSingleDeviceWindow wnd = this.container.Resolve<SelectSingleDeviceWindow>();
            wnd.Owner = Application.Current.MainWindow;
            bool? result = wnd.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Only an accepted dialog reaches this point, and the chosen serial is read from
                // the dialog's Tag.
                this.serialNumber = wnd.Tag.ToString();
                try
                {
                    this.commonServices.ConnectDevice(this.serialNumber);
                }
                catch (Exception ex)
                {
                    Logger logger = LogManager.GetLogger("General");
                    logger.Error(ex.ToString());
                    string caption = localizationService.GetLocalizationString(ShellLocalizationKey.StatusError);
                    MessageBox.Show(localizationService.GetLocalizationString(ShellLocalizationKey.ConnectionFailed), caption);
                }
            }
            IsConnecting = false;
        }
        else
        {
            // Disconnects using the stored serial and leaves IsConnected for OnDeviceConnected to
            // clear.
            this.commonServices.DisconnectDevice(this.serialNumber);
        }
    }

    private void SWOptionsCommandExecute(object obj)
    {
        var wnd = new OptionWindow(IsConnected, container.Resolve<Shared.Localization.LocalizationManager>(), container.Resolve<IEventAggregator>());
        wnd.Owner = Application.Current.MainWindow;

        int tabId;
        // The parameter selects the first tab shown when it is a numeric string: "2" opens tab 2.
        // Null or any other value leaves the window on its default tab.
        if (Int32.TryParse(obj as string, out tabId))
            wnd.ShowTab(tabId);

        wnd.ShowDialog();
    }
    private void SWUpdateCommandExecute()
    {
        var wnd = this.container.Resolve<UpdateWindow>();
        wnd.Owner = Application.Current.MainWindow;
        wnd.ShowDialog();
    }
    private void SupportCommandExecute()
    {
        var wnd = this.container.Resolve<SupportWindow>();
        wnd.Owner = Application.Current.MainWindow;
        // Support opens modeless with Show, while the other windows block through ShowDialog.
        wnd.Show();
    }
    private void HelpCommandExecute()
    {
        var wnd = this.container.Resolve<HelpWindow>();
        wnd.Owner = Application.Current.MainWindow;
        wnd.ShowDialog();
    }
}
