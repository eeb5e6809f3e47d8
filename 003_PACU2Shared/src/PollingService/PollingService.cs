/*
 * Runs a poll loop on one background thread. Each round raises PollingExecuteEvent with fresh
 * args, reports a cleared IsExecutionSuccessful through PollingExecuteFailedEvent unless a stop is
 * pending, then waits for the interval or until Stop. Stop only signals; WaitForStop joins the
 * thread started by Start.
 */
using System;
using System.Threading;

namespace PACU2.Shared.PollingService
{
    /// <summary>
    /// A handler clears IsExecutionSuccessful to report a failed poll.
    /// </summary>
    public class PollingExecuteEventArgs : EventArgs
    {
        public bool IsExecutionSuccessful { get; set; } = true;
        public string WarningMessage { get; set; } = "";
    }

    public class PollingExecuteFailedEventArgs : EventArgs
    {
        public PollingExecuteFailedEventArgs(string warningMessage)
        {
            WarningMessage = warningMessage;
        }

        public string WarningMessage { get; }
    }

    public interface IPollingService
    {
        event EventHandler<PollingExecuteEventArgs> PollingExecuteEvent;
        event EventHandler<PollingExecuteFailedEventArgs> PollingExecuteFailedEvent;
        void Start();
        void Stop();
        void WaitForStop();
    }

    /// <summary>
    /// Raises PollingExecuteEvent on a background thread every interval. A failed poll raises
    /// PollingExecuteFailedEvent on the same thread, and polling goes on once that returns.
    /// </summary>
    public class PollingService : IPollingService
    {
        private readonly TimeSpan interval;
        /// <summary>
        /// Start resets this flag and Stop sets it. The loop's Wait returns early once it is set,
        /// so stopping never waits out a full interval.
        /// </summary>
        private readonly ManualResetEventSlim stopSignal = new ManualResetEventSlim();
        private Thread thread;

        public event EventHandler<PollingExecuteEventArgs> PollingExecuteEvent;
        public event EventHandler<PollingExecuteFailedEventArgs> PollingExecuteFailedEvent;

        public PollingService(TimeSpan interval)
        {
            this.interval = interval;
        }

        public void Start()
        {
            stopSignal.Reset();
            thread = new Thread(Poll) { IsBackground = true, Name = "Polling" };
            thread.Start();
        }

        /// <summary>
        /// May be called from a handler on the polling thread.
        /// </summary>
        public void Stop()
        {
            stopSignal.Set();
        }

        public void WaitForStop()
        {
            var current = thread;
            // The join is skipped on the polling thread itself, where it would wait forever, for
            // example when a failed-poll handler calls Stop and then WaitForStop.
            if (current != null && current != Thread.CurrentThread)
            {
                current.Join();
            }
        }

        private void Poll()
        {
            while (!stopSignal.IsSet)
            {
                var args = new PollingExecuteEventArgs();
                PollingExecuteEvent?.Invoke(this, args);
                // A failure seen after Stop was called is not reported.
                if (!args.IsExecutionSuccessful && !stopSignal.IsSet)
                {
                    PollingExecuteFailedEvent?.Invoke(this, new PollingExecuteFailedEventArgs(args.WarningMessage));
                }
                // With a 1 s interval, a Stop during this wait ends it at once, and the loop exits
                // on its next check.
                stopSignal.Wait(interval);
            }
        }
    }
}
