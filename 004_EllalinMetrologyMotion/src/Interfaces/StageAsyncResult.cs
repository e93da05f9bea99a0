/*
 * Motion contract (Ellalin.Metrology.Motion.Interfaces): the asynchronous result of an axis or
 * stage move. The mover records each axis's Moved outcome and the overall MoveResult, then calls
 * SyncProcess once: that marks it complete, signals any waiter and runs every callback, including
 * ones appended later by callers that join a move already in progress.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ellalin.Metrology.Motion.Interfaces
{
    public class StageAsyncResult : IAsyncResult
    {
        private readonly object lockObject = new object();
        private readonly object state;
        private readonly List<AsyncCallback> callbacks = new List<AsyncCallback>();
        private readonly Dictionary<IAxisBase, MovedEventArgs> axisMoveResults = new Dictionary<IAxisBase, MovedEventArgs>();
        private ManualResetEvent waitHandle;
        private bool completed;
        private bool completedSynchronously;
        private MovedEventArgs moveResult;

        public StageAsyncResult(AsyncCallback callback, object state)
        {
            this.state = state;
            if (callback != null)
            {
                this.callbacks.Add(callback);
            }
        }

        /// <summary>
        /// The outcome of the whole move; set by the mover before SyncProcess.
        /// </summary>
        public MovedEventArgs MoveResult
        {
            get { return this.moveResult; }
            set { this.moveResult = value; }
        }

        /// <summary>
        /// The outcome of each axis that has reported, keyed by axis.
        /// </summary>
        public Dictionary<IAxisBase, MovedEventArgs> AxisMoveResults
        {
            get { return this.axisMoveResults; }
        }

        public void AddMoveResult(IAxisBase axis, MovedEventArgs result)
        {
            lock (((System.Collections.ICollection)this.axisMoveResults).SyncRoot)
            {
                this.axisMoveResults[axis] = result;
            }
        }

        /// <summary>
        /// Adds a callback to run on completion; runs it at once when already complete.
        /// </summary>
        public void AppendCallback(AsyncCallback callback)
        {
            if (callback == null)
            {
                return;
            }

            bool runNow;
            lock (this.lockObject)
            {
                runNow = this.completed;
                if (!runNow)
                {
                    this.callbacks.Add(callback);
                }
            }

            if (runNow)
            {
                callback(this);
            }
        }

        /// <summary>
        /// Completes the result: signals waiters, then runs the callbacks outside the lock.
        /// </summary>
        public void SyncProcess(bool sync)
        {
            AsyncCallback[] toRun;
            lock (this.lockObject)
            {
                this.completed = true;
                this.completedSynchronously = sync;
                if (this.waitHandle != null)
                {
                    this.waitHandle.Set();
                }

                toRun = this.callbacks.ToArray();
                this.callbacks.Clear();
            }

            foreach (AsyncCallback callback in toRun)
            {
                callback(this);
            }
        }

        public object AsyncState
        {
            get { return this.state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (this.lockObject)
                {
                    if (this.waitHandle == null)
                    {
                        this.waitHandle = new ManualResetEvent(this.completed);
                    }
                }

                return this.waitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get { return this.completedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return this.completed; }
        }
    }
}
