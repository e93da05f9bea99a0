using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Represents the object 0x6403 Trajectory Buffer Status in a device.
    /// </summary>
    public struct TrajectoryBufferStatus
    {
        #region Fields
        private ushort nextSegmentId;
        private byte freeCount;
        private bool segmentSequenceError;
        private bool bufferOverflow;
        private bool bufferUnderflow;
        private bool bufferEmpty;
        #endregion

        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="status"></param>
        [CLSCompliant(false)]
        public TrajectoryBufferStatus(UInt32 status)
        {
            nextSegmentId = (ushort)(status & 0xffff);
            freeCount = (byte)((status >> 16) & 0xff);
            segmentSequenceError = ((status & 0x00800000) != 0);
            bufferOverflow = ((status & 0x01000000) != 0);
            bufferUnderflow = ((status & 0x02000000) != 0);
            bufferEmpty = ((status & 0x80000000) != 0);
        }
        #endregion

        #region Properties
        /// <summary>
        /// 
        /// </summary>
        [CLSCompliant(false)]
        public ushort NextSegmentId
        {
            get { return nextSegmentId; }
        }

        /// <summary>
        /// 
        /// </summary>
        public byte FreeCount
        {
            get { return freeCount; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool SegmentSequenceError
        {
            get { return segmentSequenceError; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool BufferOverflowError
        {
            get { return bufferOverflow; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool BufferUnderflowError
        {
            get { return bufferUnderflow; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool HasError
        {
            get { return segmentSequenceError || bufferOverflow || bufferUnderflow; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool BufferEmpty
        {
            get { return bufferEmpty; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>
        /// true if obj and this instance are the same type and represent the same value; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            bool b = false;

            if (obj is TrajectoryBufferStatus)
            {
                TrajectoryBufferStatus other = (TrajectoryBufferStatus)obj;
                b = (this.nextSegmentId == other.NextSegmentId &&
                    this.freeCount == other.FreeCount &&
                    this.segmentSequenceError == other.SegmentSequenceError &&
                    this.bufferOverflow == other.BufferOverflowError &&
                    this.bufferUnderflow == other.BufferUnderflowError &&
                    this.bufferEmpty == other.BufferEmpty);
            }

            return b;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Next Segment ID: {0}; Free Count: {1}; Segment Sequence Error: {2}; Buffer Overflow Error: {3}; Buffer Underflow Error: {4}; Buffer Empty: {5}",
                    this.nextSegmentId, this.freeCount, this.segmentSequenceError, this.bufferOverflow, this.bufferUnderflow, this.bufferEmpty);
        }
        #endregion

        #region Operators
        /// <summary>
        /// Equality operator.
        /// </summary>
        /// <param name="a">The first TrajectoryBufferStatus object.</param>
        /// <param name="b">The second TrajectoryBufferStatus object.</param>
        /// <returns>Returns true if object a is equal to object b. Otherwise false.</returns>
        public static bool operator ==(TrajectoryBufferStatus a, TrajectoryBufferStatus b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// InEquality operator.
        /// </summary>
        /// <param name="a">The first TrajectoryBufferStatus object.</param>
        /// <param name="b">The second TrajectoryBufferStatus object.</param>
        /// <returns>Returns true if object a is not equal to object b. Otherwise false.</returns>
        public static bool operator !=(TrajectoryBufferStatus a, TrajectoryBufferStatus b)
        {
            return !a.Equals(b);
        }
        #endregion
    }
}
