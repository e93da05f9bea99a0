/*
 * Tracks the completion of an asynchronously run controller program as a standard IAsyncResult.
 * Internal code creates it with a callback and state, may set BufferLabel and Successful, and then
 * calls SyncProcess to mark it complete, signal any waiter and invoke the callback. The wait
 * handle is only created when a caller asks for it, and Dispose closes it.
 */
using System;
using System.Threading;

namespace Ellalin.Metrology.Motion.Acs
{
    public class RunBufferAsyncResult : IAsyncResult, IDisposable
    {
        internal RunBufferAsyncResult(AsyncCallback callback, Object state)
        {
            m_Callback = callback;
            m_State = state;

            // Starts as true, so a result reads as successful unless internal code sets it to
            // false.
            Successful = true;
        }

        internal void SyncProcess(bool sync)
        {
            // This lock pairs with the one in AsyncWaitHandle, so a handle created at the same
            // moment is either signalled here or created already set.
            lock (m_LockObject)
            {
                m_Completed = true;
                m_CompletedSynchronously = sync;

                if (m_WaitHandle != null)
                    m_WaitHandle.Set();
            }

            // The callback runs outside the lock, so other threads reading AsyncWaitHandle are not
            // blocked while the callback's code runs.
            if (m_Callback != null)
                m_Callback(this);
        }

        #region IAsyncResult Members
        
        public object AsyncState
        {
            get { return m_State; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (m_LockObject)
                {
                    // The handle starts in the current completion state, so one requested after
                    // SyncProcess is already signalled.
                    if (m_WaitHandle == null)
                        m_WaitHandle = new ManualResetEvent(m_Completed);
                }

                return m_WaitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get { return m_CompletedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return m_Completed; }
        }
        
        #endregion IAsyncResult Members

        public string BufferLabel
        {
            get { return m_BufferLabel; }
            internal set { m_BufferLabel = value; }
        }

        public bool Successful
        {
            get { return m_Successful; }
            internal set { m_Successful = value; }
        }

        #region IDisposable Members
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        #endregion IDisposable Members

        protected virtual void Dispose(bool disposeManaged)
        {
            if (disposeManaged && m_WaitHandle != null)
                m_WaitHandle.Close();
        }

        ~RunBufferAsyncResult()
        {
            Dispose(false);
        }

        private ManualResetEvent m_WaitHandle;
        private bool m_CompletedSynchronously;
        private bool m_Completed;
        private readonly AsyncCallback m_Callback;
        private readonly object m_State;
        private readonly object m_LockObject = new object();

        private string m_BufferLabel;
        private bool m_Successful;
    }
}
