/*
 * Carries the outcome of a lift pin raise or lower operation back to a caller that either waits or
 * supplies a callback. The motion code creates it with the callback and state, sets Error, then
 * calls SyncProcess once. SyncProcess marks it complete, signals any wait handle, and runs the
 * callback. Callbacks and waiters see whatever Error holds at that moment, so Error must be set
 * first. The wait handle is created only on demand and is closed by Dispose.
 */
using System;
using System.Threading;

namespace Ellalin.Metrology.Motion.Acs
{
    /// <summary>
    /// Provides a simple implementation of IAsyncResult for use in
    /// transferring results back from an asynchronous lift pin implementation.
    /// </summary>
    public class AcsLiftPinsAsyncResult : IAsyncResult, IDisposable
    {
        #region Data Members

        /// <summary>
        /// Synchronization object for protecting operations pertaining to the
        /// operation being completed.
        /// </summary>
        private readonly object lockObject = new object();

        /// <summary>
        /// Optionally instantiated wait event for this asyncronous operation.
        /// </summary>
        private ManualResetEvent waitHandle;

        /// <summary>
        /// The asyncronous operation completed synchronously.
        /// </summary>
        private bool completedSynchronously;

        /// <summary>
        /// Asyncronous operation has completed.
        /// </summary>
        private bool completed;

        /// <summary>
        /// The callback to invoke when the pins are lowered/raised.
        /// </summary>
        private readonly AsyncCallback callback;

        /// <summary>
        /// The user's state object.
        /// </summary>
        private readonly object state;

        /// <summary>
        /// Starts as Unknown and changes only through the internal Error setter; reads and writes
        /// are not taken under lockObject.
        /// </summary>
        private AcsLiftPinError error;

        #endregion Data Members

        #region Constructors

        internal AcsLiftPinsAsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            this.state = state;
            this.error = AcsLiftPinError.Unknown;
        }

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        /// Called when the asynchronous operation has completed.
        /// </summary>
        /// <param name="sync">
        /// True if the asynchronous operation completed synchronously.
        /// </param>
        internal void SyncProcess(bool sync)
        {
            // Shares the lock with the AsyncWaitHandle getter so no signal is lost. Either the
            // handle already exists and is Set here, or it is created later and starts signaled
            // because completed is already true.
            lock (lockObject)
            {
                completed = true;
                completedSynchronously = sync;
                if (waitHandle != null)
                {
                    waitHandle.Set();
                }
            }

            // Runs outside the lock, on the thread that called SyncProcess, so a callback that
            // reads AsyncWaitHandle does not contend with a held lock.
            if (callback != null)
            {
                callback(this);
            }
        }

        #endregion Event Handlers

        #region IAsyncResult Members

        /// <summary>
        /// A user-supplied object that distinguishes this individual asynchronous
        /// request from other requests.
        /// </summary>
        public object AsyncState
        {
            get { return state; }
        }

        /// <summary>
        /// A <see cref="T:System.Threading.WaitHandle"/> that is used to wait for an asynchronous operation to complete.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Threading.WaitHandle"/> that is used to wait for an asynchronous operation to complete.
        /// </returns>
        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (lockObject)
                {
                    // The initial state mirrors completed. A handle first requested after
                    // SyncProcess starts signaled, so WaitOne returns at once instead of blocking
                    // forever.
                    if (waitHandle == null) waitHandle = new ManualResetEvent(completed);
                }

                // Once created, the handle is never replaced, so returning it outside the lock
                // gives every caller the same event.
                return waitHandle;
            }
        }

        /// <summary>
        /// A value that indicates whether the asynchronous operation completed
        /// synchronously.
        /// </summary>
        public bool CompletedSynchronously
        {
            get { return completedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return completed; }
        }

        #endregion IAsyncResult Members

        public AcsLiftPinError Error
        {
            get { return this.error; }

            internal set { this.error = value; }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposeManaged)
        {
            if (disposeManaged)
            {
                // The handle is null if no caller ever read AsyncWaitHandle. The finalizer passes
                // false, so it never reaches this close.
                if (waitHandle != null)
                {
                    waitHandle.Close();
                }
            }
        }

        ~AcsLiftPinsAsyncResult()
        {
            Dispose(false);
        }

        #endregion IDisposable Members
    }
}
