using System;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Event arguments for a NetworkScanErrorEvent. These events occur when a 
    /// node cannot be found during a NetworkScan.
    /// </summary>
    public class NetworkScanErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Backing field for Exception.
        /// </summary>
        private readonly NetworkScanException exception;
        
        /// <summary>
        /// Backing field for IgnoreEvent.
        /// </summary>
        private bool ignore;

        /// <summary>
        /// Initializes a new instance of the NetworkScanErrorEventArgs class.
        /// </summary>
        /// <param name="exception">The exception that occurred during network scanning.</param>
        public NetworkScanErrorEventArgs(NetworkScanException exception)
        {
            this.exception = exception;
        }

        /// <summary>
        /// Gets the exception that occurred during network scanning.
        /// </summary>
        public NetworkScanException Exception
        {
            get { return exception; }
        }

        /// <summary>
        /// Gets or sets whether the exception should not be thrown in the scenario
        /// that this event is not handled.
        /// </summary>
        public bool IgnoreEvent
        {
            get { return ignore; }
            set { ignore = value; }
        }
    }
}
