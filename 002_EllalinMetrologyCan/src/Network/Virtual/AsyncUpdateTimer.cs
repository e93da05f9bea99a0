/*
 * Drives a repeating update notification from a dedicated background thread whose period is set
 * through TimeInterval. A positive interval signals a manual-reset event that keeps the thread
 * looping: it raises AsyncUpdateOccured, then sleeps for the interval in milliseconds. An interval
 * of zero or below clears the event, so the thread blocks at its next wait. Handlers run on the
 * timer thread. Dispose ends the loop through an exit flag and a final signal.
 */
using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    internal class AsyncUpdateTimer : IDisposable
    {
        private int timeInterval;
        private System.Threading.Thread intervalThread;       
        private System.Threading.ManualResetEvent intervalEvent;
        /// <summary>
        /// Read by the thread right after each wait, which is why Dispose sets it before signalling
        /// the event.
        /// </summary>
        private bool exiting;
        private bool isDisposed;

        public AsyncUpdateTimer()
        {
            intervalEvent = new System.Threading.ManualResetEvent(false);
            System.Threading.ThreadStart threadStart = new System.Threading.ThreadStart(this.AsyncUpdateThread);
            intervalThread = new System.Threading.Thread(threadStart);
            intervalThread.Name = "AsyncUpdate";
            intervalThread.IsBackground = true;
            intervalThread.Start();
        }

        private void AsyncUpdateThread()
        {
            try
            {
                while (intervalEvent.WaitOne())
                {
                    if (exiting)
                    {
                        break;
                    }
                    OnAsyncUpdateOccured(System.EventArgs.Empty);
                    // The sleep comes after the notification, so the first update fires as soon as
                    // the interval turns positive. The gap between updates is the interval plus
                    // the time the handlers take.
                    System.Threading.Thread.Sleep(Math.Max(0, timeInterval));
                }
            }
            catch (Exception)
            {
            }
        }

        public int TimeInterval
        {
            get { return timeInterval; }
            set 
            {
                // Stored before the event is set or reset so that the running thread sleeps with
                // the new value. For example, changing 50 to 200 while the thread is asleep takes
                // effect after the current 50 ms sleep ends.
                timeInterval = value; 
                if (value > 0)
                {
                    intervalEvent.Set();
                }
                else
                {
                    intervalEvent.Reset();
                }
            }
        }

        private void OnAsyncUpdateOccured(EventArgs e)
        {
            if (asyncUpdateOccured != null)
            {
                asyncUpdateOccured(this, e);
            }
        }

        private EventHandler asyncUpdateOccured;
        /// <summary>
        /// Event-based notification of an elapsed update interval.
        /// </summary>
        public event EventHandler AsyncUpdateOccured
        {
            add
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                do
                {
                    prevHandler = this.asyncUpdateOccured;
                    // Retries the combine until no other thread has replaced the handler field
                    // between the read and the compare-exchange. Concurrent subscribers therefore
                    // do not overwrite each other.
                    newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.asyncUpdateOccured, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                do
                {
                    prevHandler = this.asyncUpdateOccured;
                    newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.asyncUpdateOccured, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Disposing resource
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            lock (this)
            {
                if (!isDisposed)
                {
                    if (disposeManagedResources)
                    {
                        this.exiting = true;
                        this.intervalEvent.Set();
                        // Waits up to 1000 ms. If the thread is still sleeping, Interrupt wakes
                        // it, and the exception it raises is swallowed by the thread method's
                        // catch block.
                        bool terminated = this.intervalThread.Join(1000);
                        if (!terminated)
                        {
                            this.intervalThread.Interrupt();
                        }
                        this.intervalEvent.Close();
                    }
                    isDisposed = true;
                }
            }
            return;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed before cleanup runs. The isDisposed flag makes any later
            // Dispose call do nothing.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AsyncUpdateTimer()
        {
            Dispose(false);
        }

    }
}
