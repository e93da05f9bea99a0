/*
 * Wraps a raw 32-bit status word and exposes each decoded flag as a read-only property, with
 * equality and hashing based on the raw word alone. Every flag property goes through IsSet, so a
 * flag's bit position is fixed only by the number passed there.
 */
using System;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// The CANcoder's manufacturer status register (0x1002): one flag per bit, channel 1 in bits
    /// 0-3, channel 2 in bits 4-7, the system flags from bit 8 upward.
    /// </summary>
    [CLSCompliant(false)]
    public struct CanCoderStatusRegister
    {
        private readonly uint statusWord;

        public CanCoderStatusRegister(uint statusWord)
        {
            this.statusWord = statusWord;
        }

        public uint StatusWord
        {
            get { return this.statusWord; }
        }

        /// <summary>
        /// Bits 15 and above are not decoded by any property, yet they still take part in equality.
        /// </summary>
        public bool IsChannel1QuadratureVelocityError { get { return IsSet(0); } }
        public bool IsChannel1PositionOverflow { get { return IsSet(1); } }
        public bool IsChannel1InterpolatorOverflow { get { return IsSet(2); } }
        public bool IsChannel1DigitalFilterError { get { return IsSet(3); } }
        public bool IsChannel2QuadratureVelocityError { get { return IsSet(4); } }
        public bool IsChannel2PositionOverflow { get { return IsSet(5); } }
        public bool IsChannel2InterpolatorOverflow { get { return IsSet(6); } }
        public bool IsChannel2DigitalFilterError { get { return IsSet(7); } }
        public bool IsReferencePresent { get { return IsSet(8); } }
        public bool IsLaserLocked { get { return IsSet(9); } }
        public bool IsDllLocked { get { return IsSet(10); } }
        public bool IsDmiError { get { return IsSet(11); } }
        public bool IsVsyncError { get { return IsSet(12); } }
        public bool IsSystemError { get { return IsSet(13); } }
        public bool IsHomingRequired { get { return IsSet(14); } }

        /// <summary>
        /// Shifts 1u left by the bit number and masks. For example, 1u &lt;&lt; 9 is 0x200, so a
        /// word of 0x0300 reports both reference present (bit 8) and laser locked (bit 9).
        /// </summary>
        private bool IsSet(int bit)
        {
            return (this.statusWord & (1u << bit)) != 0;
        }

        public override bool Equals(object obj)
        {
            return obj is CanCoderStatusRegister && ((CanCoderStatusRegister)obj).statusWord == this.statusWord;
        }

        /// <summary>
        /// In the default unchecked context, words above 0x7FFFFFFF cast to negative hash codes;
        /// equal words always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this.statusWord;
        }

        /// <summary>
        /// Compares only the raw word, matching Equals, so two registers are equal exactly when
        /// every bit matches.
        /// </summary>
        public static bool operator ==(CanCoderStatusRegister r1, CanCoderStatusRegister r2)
        {
            return r1.statusWord == r2.statusWord;
        }

        public static bool operator !=(CanCoderStatusRegister r1, CanCoderStatusRegister r2)
        {
            return !(r1 == r2);
        }
    }
}
