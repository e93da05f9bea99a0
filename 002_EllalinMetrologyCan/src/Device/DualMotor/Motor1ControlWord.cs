/*
 * Models a 16-bit motor control word as an immutable value that wraps a BitVector32, with each
 * flag addressed by a single-bit mask constant. The static overloads take a raw UInt16, set one
 * bit and return the new raw value. The instance overloads pass their current ControlWord through
 * those statics and wrap the result in a new struct, so the original is left unchanged. Read-only
 * properties decode the flags, and equality and hashing compare only the stored bits.
 */
using System;
using System.Collections.Specialized;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    public struct Motor1ControlWord
    {
        /// <summary>
        /// These are masks, not bit positions: the BitVector32 indexer treats its argument as a
        /// mask, so each constant must keep exactly one bit set.
        /// </summary>
        public const int EnableBit = 1;
        public const int DirectionBit = 2;
        public const int BrakeBit = 4;
        public const int EdgeBit = 8;
        public const int HomeBit = 16;

        private BitVector32 controlWord;

        /// <summary>
        /// Any int is accepted here, but ControlWord later converts it to UInt16 and throws
        /// OverflowException for values outside 0 to 65535.
        /// </summary>
        public Motor1ControlWord(int controlWord)
        {
            this.controlWord = new BitVector32(controlWord);
        }

        [CLSCompliant(false)]
        public static UInt16 SetEnabled(UInt16 controlWord, bool enabled)
        {
            // For example, 0x0010 with enabled true becomes 0x0011, and 0x0011 with false becomes
            // 0x0010; all other bits are kept.
            BitVector32 temp = new BitVector32(controlWord);

            temp[EnableBit] = enabled;

            return Convert.ToUInt16(temp.Data);
        }

        public Motor1ControlWord SetEnabled(bool enabled)
        {
            return new Motor1ControlWord(Motor1ControlWord.SetEnabled(ControlWord, enabled));
        }

        [CLSCompliant(false)]
        public static UInt16 SetHome(UInt16 controlWord)
        {
            BitVector32 temp = new BitVector32(controlWord);

            temp[HomeBit] = true;

            return Convert.ToUInt16(temp.Data);
        }

        public Motor1ControlWord SetHome()
        {
            return new Motor1ControlWord(Motor1ControlWord.SetHome(ControlWord));
        }


        public override bool Equals(object obj)
        {
            if (!(obj is Motor1ControlWord))
                return false;

            return Equals((Motor1ControlWord)obj);
        }

        public bool Equals(Motor1ControlWord obj)
        {
            if (!controlWord.Equals(obj.controlWord))
                return false;

            return true;
        }

        public static bool operator ==(Motor1ControlWord c1, Motor1ControlWord c2)
        {
            return c1.Equals(c2);
        }

        public static bool operator !=(Motor1ControlWord c1, Motor1ControlWord c2)
        {
            return !(c1 == c2);
        }

        public override int GetHashCode()
        {
            return controlWord.GetHashCode();
        }

        #region Properties

        public bool Enabled
        {
            get { return controlWord[EnableBit]; }
        }

        /// <summary>
        /// A clear direction bit means positive, so a default or zeroed word reads as positive
        /// direction.
        /// </summary>
        public bool PositiveDirection
        {
            get { return !controlWord[DirectionBit]; }
        }

        public bool Braking
        {
            get { return controlWord[BrakeBit]; }
        }

        public PhaseLockEdge PhaseLockEdge
        {
            get
            {
                // A set edge bit selects the rising edge, and a clear one selects falling.
                if (controlWord[EdgeBit])
                    return Device.PhaseLockEdge.Rising;
                else
                    return Device.PhaseLockEdge.Falling;
            }
        }

        public bool Homing
        {
            get { return controlWord[HomeBit]; }
        }

        [CLSCompliant(false)]
        public UInt16 ControlWord
        {
            get { return Convert.ToUInt16(controlWord.Data); }
        }

        #endregion

    }
}
