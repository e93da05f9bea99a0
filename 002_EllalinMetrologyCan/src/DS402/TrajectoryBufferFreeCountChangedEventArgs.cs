/*
 * Event data holding an unsigned 16-bit count of free trajectory buffer entries, set once in the
 * constructor and then read-only.
 */
using System;

namespace Ellalin.Metrology.Can.DS402
{

	public class TrajectoryBufferFreeCountChangedEventArgs : EventArgs
	{
        private UInt16 trajectoryBufferFreeCount;
		
        /// <summary>
        /// UInt16 is not a CLS type, so members that expose it are flagged CLSCompliant(false).
        /// </summary>
        [CLSCompliant(false)]
        public TrajectoryBufferFreeCountChangedEventArgs(UInt16 trajectoryBufferFreeCount)
            : base()
        {
            this.trajectoryBufferFreeCount = trajectoryBufferFreeCount;
        }

        [CLSCompliant(false)]
        public UInt16 TrajectoryBufferFreeCount
        {
            get { return trajectoryBufferFreeCount; }
        }
		
	}

}
