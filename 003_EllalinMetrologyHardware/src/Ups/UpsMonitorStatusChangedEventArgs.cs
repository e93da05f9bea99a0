namespace Ellalin.Metrology.Hardware.Ups
{
    using System;

    /// <summary>
    /// Provides data for the <see cref="StatusChanged"/> event.
    /// </summary>
    public class UpsMonitorStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The UPS status.
        /// </summary>
        UpsMonitorStatus status;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpsMonitorStatusChangedEventArgs" /> class.
        /// </summary>
        /// <param name="status">Status of UPS.</param>
        public UpsMonitorStatusChangedEventArgs(UpsMonitorStatus status)
        {
            this.status = status;
        }

        /// <summary>
        /// Gets the new UPS status.
        /// </summary>
        public UpsMonitorStatus Status
        {
            get { return this.status; }
        }
    }
}
