using System;

namespace Ellalin.Metrology.Can.DS401
{
    /// <summary>
    /// The 32-bit SI unit word of a DS401 analog channel: bits 31-24 prefix, 23-16 numerator,
    /// 15-8 denominator, 7-0 reserved.
    /// </summary>
    public class SIUnit
    {
        private int value;

        public SIUnit(int value)
        {
            this.value = value;
        }

        /// <summary>
        /// The whole unit word.
        /// </summary>
        public int Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// The low byte, reserved by the profile.
        /// </summary>
        public byte ReservedBits
        {
            get { return (byte)(this.value & 0xFF); }
            set { this.value = (this.value & ~0xFF) | value; }
        }
    }
}
