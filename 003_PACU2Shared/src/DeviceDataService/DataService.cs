using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace PACU2.Shared.DeviceDataService
{
    /// <summary>
    /// Base of a device's data service. While a device is open, every call runs in order on one
    /// queue thread; with no queue thread running, a call runs directly on the caller's thread.
    /// </summary>
    public abstract class DataService
    {
        protected int deviceHandle = -1;
        protected string SerialNO = "";

        private readonly object queueLock = new object();
        private BlockingCollection<Action> queue;
        private Thread queueThread;

        /// <summary>
        /// A handle of 0 or more means a device is open.
        /// </summary>
        public bool IsConnected => deviceHandle >= 0;

        public abstract int TryOpenDevice(string serialNo);
        public abstract int TryCloseDevice();
        public abstract int TryListDevice(ref string result);

        protected void StartQueueThread()
        {
            lock (queueLock)
            {
                if (queueThread != null)
                {
                    return;
                }
                var calls = new BlockingCollection<Action>();
                queue = calls;
                queueThread = new Thread(() =>
                {
                    foreach (var call in calls.GetConsumingEnumerable())
                    {
                        call();
                    }
                })
                { IsBackground = true, Name = "Device queue" };
                queueThread.Start();
            }
        }

        /// <summary>
        /// Calls already queued still run before the thread ends.
        /// </summary>
        protected void StopQueueThread()
        {
            Thread thread;
            lock (queueLock)
            {
                thread = queueThread;
                if (thread == null)
                {
                    return;
                }
                queue.CompleteAdding();
                queue = null;
                queueThread = null;
            }
            if (thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        /// <summary>
        /// Runs the call on the queue thread and returns its status; an exception is rethrown here.
        /// </summary>
        protected int Invoke(Func<int> call)
        {
            int status = 0;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            if (!Enqueue(() =>
            {
                try
                {
                    status = call();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            }))
            {
                return call();
            }
            done.Wait();
            if (error != null)
            {
                ExceptionDispatchInfo.Throw(error);
            }
            return status;
        }

        /// <summary>
        /// Queues the call and returns at once; its status and any exception are dropped.
        /// </summary>
        protected void InvokeAsync(Func<int> call)
        {
            Func<int> safeCall = () =>
            {
                try
                {
                    return call();
                }
                catch (Exception)
                {
                    return -1;
                }
            };
            if (!Enqueue(() => safeCall()))
            {
                safeCall();
            }
        }

        private bool Enqueue(Action call)
        {
            BlockingCollection<Action> calls;
            lock (queueLock)
            {
                if (queueThread == null || queueThread == Thread.CurrentThread)
                {
                    return false;
                }
                calls = queue;
            }
            try
            {
                calls.Add(call);
                return true;
            }
            catch (InvalidOperationException)
            {
                // The queue stopped meanwhile: the caller runs the call itself.
                return false;
            }
        }
    }
}
