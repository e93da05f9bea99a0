/*
 * Reports the outcome of a background axis move through the standard IAsyncResult pattern. The
 * background code calls SyncProcess once the move ends. That call marks the result completed,
 * signals any wait handle already handed out, and then runs the caller's callback. The wait handle
 * is created only when first requested. A lock keeps its creation and the completion signal from
 * racing. Dispose closes the handle if one was created.
 */
using System;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    public class AxisAsyncResult : IAsyncResult, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Callback and state are fixed here and never change, so reading them later needs no lock.
        /// </summary>
        internal AxisAsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            this.state = state;
        }

        #endregion

        #region Private fields

        private readonly object lockObject = new object(); //to lock whole object	
        private System.Threading.ManualResetEvent waitHandle; //event for waiting in EndXXX method
        private bool completedSynchronously;  //the reason that async call completed with that value (sync)
        private bool completed; //determines if async call has been completed or not                                       
        private readonly AsyncCallback callback; //callback function to help us make the async method call
        private readonly object state; // passed in state object
        private MovedEventArgs moveResults;

        #endregion

        #region Internal methods

        /// <summary>
        /// Process the async call
        /// </summary>
        /// <param name="sync">did it succeed or fail synchronously</param>
        internal void SyncProcess(bool sync)
        {
            // Holding the lock keeps AsyncWaitHandle from creating a handle between setting
            // completed and checking for one, so no waiter can miss the signal.
            lock (lockObject)
            {
                //set the variables
                completed = true;
                completedSynchronously = sync;

                //fire the event handle (if ever used) to signal completion
                if (waitHandle != null)
                {
                    waitHandle.Set();
                }
            }

            //raise the async callback if any
            if (callback != null)
            {
                // Runs on the thread that called SyncProcess, outside the lock and after the
                // handle is set, so a callback that waits on AsyncWaitHandle returns at once.
                callback(this);
            }
        }

        #endregion

        #region Public properties

        public object AsyncState
        {
            get { return state; }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (lockObject)
                {
                    if (waitHandle == null)
                    {
                        // Starts signaled when the move already finished, so a handle requested
                        // late still releases its waiter.
                        waitHandle = new System.Threading.ManualResetEvent(completed);
                    }
                }
                return waitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get { return completedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return completed; }
        }

        public MovedEventArgs MoveResult
        {
            get { return moveResults; }
            internal set { moveResults = value; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposeManaged)
        {
            // The finalizer passes false, so it never touches the handle, which may already have
            // been finalized itself.
            if (disposeManaged && waitHandle != null)
            {
                waitHandle.Close();
            }
        }

        /// <summary>
        /// destructor don't have any unmanaged resource, here just to insure if 
        /// the caller didn't call Dispose
        /// </summary>
        ~AxisAsyncResult()
        {
            Dispose(false);
        }

        #endregion
    }
}
