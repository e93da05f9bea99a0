/*
 * Raises SyncProduced repeatedly on its own background thread, at a rate set through SyncInterval.
 * The thread waits on a manual-reset event. The interval setter signals that event for positive
 * values and clears it otherwise, so a positive interval starts a loop that raises the event and
 * then sleeps. Handlers run on that thread, not on the caller's. Dispose sets an exit flag, wakes
 * the thread and waits for it to finish.
 */
using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    /// <summary>
    /// SYNC_OBJ
    /// </summary>
    public class SyncProducer : IDisposable
    {
        private int syncInterval;
        private System.Threading.Thread intervalThread;
        private System.Threading.ManualResetEvent intervalEvent;
        /// <summary>
        /// Set only by Dispose, before it signals the event, so the woken thread breaks out of the
        /// loop instead of raising one more notification.
        /// </summary>
        private bool exiting;
        private bool isDisposed;

        public SyncProducer()
        {
            intervalEvent = new System.Threading.ManualResetEvent(false);
            System.Threading.ThreadStart threadStart = new System.Threading.ThreadStart(this.SyncProducerThread);
            intervalThread = new System.Threading.Thread(threadStart);
            intervalThread.Name = "SyncProducer";
            intervalThread.IsBackground = true;
            intervalThread.Start();
        }

        private void SyncProducerThread()
        {
            try
            {
                // Because the event is manual-reset it stays signalled, so the wait returns at
                // once on every pass. For example, with SyncInterval at 100 a notification goes
                // out about every 100 ms plus handler time, until the interval is set to zero or
                // below.
                while (intervalEvent.WaitOne())
                {
                    if (exiting)
                    {
                        break;
                    }
                    try
                    {
                        OnSyncOccured(EventArgs.Empty);
                    }
                    catch (System.Threading.ThreadInterruptedException)
                    {
                        throw;
                    }
                    catch (Exception)
                    {
                    }
                    System.Threading.Thread.Sleep(Math.Max(0, syncInterval));
                }
            }
            catch (Exception)
            {
            }
        }

        public int SyncInterval
        {
            get { return syncInterval; }
            set
            {
                // The value is stored before the event changes, so the next sleep uses it. Setting
                // zero does not cut short a sleep in progress; the thread stops at its next wait.
                syncInterval = value;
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

        private void OnSyncOccured(EventArgs e)
        {
            if (syncProduced != null)
            {
                syncProduced(this, e);
            }
        }

        private EventHandler syncProduced;
        /// <summary>
        /// Event-based notification of a produced SYNC-object.
        /// </summary>
        public event EventHandler SyncProduced
        {
            add
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                do
                {
                    prevHandler = this.syncProduced;
                    // Lock-free add: the combined delegate is swapped in only if the field still
                    // holds the delegate read above; otherwise the loop rereads and tries again.
                    newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.syncProduced, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler prevHandler;
                EventHandler newHandler;
                do
                {
                    prevHandler = this.syncProduced;
                    newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.syncProduced, newHandler, prevHandler) != prevHandler);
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
                        // Allows one second for the thread to leave its loop. A thread still
                        // inside a longer sleep is woken by Interrupt, and the catch-all in the
                        // thread method absorbs the resulting exception.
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
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~SyncProducer()
        {
            Dispose(false);
        }
    }
}
