/*
 * Holds a stabilized laser's status word in a BitVector32 and reports each flag as a bool by
 * testing one single-bit mask; the masks cover only the low byte. Equality and the hash both use
 * the full stored word. Two snapshots that differ only in bits above 0x80 are therefore still
 * unequal.
 */
using System;
using System.Collections.Specialized;

namespace Ellalin.Metrology.Can.Device
{
    public struct StabilizedLaserStatus
    {
        public const int PositiveLoopFeedback = 0x0001;
        public const int TuneErrorControl = 0x0002;
        public const int BeamBlock = 0x0004;
        public const int InBand = 0x0008; // 8
        public const int HeaterOn = 0x0010; //16
        public const int Interlock = 0x0020; //32
        public const int Locked = 0x0040; //64
        public const int LaserOn = 0x0080; //128
        BitVector32 statusWord;
        /// <summary>
        /// Keeps the value unchanged. For example, 0x00C0 sets Locked and LaserOn, so IsLocked and
        /// IsLaserOn are true and every other flag is false.
        /// </summary>
        public StabilizedLaserStatus(Int32 statusWord)
        {
            this.statusWord = new BitVector32(statusWord);
        }
        public override bool Equals(object obj)
        {
            if (!(obj is StabilizedLaserStatus)) return false;
            return Equals((StabilizedLaserStatus)obj);
        }
        
        public bool Equals(StabilizedLaserStatus obj)
        {
            if (!statusWord.Equals(obj.statusWord)) return false;
            return true;
        }

        /// <summary>
        /// Takes both structs by value and calls the typed Equals overload, so the comparison never
        /// boxes.
        /// </summary>
        public static bool operator ==(StabilizedLaserStatus s1, StabilizedLaserStatus s2)
        {
            return s1.Equals(s2);
        }

        public static bool operator !=(StabilizedLaserStatus s1, StabilizedLaserStatus s2)
        {
            return !(s1 == s2);
        }

        public override int GetHashCode()
        {
            return statusWord.GetHashCode();
        }

        /// <summary>
        /// Converting to UInt16 throws OverflowException when the stored value is negative or
        /// exceeds 65535.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16 StatusWord { get { return Convert.ToUInt16(statusWord.Data); } }
        public bool IsLaserOn { get { return statusWord[LaserOn]; } }
        public bool IsLocked { get { return statusWord[Locked]; } }
        public bool IsInterlockSignaled { get { return statusWord[Interlock]; } }
        public bool IsHeaterOn { get { return statusWord[HeaterOn]; } }
        public bool TuneErrorInBand { get { return statusWord[InBand]; } }
        public bool IsBeamBlocked { get { return statusWord[BeamBlock]; } }
        public bool IsTuneErrorControl { get { return statusWord[TuneErrorControl]; } }
        public bool IsPositiveLoopFeedback { get { return statusWord[PositiveLoopFeedback]; } }
    }
}
