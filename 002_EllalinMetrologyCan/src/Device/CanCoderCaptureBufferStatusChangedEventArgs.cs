using System;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Extension of EventArgs for the CanCoder capture buffer.
    /// </summary>
    public class CanCoderCaptureBufferStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The current status of the capture buffer.
        /// </summary>
        private CanCoderCaptureBufferStatus status;

        /// <summary>
        /// Constructor initializies an event args for the <see cref="CanCoderCaptureBufferStatus"/>
        /// </summary>
        /// <param name="status">Status of the capture buffer being handled.</param>
        public CanCoderCaptureBufferStatusChangedEventArgs(CanCoderCaptureBufferStatus status)
        {
            this.status = status;
        }

        /// <summary>
        /// Gets the current status of the capture buffer.
        /// </summary>
        public CanCoderCaptureBufferStatus Status
        {
            get
            {
                return status;
            }
        }
    }
}
