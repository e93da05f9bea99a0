namespace Ellalin.Metrology.Common
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Threading;

    /// <summary>
    /// An IAsyncResult for Begin/End operation pairs. The operation calls SetAsCompleted once it
    /// has finished (with the exception it ended with, or null); that marks the result complete,
    /// signals the wait handle and calls the callback. EndInvoke waits for completion and rethrows
    /// the stored exception. Only the first SetAsCompleted counts; later calls are ignored.
    /// </summary>
    public class AsyncResult : IAsyncResult
    {
        private readonly AsyncCallback asyncCallback;
        private readonly object asyncState;
        private readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        private readonly object syncRoot = new object();
        private bool isCompleted;
        private bool completedSynchronously;
        private Exception exception;

        /// <summary>
        /// Initializes a new result with the callback to call on completion and the caller's state.
        /// </summary>
        public AsyncResult(AsyncCallback asyncCallback, object state)
        {
            this.asyncCallback = asyncCallback;
            this.asyncState = state;
        }

        /// <summary>Gets the state object passed to the constructor.</summary>
        public object AsyncState
        {
            get { return this.asyncState; }
        }

        /// <summary>Gets the handle that is signalled on completion.</summary>
        public WaitHandle AsyncWaitHandle
        {
            get { return this.waitHandle; }
        }

        /// <summary>Gets whether the operation completed on the calling thread.</summary>
        public bool CompletedSynchronously
        {
            get { lock (this.syncRoot) { return this.completedSynchronously; } }
        }

        /// <summary>Gets whether the operation has completed.</summary>
        public bool IsCompleted
        {
            get { lock (this.syncRoot) { return this.isCompleted; } }
        }

        /// <summary>
        /// Marks the operation complete with the exception it ended with (null on success), signals
        /// the wait handle and calls the callback. Calls after the first are ignored.
        /// </summary>
        public void SetAsCompleted(Exception exception, bool completedSynchronously)
        {
            lock (this.syncRoot)
            {
                if (this.isCompleted)
                {
                    return;
                }

                this.exception = exception;
                this.completedSynchronously = completedSynchronously;
                this.isCompleted = true;
            }

            this.waitHandle.Set();

            if (this.asyncCallback != null)
            {
                this.asyncCallback(this);
            }
        }

        /// <summary>
        /// Waits until the operation completes and rethrows the exception it ended with.
        /// </summary>
        public void EndInvoke()
        {
            this.waitHandle.WaitOne();
            this.ThrowIfFailed();
        }

        /// <summary>
        /// Waits up to the given number of milliseconds (Timeout.Infinite waits without limit).
        /// completed tells whether the operation finished in time; if it did and ended with an
        /// exception, that exception is rethrown.
        /// </summary>
        public void EndInvoke(int millisecondsTimeout, out bool completed)
        {
            completed = this.waitHandle.WaitOne(millisecondsTimeout, false);
            if (completed)
            {
                this.ThrowIfFailed();
            }
        }

        private void ThrowIfFailed()
        {
            Exception failure;
            lock (this.syncRoot)
            {
                failure = this.exception;
            }

            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }
    }
}
