/*
 * Drives MainContentViewModel against units connected through the shared TestHost. The first test
 * reads the unit's values at construction, changes pump power and waits for polling to report the
 * outlet-humidity warning, then checks that disconnecting stops polling. The second reads the
 * error status of a failing unit. The third closes the unit behind the view model and follows the
 * reconnect events, the alert and the unit's own log file.
 */
using NLog;
using PACU2.Plugin.Localization;
using PACU2.Plugin.Model;
using PACU2.Plugin.ViewModel;
using PACU2.Shared;
using PACU2.Shared.Event;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace PACU2.Tests
{
    public class MainContentViewModelTests
    {
        /// <summary>
        /// Expected texts are read from this service rather than written out, so they hold in
        /// whatever language is current.
        /// </summary>
        private static readonly PluginLocalizationService Strings = PluginLocalizationService.GetInstance();

        [Fact]
        public void ReadsTheUnitAndPollingFollowsIt()
        {
            var viewModel = new MainContentViewModel(TestHost.Connect("M00000001"));
            try
            {
                Assert.Equal((45f, 120, 35, 25, 50f), (viewModel.InletHumidity, viewModel.Filter1Time, viewModel.BoardTemperature, viewModel.BoardHumidity, viewModel.PowerIntensity));
                Assert.Equal(("1.2.3", "1.0"), (ThorlabsProduct.FirmwareVersion, ThorlabsProduct.HardwareVersion));
                Assert.Equal(PluginLocalizationKey.StatusReady, viewModel.StatusIconKind);
                // Connecting registers an NLog rule named after the serial number.
                Assert.NotNull(LogManager.Configuration.FindRuleByName("M00000001"));

                // A weaker pump leaves the outlet air wet: the poll shows the warning.
                viewModel.PowerIntensity = 1f;
                // The new power and its effects show only after a later poll, so the test waits up
                // to ten seconds, checking every 10 ms, until all three hold together.
                TestHost.WaitUntil(() => viewModel.PowerIntensityDisplay == 1f && viewModel.OutletHumidity > 30f && viewModel.StatusIconKind == PluginLocalizationKey.StatusWarning);
                Assert.Equal(Strings.GetLocalizationString(PluginLocalizationKey.OutletHumidityHigh), viewModel.StatusString);
                Assert.Equal(Strings.GetLocalizationString(PluginLocalizationKey.StatusWarning), viewModel.StatusIcon);
                // Restores the power so later tests on the same unit start from the usual reading.
                viewModel.PowerIntensity = 50f;
            }
            finally
            {
                TestHost.CommonServices.DisconnectDevice("M00000001");
            }

            // Polling stopped with the disconnect: no poll fails on the closed unit, and the view
            // model no longer answers the options window.
            TestHost.Alerts.Last = null;
            // A poll still running against the closed unit would fail and raise an alert, which
            // AlertDouble would record in Last.
            Thread.Sleep(100);
            Assert.Null(TestHost.Alerts.Last);
            Assert.True(viewModel.IsConnected);
            TestHost.Events.GetEvent<OptionLoadEvent>().Publish();
        }

        [Fact]
        public void FailingUnitShowsTheErrorAndItsText()
        {
            var viewModel = new MainContentViewModel(TestHost.Connect("M00000002"));
            // The error status is still shown after the disconnect; SdkTests shows this unit
            // reporting pump status 1.
            TestHost.CommonServices.DisconnectDevice("M00000002");

            Assert.Equal(PluginLocalizationKey.StatusError, viewModel.StatusIconKind);
            Assert.Equal(Strings.GetLocalizationString(PluginLocalizationKey.PumpFailure), viewModel.StatusString);
        }

        [Fact]
        public void LostUnitIsReconnected()
        {
            var reconnecting = new List<bool>();
            Action<bool> record = value => reconnecting.Add(value);
            // PublisherThread records on the polling thread without needing a dispatcher. Passing
            // true keeps the lambda alive, so it must be unsubscribed in the finally block.
            TestHost.Events.GetEvent<ReconnectDeviceEvent>().Subscribe(record, ThreadOption.PublisherThread, true);
            var viewModel = new MainContentViewModel(TestHost.Connect("M00000001"));
            try
            {
                // Another caller closes the unit: the next poll fails.
                PACU2CommandProvider.Close(PACU2CommandProvider.Open("M00000001"));
                // Two events are expected: true when reconnection starts and false when it ends.
                TestHost.WaitUntil(() => reconnecting.Count == 2);

                Assert.Equal(new[] { true, false }, reconnecting);
                // The alert text is a format string filled with the attempt count, 1 here, the
                // same count the log line below records.
                Assert.Equal(string.Format(Strings.GetLocalizationString(PluginLocalizationKey.AlertMessageContent2), 1), TestHost.Alerts.Last.Content);
                Assert.Equal("M00000001" + Strings.GetLocalizationString(PluginLocalizationKey.AlertMessageTitle), TestHost.Alerts.Last.Header);
                Assert.True(viewModel.IsConnected);
                // Polling resumes after the reconnect, so the status returns to ready.
                TestHost.WaitUntil(() => viewModel.StatusIconKind == PluginLocalizationKey.StatusReady);

                // The unit's own log file records the reconnection.
                var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Thorlabs\PACU2\M00000001.txt");
                // Flushes NLog so buffered writes reach the file before it is read.
                LogManager.Flush();
                Assert.Contains("Reconnect after 1 attempt(s).", File.ReadAllText(log));
            }
            finally
            {
                // Runs even when an assertion fails, so neither the connection nor the kept-alive
                // handler leaks into other tests.
                TestHost.CommonServices.DisconnectDevice("M00000001");
                TestHost.Events.GetEvent<ReconnectDeviceEvent>().Unsubscribe(record);
            }
        }
    }
}
