/*
 * Runs a PollingService with a 1 ms period whose third poll reports failure. The test checks that
 * the failure reaches PollingExecuteFailedEvent on the polling thread itself, where the handler
 * can stop the service and wait for it.
 */
using PACU2.Shared.PollingService;
using System;
using System.Threading;
using Xunit;

namespace PACU2.Tests
{
    public class PollingServiceTests
    {
        [Fact]
        public void AFailedPollReachesTheFailedHandlerWhichMayStopPolling()
        {
            var polling = new PollingService(TimeSpan.FromMilliseconds(1));
            int polls = 0;
            Thread failedOn = null;
            Thread polledOn = null;
            polling.PollingExecuteEvent += (s, e) =>
            {
                polledOn = Thread.CurrentThread;
                // The third poll fails.
                if (++polls == 3)
                {
                    e.IsExecutionSuccessful = false;
                    e.WarningMessage = "lost";
                }
            };
            polling.PollingExecuteFailedEvent += (s, e) =>
            {
                Assert.Equal("lost", e.WarningMessage);
                failedOn = Thread.CurrentThread;
                polling.Stop();
                // Waiting for the stop from inside the handler, on the polling thread, has to
                // return; otherwise WaitUntil below would time out.
                polling.WaitForStop();
            };

            polling.Start();
            TestHost.WaitUntil(() => failedOn != null);
            polling.WaitForStop();

            // Exactly three polls, because stopping in the failed handler prevents a fourth.
            Assert.Equal(3, polls);
            Assert.Same(polledOn, failedOn);
            Assert.NotSame(Thread.CurrentThread, failedOn);
        }
    }
}
