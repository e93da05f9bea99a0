/*
 * Decodes a motor 2 status word into enabled, moving and home status. The first two are single
 * bits; the home status comes from a two-bit field. Equality covers the whole stored word.
 */
using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    /// <summary>
    /// Decoded status word of motor 2: bit 0 enabled, bit 1 moving, bits 3 and 4 the home status
    /// (0x08 home in process, 0x18 home completed).
    /// </summary>
    public struct Motor2StatusWord
    {
        public const int EnableBit = 0x01;
        public const int MovingBit = 0x02;
        public const int HomeStatusMask = 0x18;
        private const int HomeStatusShift = 3;

        private readonly int statusWord;

        public Motor2StatusWord(int statusWord)
        {
            this.statusWord = statusWord;
        }

        [CLSCompliant(false)]
        public UInt16 StatusWord
        {
            // Convert.ToUInt16 throws OverflowException when the stored int is negative or above
            // 65535, so only words in that range can be read back through this property.
            get { return Convert.ToUInt16(this.statusWord); }
        }

        public bool IsEnabled
        {
            get { return (this.statusWord & EnableBit) != 0; }
        }

        public bool IsMoving
        {
            get { return (this.statusWord & MovingBit) != 0; }
        }

        public MotorHomeStatus HomeStatus
        {
            // Masks bits 3 and 4 and shifts right by 3: 0x08 gives 1, 0x10 gives 2 and 0x18 gives
            // 3. The number is then cast to MotorHomeStatus whatever its value.
            get { return (MotorHomeStatus)((this.statusWord & HomeStatusMask) >> HomeStatusShift); }
        }

        /// <summary>
        /// Compares the full stored int, so words with equal flags but different other bits are
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Motor2StatusWord && ((Motor2StatusWord)obj).statusWord == this.statusWord;
        }

        public override int GetHashCode()
        {
            return this.statusWord;
        }

        public static bool operator ==(Motor2StatusWord s1, Motor2StatusWord s2)
        {
            return s1.statusWord == s2.statusWord;
        }

        public static bool operator !=(Motor2StatusWord s1, Motor2StatusWord s2)
        {
            return !(s1 == s2);
        }
    }
}
