/*
 * Event data carrying a 16-bit segment id. The id can be given as an unsigned value or, for
 * CLS-compliant callers, as a signed value that is stored as the same bit pattern.
 */
using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// 
    /// </summary>
    public class NextTrajectorySegmentIdChangedEventArgs : EventArgs
    {
        #region Fields
        private ushort nextTrajectorySegmentId;
        #endregion

        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="nextTrajectorySegmentId"></param>
        [CLSCompliant(false)]
        public NextTrajectorySegmentIdChangedEventArgs(ushort nextTrajectorySegmentId)
        {
            this.nextTrajectorySegmentId = nextTrajectorySegmentId;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="nextTrajectorySegmentId"></param>
        public NextTrajectorySegmentIdChangedEventArgs(Int16 nextTrajectorySegmentId)
        {
            // In the default unchecked context the cast keeps the bits, so a negative argument
            // wraps: -1 is stored as 65535 and -32768 as 32768.
            this.nextTrajectorySegmentId = (UInt16)nextTrajectorySegmentId;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 
        /// </summary>
        [CLSCompliant(false)]
        public ushort NextTrajectorySegmentId
        {
            // Always read back as the unsigned form, whichever constructor was used.
            get { return nextTrajectorySegmentId; }
        }
        #endregion
    }
}
