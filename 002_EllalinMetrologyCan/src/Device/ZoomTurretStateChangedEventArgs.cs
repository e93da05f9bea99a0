using System;
using Ellalin.Metrology.Can.DS402;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Contains data for the zoom turret state changed event.
    /// </summary>
    public class ZoomTurretStateChangedEventArgs : EventArgs
    {
        private ZoomTurretState state;

        /// <summary>
        /// Creates an instance of the ZoomTurretStateChangedEventArgs class.
        /// </summary>
        /// <param name="state">The new state of the zoom turret.</param>
        public ZoomTurretStateChangedEventArgs(ZoomTurretState state)
        {
            this.state = state;
        }

        public ZoomTurretState State
        {
            get
            {
                return this.state;
            }
        }
    }
}
