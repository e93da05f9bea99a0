/*
 * Reads the two enable flags out of a keypress mode register value and builds new register values
 * with one flag set or cleared, while each KeypressMode instance itself stays unchanged.
 */
using System;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    /// <summary>
    /// The keypress mode register of a dual motor driver: bit 0 enables the keypress control of
    /// motor 1, bit 1 that of motor 2.
    /// </summary>
    public struct KeypressMode
    {
        public const int Motor1EnableBit = 0x01;
        public const int Motor2EnableBit = 0x02;

        private readonly int register;

        public KeypressMode(int register)
        {
            this.register = register;
        }

        public int Register
        {
            get { return this.register; }
        }

        public bool IsMotor1Enabled
        {
            get { return (this.register & Motor1EnableBit) != 0; }
        }

        public bool IsMotor2Enabled
        {
            get { return (this.register & Motor2EnableBit) != 0; }
        }

        /// <summary>
        /// These return a new int instead of changing this instance, and other bits pass through
        /// untouched. For example, SetMotor1Enabled(0x06, true) gives 0x07, and
        /// SetMotor2Enabled(0x06, false) gives 0x04.
        /// </summary>
        public static int SetMotor1Enabled(int register, bool enabled)
        {
            return enabled ? register | Motor1EnableBit : register & ~Motor1EnableBit;
        }

        public static int SetMotor2Enabled(int register, bool enabled)
        {
            return enabled ? register | Motor2EnableBit : register & ~Motor2EnableBit;
        }

        /// <summary>
        /// Equality and hashing use the whole register, so two values that differ only in bits
        /// other than the two flags are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is KeypressMode && ((KeypressMode)obj).register == this.register;
        }

        public override int GetHashCode()
        {
            return this.register;
        }

        public static bool operator ==(KeypressMode m1, KeypressMode m2)
        {
            return m1.register == m2.register;
        }

        public static bool operator !=(KeypressMode m1, KeypressMode m2)
        {
            return !(m1 == m2);
        }
    }
}
