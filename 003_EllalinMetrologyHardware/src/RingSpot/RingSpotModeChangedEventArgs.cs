/*
 * Carries the RingSpotMode given at construction to event handlers through the read-only Mode
 * property.
 */
using System;

namespace Ellalin.Metrology.Hardware.RingSpot
{
    public class RingSpotModeChangedEventArgs : EventArgs
    {
        public RingSpotModeChangedEventArgs(RingSpotMode mode)
        {
            this.mode = mode;
        }

        public RingSpotMode Mode
        {
            get { return mode; }
        }

        private RingSpotMode mode;
    }
}
