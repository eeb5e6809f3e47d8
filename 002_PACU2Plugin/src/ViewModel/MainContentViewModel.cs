/*
 * View model for the main device panel. Its constructor sets up a log file per serial number and
 * reads the device status and version info once. It then subscribes to status, connect and option
 * events and starts polling at 10 ms, which refreshes every bound property from the data service.
 * When polling fails, it shows an alert and retries the connection once per second on a background
 * task, while the failure handler blocks on a wait handle. A disconnect event removes the
 * subscriptions and stops polling.
 */
using Microsoft.Win32;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using PACU2.Plugin.Localization;
using PACU2.Plugin.Model;
using PACU2.Plugin.View;
using PACU2.Shared;
using PACU2.Shared.Event;
using PACU2.Shared.Interfaces;
using PACU2.Shared.PollingService;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using static PACU2.Plugin.Localization.PluginLocalizationKey;

namespace PACU2.Plugin.ViewModel
{
    public class MainContentViewModel : BindableBase
    {
        /// <summary>
        /// Each setter returns early on an unchanged value, so frequent polling raises change
        /// notifications only for values that moved.
        /// </summary>
        public string StatusString { get => statusString; set { if (statusString == value) return; SetProperty(ref statusString, value); } }
        private string statusString = string.Empty;

        public float InletHumidity { get => inletHumidity; set { if (inletHumidity == value) return; SetProperty(ref inletHumidity, value); } }
        private float inletHumidity;

        public float OutletHumidity { get => outletHumidity; set { if (outletHumidity == value) return; SetProperty(ref outletHumidity, value); } }
        private float outletHumidity;

        public int Filter1Time { get => filter1Time; set { if (filter1Time == value) return; SetProperty(ref filter1Time, value); } }
        private int filter1Time;

        public int Filter2Time { get => filter2Time; set { if (filter2Time == value) return; SetProperty(ref filter2Time, value); } }
        private int filter2Time;

        /// <summary>
        /// Holds the pump intensity read from the device, rounded to one decimal; unlike
        /// PowerIntensity it never writes to the device, so polling cannot echo values back to the
        /// pump.
        /// </summary>
        public float PowerIntensityDisplay
        {
            get => powerIntensityDisplay;
            set
            {
                float roundedValue = (float)Math.Round(value, 1);
                if (powerIntensityDisplay == roundedValue) return;
                SetProperty(ref powerIntensityDisplay, roundedValue);
            }
        }
        private float powerIntensityDisplay = 0.1f;

        /// <summary>
        /// A UI change is rounded to one decimal and sent to the pump only when the rounded value
        /// differs; 0.44 and 0.36 both become 0.4, so neither makes a call while 0.4 is current.
        /// </summary>
        public float PowerIntensity
        {
            get => powerIntensity;
            set
            {
                float val = (float)Math.Round(value, 1);
                if (powerIntensity == val) return;
                SetProperty(ref powerIntensity, val);
                dataService.SetPumpIntensity(val);
            }
        }
        private float powerIntensity = 0.1f;

        public int BoardTemperature { get => boardTemperature; set { if (boardTemperature == value) return; SetProperty(ref boardTemperature, value); } }
        private int boardTemperature;

        public int BoardHumidity { get => boardHumidity; set { if (boardHumidity == value) return; SetProperty(ref boardHumidity, value); } }
        private int boardHumidity;

        /// <summary>
        /// Publishing OptionUpdateEvent keeps an open option view in step when polling reads a new
        /// dark-mode value.
        /// </summary>
        public bool IsDarkMode
        {
            get => isDarkMode;
            set
            {
                if (isDarkMode == value) return;
                SetProperty(ref isDarkMode, value);
                eventAggregator.GetEvent<OptionUpdateEvent>().Publish(value);
            }
        }
        private bool isDarkMode;

        /// <summary>
        /// Setting the kind also refreshes StatusIcon with the localized text for that key.
        /// </summary>
        public PluginLocalizationKey StatusIconKind
        {
            get => statusIconKind;
            set
            {
                if (statusIconKind == value) return;
                SetProperty(ref statusIconKind, value);
                StatusIcon = localizationService.GetLocalizationString(value);
            }
        }

        private PluginLocalizationKey statusIconKind = PluginLocalizationKey.StatusReady;

        public string StatusIcon { get => statusIcon; set { if (statusIcon == value) return; SetProperty(ref statusIcon, value); } }
        /// <summary>
        /// Depends on the static localizationService below, which is initialised before any
        /// instance exists.
        /// </summary>
        private string statusIcon = localizationService.GetLocalizationString(PluginLocalizationKey.StatusReady);

        public bool IsConnected { get => isConnected; set { if (isConnected == value) return; SetProperty(ref isConnected, value); } }
        private bool isConnected = true;

        private static PluginLocalizationService localizationService = PluginLocalizationService.GetInstance();
        private static IEventAggregator eventAggregator = ContainerLocator.Container.Resolve<IEventAggregator>();

        private PACU2DataService dataService;
        private IPollingService pollingService;
        private ICommonServices commonServices;

        /// <summary>
        /// isClosed is set by a disconnect that arrives while a reconnect is pending.
        /// isReconnectionFailed is set when a reconnect ends with neither success nor disconnect,
        /// and it changes how the later teardown runs.
        /// </summary>
        private bool isClosed;
        private bool isReconnectionFailed;
        /// <summary>
        /// Both are replaced on each polling failure, and the disconnect handler signals them to
        /// end a pending reconnect.
        /// </summary>
        private CancellationTokenSource cts;
        private ManualResetEvent manualResetEvent;

        private bool inletHumidityFailure;
        private bool outletHumidityFailure;
        private bool pumpFailure;
        private bool outletHumidityWarning;


        public MainContentViewModel(PACU2DataService dataService)
        {
            // The target and the rule share the serial number as their name, so a logger fetched
            // by that name writes every level to its own file under local application data. At
            // most one archive file is kept, for up to seven days, and Final keeps later rules
            // from also handling those messages.
            var target = new FileTarget(ThorlabsProduct.SerialNo)
            {
                FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), $@"Thorlabs\PACU2\{ThorlabsProduct.SerialNo}.txt"),
                MaxArchiveDays = 7,
                MaxArchiveFiles = 1
            };

            var rule = new LoggingRule(ThorlabsProduct.SerialNo, LogLevel.Trace, LogLevel.Off, target)
            {
                Final = true,
                RuleName = ThorlabsProduct.SerialNo
            };

            LogManager.Configuration.AddRule(rule);
            // Makes loggers created earlier pick up the new rule.
            LogManager.ReconfigExistingLoggers();

            this.dataService = dataService;
            commonServices = ContainerLocator.Container.Resolve<ICommonServices>();

            // The first read runs before any subscription or polling; a failure is rethrown as a
            // new Exception carrying only the message, so no view model is created.
            try
            {
                UpdateStatus();
                GetFWHWInfo();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            // Sets the backing field directly so the value read from the device is shown without
            // being sent back to the pump, then notifies the view.
            powerIntensity = PowerIntensityDisplay;
            OnPropertyChanged(new PropertyChangedEventArgs("PowerIntensity"));

            eventAggregator.GetEvent<UpdateStatusEvent>().Subscribe(OnStatusChange);
            eventAggregator.GetEvent<ConnectDeviceEvent>().Subscribe(ConnectDeviceExecute);
            eventAggregator.GetEvent<OptionLoadEvent>().Subscribe(PassOptionView);

            pollingService = new PollingService(TimeSpan.FromMilliseconds(10));
            pollingService.PollingExecuteEvent += PollingExecuteEvent;
            pollingService.PollingExecuteFailedEvent += PollingService_PollingExecuteFailedEvent;
            pollingService.Start();
        }

        private void GetFWHWInfo()
        {
            // Splits the info on spaces, and each word containing HW or FW gives its first dotted
            // number; a word HW1.2.3 would set 1.2.3. A word with a marker but no digits sets an
            // empty version.
            var result = dataService.GetFWHWInfo().Split(" ");
            for (int i = 0; i < result.Length; i++)
            {
                int hwIndex = result[i].IndexOf("HW");
                int fwIndex = result[i].IndexOf("FW");
                if (hwIndex != -1)
                {
                    string pattern = @"\d+([.]\d+)*";
                    ThorlabsProduct.HardwareVersion = Regex.Match(result[i], pattern).Value;
                }
                if (fwIndex != -1)
                {
                    string pattern = @"\d+([.]\d+)*";
                    ThorlabsProduct.FirmwareVersion = Regex.Match(result[i], pattern).Value;
                }
            }
        }

        private void ConnectDeviceExecute(DeviceStatus obj)
        {
            // Connect events are ignored; only Disconnect leads to teardown.
            if (obj.State == ConnectState.Disconnect)
            {
                // With a reconnect still pending, this marks the close, releases the failure
                // handler's wait and cancels the retry loop.
                if (!isReconnectionFailed)
                {
                    isClosed = true;
                    manualResetEvent?.Set();
                    cts?.Cancel();
                }

                // The handlers are removed before stopping, so no later callback reaches this
                // instance.
                pollingService.PollingExecuteFailedEvent -= PollingService_PollingExecuteFailedEvent;
                pollingService.PollingExecuteEvent -= PollingExecuteEvent;
                pollingService.Stop();

                eventAggregator.GetEvent<ConnectDeviceEvent>().Unsubscribe(ConnectDeviceExecute);
                eventAggregator.GetEvent<UpdateStatusEvent>().Unsubscribe(OnStatusChange);
                eventAggregator.GetEvent<OptionLoadEvent>().Unsubscribe(PassOptionView);

                if (!isReconnectionFailed)
                {
                    pollingService.WaitForStop();
                }
            }
        }

        /// <summary>
        /// Re-reads the localized icon and message text for the current status kind and flags.
        /// </summary>
        private void OnStatusChange(string status)
        {
            StatusIcon = localizationService.GetLocalizationString(StatusIconKind);
            UpdateStatusString();
        }
        private void PollingExecuteEvent(object sender, PollingExecuteEventArgs e)
        {
            try
            {
                // The exception is logged in full, and the run is marked unsuccessful with its
                // message instead of letting it escape.
                UpdateStatus();
            }
            catch (Exception ex)
            {
                LogManager.GetLogger(ThorlabsProduct.SerialNo).Error(ex.ToString());
                e.IsExecutionSuccessful = false;
                e.WarningMessage = ex.Message;
            }
        }

        private void PassOptionView()
        {
            var page = new OptionView()
            {
                DataContext = new OptionViewModel(IsDarkMode, dataService)
            };
            eventAggregator.GetEvent<OptionSettingEvent>().Publish(page);
        }

        /// <summary>
        /// Blocks its caller at WaitOne until manualResetEvent is set, which the disconnect handler
        /// does and the alert service is handed. Meanwhile a background task retries the
        /// connection.
        /// </summary>
        private void PollingService_PollingExecuteFailedEvent(object sender, PollingExecuteFailedEventArgs e)
        {
            // Fresh instances on each failure, because the previous ones were cancelled or set;
            // those are released first.
            cts?.Dispose();
            manualResetEvent?.Dispose();
            cts = new CancellationTokenSource();
            manualResetEvent = new ManualResetEvent(false);
            // True marks a reconnect in progress; false is published at the end whatever the
            // outcome.
            eventAggregator.GetEvent<ReconnectDeviceEvent>().Publish(true);
            StatusIconKind = StatusDisconnect;
            StatusString = "";
            IsConnected = false;
            bool isSuccess = false;

            var alertMessageTitle = localizationService.GetLocalizationString(AlertMessageTitle);
            var alertMessageContent1 = localizationService.GetLocalizationString(AlertMessageContent1);
            var alertMessageContent2 = localizationService.GetLocalizationString(AlertMessageContent2);
            // The alert is keyed by serial number and the name Polling, the same keys used to
            // close it later.
            var alertMessage = ContainerLocator.Container.Resolve<IAlertService>().ShowMessage(ThorlabsProduct.SerialNo, "Polling", ThorlabsProduct.SerialNo + alertMessageTitle, alertMessageContent1, manualResetEvent);

            Task.Run(() =>
            {
                int count = 0;
                while (!cts.IsCancellationRequested)
                {
                    count++;
                    // The attempt count is formatted into the content text, so the third pass
                    // shows 3.
                    alertMessage.Content = string.Format(alertMessageContent2, count);

                    // On success the loop ends with isSuccess set and the connected flag restored.
                    if (commonServices.ReconnectDevice(ThorlabsProduct.SerialNo) == PACU2DataService.SUCCESS)
                    {
                        LogManager.GetLogger(ThorlabsProduct.SerialNo).Info($"Reconnect after {count} attempt(s).");
                        isSuccess = true;
                        IsConnected = true;
                        break;
                    }
                    // Waits one second between attempts; cancelling the token ends the loop at its
                    // next check.
                    Thread.Sleep(1000);
                }
                ContainerLocator.Container.Resolve<IAlertService>().Close(ThorlabsProduct.SerialNo, "Polling");
            }, cts.Token);

            // The task is not awaited, and only the wait handle ends this wait; cts.Cancel then
            // stops the retry loop if it is still running.
            manualResetEvent.WaitOne();
            ContainerLocator.Container.Resolve<IAlertService>().Close(ThorlabsProduct.SerialNo, "Polling");
            cts.Cancel();

            // With neither success nor a disconnect the reconnect counts as failed, so the later
            // disconnect skips signalling and skips waiting for polling to stop.
            if (!isSuccess && !isClosed)
            {
                isReconnectionFailed = true;
                eventAggregator.GetEvent<StopReconnectionEvent>().Publish();
            }
            eventAggregator.GetEvent<ReconnectDeviceEvent>().Publish(false);
        }

        /// <summary>
        /// Request the status of the device via the SDK and update the UI
        /// </summary>
        private void UpdateStatus()
        {
            // Each getter reads the device; a throw from any of them ends the sequence, and the
            // later values keep their previous state.
            InletHumidity = dataService.GetInletHumidity();
            OutletHumidity = dataService.GetOutletHumidity();
            Filter1Time = dataService.GetFilter1Time();
            Filter2Time = dataService.GetFilter2Time();
            BoardTemperature = dataService.GetBoardTemperature();
            BoardHumidity = dataService.GetBoardHumidity();
            IsDarkMode = Convert.ToBoolean(dataService.GetDarkMode());
            PowerIntensityDisplay = dataService.GetPumpIntensity();
            UpdateStatusBar(dataService.IsOutletHumidityHigh(), dataService.GetStatus());
        }

        /// <summary>
        /// Each tuple item and the warning count as true when nonzero. Any failure gives Error,
        /// otherwise high outlet humidity gives Warning, otherwise Ready; items (0,1,0) with
        /// warning 1 still give Error.
        /// </summary>
        private void UpdateStatusBar(int isOutletHumidityHigh, Tuple<int, int, int> failureStatus)
        {
            inletHumidityFailure = Convert.ToBoolean(failureStatus.Item1);
            outletHumidityFailure = Convert.ToBoolean(failureStatus.Item2);
            pumpFailure = Convert.ToBoolean(failureStatus.Item3);
            bool isFailure = inletHumidityFailure || outletHumidityFailure || pumpFailure;
            outletHumidityWarning = Convert.ToBoolean(isOutletHumidityHigh);

            if (isFailure)
            {
                StatusIconKind = StatusError;
            }
            else
            {
                if (outletHumidityWarning)
                {
                    StatusIconKind = StatusWarning;
                }
                else
                {
                    StatusIconKind = StatusReady;
                }
            }
            UpdateStatusString();
        }

        private void UpdateStatusString()
        {
            // Joins the localized messages in a fixed order with no separator; with no flags set,
            // the status text becomes empty.
            string result = "";
            if (inletHumidityFailure)
            {
                result += localizationService.GetLocalizationString(InletHumidityFailure);
            }
            if (outletHumidityFailure)
            {
                result += localizationService.GetLocalizationString(OutletHumidityFailure);
            }
            if (pumpFailure)
            {
                result += localizationService.GetLocalizationString(PumpFailure);
            }
            if (outletHumidityWarning)
            {
                result += localizationService.GetLocalizationString(OutletHumidityHigh);
            }

            StatusString = result;
        }
    }
}
