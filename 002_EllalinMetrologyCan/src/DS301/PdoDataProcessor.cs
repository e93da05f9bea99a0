/*
 * Couples one PDO variable object with an event and a manual-reset wait handle, so the thread that
 * receives a payload can pass it to subscribers and release threads blocked waiting for it.
 * ProcessData wraps the data and the object in DataProcessorEventArgs, raises Execute on the
 * calling thread and then sets the handle. Because the handle is manual-reset, it stays signalled
 * after one ProcessData, and every later WaitForData returns at once until ClearDataSignal resets
 * it; a consumer that needs the next message calls ClearDataSignal before waiting.
 * ExtractDataFromPdo is a static helper that slices one variable's bytes out of a raw PDO frame.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.DS301 {
    /// <summary>
    /// Represents a thread safe PDO data processor
    /// </summary>
    public class PdoDataProcessor : IDisposable {
        bool isDisposed;

        PdoVarObject objEntry;
        /// <summary>
        /// Shared by producer and waiting threads; once Dispose closes it, waits and signals throw
        /// ObjectDisposedException.
        /// </summary>
        ManualResetEvent pdoEvent;

        /// <summary>
        /// Initializes a new instance of the PdoDataProcessor class
        /// </summary>
        /// <param name="obj">PDO variable type object</param>
        /// <param name="handler">Delegate for processing PDO data</param>
        public PdoDataProcessor(PdoVarObject obj, EventHandler<DataProcessorEventArgs>
        handler) {
            // Created unsignalled, so waits block until the first ProcessData.
            this.pdoEvent = new ManualResetEvent(false);
            this.objEntry = obj;
            // Adding a null handler leaves the event empty, and OnExecute then only sets the
            // signal.
            this.Execute += handler;
        }

        /// <summary>
        /// Extracts the PDO payload (data) from a PDO message using
        /// offset and data size information from a PDO entry type object.
        /// </summary>
        /// <param name="pdoVar">PDO entry type object which contains
        /// payload offset and data size for extracting the payload</param>
        /// <param name="pdoData">Pdo data array which contains the payload</param>
        /// <returns>A byte array containing the payload, or null if the
        /// payload lies outside the PDO data</returns>
        public static byte[] ExtractDataFromPdo(PdoVarObject pdoVar,
        byte[] pdoData) {
            if (pdoVar == null) throw new ArgumentNullException("pdoVar");
            if (pdoData == null) throw new ArgumentNullException("pdoData");

            byte[] retData = new byte[pdoVar.SizeInBytes];
            int pdoPosition = pdoVar.BytePosition;

            // Rejects payloads that would run past the frame. Example: position 6 and size 4 on an
            // 8-byte frame give 10 > 8, so null is returned instead of letting Array.Copy throw;
            // position 4 and size 4 end exactly at 8 and pass.
            if (pdoPosition + retData.Length > pdoData.Length)
                return null;

            Array.Copy(pdoData, pdoPosition, retData, 0, retData.Length);

            return retData;
        }

        /// <summary>
        /// Raises the Execute event and signals the waiting threads.
        /// </summary>
        /// <param name="e">Event data</param>
        protected void OnExecute(DataProcessorEventArgs e) {
            // Handlers run synchronously before the signal is set; if a handler throws, the
            // exception leaves this method and waiting threads are not released.
            EventHandler<DataProcessorEventArgs> handler = this.Execute;
            if (handler != null) {
                handler(this, e);
            }
            this.pdoEvent.Set();
        }

        /// <summary>
        /// Processes data received from a PDO transfer by raising
        /// the Execute event.
        /// </summary>
        /// <param name="data">Data received</param>
        public void ProcessData(byte[] data) {
            // The data array is handed to handlers as received; this code makes no copy of it.
            this.OnExecute(new DataProcessorEventArgs(objEntry, data));
        }

        /// <summary>
        /// Resets the data signal so that waiting threads block until
        /// new data is processed.
        /// </summary>
        public void ClearDataSignal() {
            this.pdoEvent.Reset();
        }

        /// <summary>
        /// Blocks the calling thread
        /// </summary>
        /// <returns>True if data is received, false if the thread
        /// is terminating</returns>
        public bool WaitForData() {
            // Waits with no time limit, so it returns only once the handle is signalled.
            return this.pdoEvent.WaitOne();
        }

        /// <summary>
        /// Blocks the current thread until the current instance receives a signal
        /// using a 32-bit signed integer to specify the time interval.
        /// </summary>
        /// <param name="timeout">
        /// The number of milliseconds to wait, or Timeout.Infinite (-1) to wait
        /// indefinitely.
        /// </param>
        /// <returns>True if the signal is received, false if the wait timed out</returns>
        public bool WaitForData(int timeout) {
            // Timeout.Infinite is the only negative value allowed; zero polls the current state
            // without blocking.
            if (timeout < 0 && timeout != Timeout.Infinite) {
                throw new ArgumentOutOfRangeException("timeout", timeout,
                    "The value of the timeout parameter is negative, and is not " +
                    "equal to Timeout.Infinite.");
            }
            // Returns false when the interval elapses without a signal; the handle is not reset by
            // a successful wait.
            return this.pdoEvent.WaitOne(timeout, false);
        }

        /// <summary>
        /// Gets the object type entry
        /// </summary>
        public PdoVarObject Object {
            get { return this.objEntry; }
        }

        /// <summary>
        /// Occurs when PDO data is processed
        /// </summary>
        public event EventHandler<DataProcessorEventArgs> Execute;

        #region IDisposable Pattern
        /// <summary>
        /// Releases managed and unmanaged resources used by the instance
        /// </summary>
        /// <param name="disposeManagedResources">True to release both
        /// managed and unmanaged resources, false to release unmanaged
        /// resources.</param>
        protected virtual void Dispose(bool disposeManagedResources) {
            // The lock keeps concurrent Dispose calls from closing the handle twice.
            lock (this) {
                if (!isDisposed) {
                    // The finalizer path passes false and skips Close, because the handle is a
                    // managed object that may already have been finalized.
                    if (disposeManagedResources)
                        this.pdoEvent.Close();
                    this.isDisposed = true;
                }
            }
        }

        /// <summary>
        /// Releases both managed and unmanaged resources
        /// </summary>
        public void Dispose() {
            Dispose(true);
            // After an explicit Dispose the handle is already closed, so the finalizer would have
            // nothing left to do.
            GC.SuppressFinalize(this);
        }

        ~PdoDataProcessor() {
            this.Dispose(false);
        }
        #endregion
    }
}
