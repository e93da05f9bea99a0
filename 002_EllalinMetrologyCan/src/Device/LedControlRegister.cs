/*
 * Reads and builds the LED control register word as eight named one-bit flags. The static Set
 * methods take a register value, change one bit through a BitVector32 and return the new integer,
 * so calls can be chained to build a word to write. An instance wraps a word that was read back
 * and decodes each bit into a bool or an enum value. The instance has no setters, so its decoded
 * state never changes after construction.
 */
namespace Ellalin.Metrology.Can.Device
{
    using System;
    using System.Collections.Specialized;

    /// <summary>
    /// LED control register of High-Speed Illumination Control module.
    /// </summary>
    public class LedControlRegister
    {
        /// <summary>
        /// These constants are masks, not bit numbers. The bool indexer of BitVector32 tests (data
        /// &amp; mask) == mask and sets or clears exactly those bits, so 1, 2, 4 and so on up to
        /// 128 select bits 0 to 7.
        /// </summary>
        public const int EnableBit = 1; // bit 0
        public const int ConstantCurrentBit = 2; // bit 1
        public const int PwmPhaseLockBit = 4; // bit 2
        public const int PhaseLockSignalBit = 8; // bit 3
        public const int PhaseLockEdgeBit = 16; // bit 4
        public const int PulseIntegrationModeBit = 32; // bit 5
        public const int PulseWidthModeBit = 64; // bit 6
        public const int ExternalVinBit = 128; // bit 7

        private BitVector32 register;


        /// <summary>
        /// The whole int is kept, so bits above bit 7 survive and still reach Register.
        /// </summary>
        public LedControlRegister(int register)
        {
            this.register = new BitVector32(register);
        }


        /// <summary>
        /// Only the enable bit changes. For example, SetEnabled(0x06, true) returns 0x07 and
        /// SetEnabled(0x07, false) returns 0x06.
        /// </summary>
        public static int SetEnabled(int modeRegister, bool enabled)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bits[EnableBit] = enabled;

            return bits.Data;
        }

        /// <summary>
        /// Only ConstantCurrent sets bit 1, and any other mode clears it. A clear bit is decoded as
        /// Pwm by ModeOfOperation.
        /// </summary>
        public static int SetModeOfOperation(int modeRegister, LedModeOfOperation modeOfOperation)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bool constantCurrent = false;

            if (modeOfOperation == LedModeOfOperation.ConstantCurrent)
            {
                constantCurrent = true;
            }

            bits[ConstantCurrentBit] = constantCurrent;

            return bits.Data;
        }

        public static int SetPhaseLocked(int modeRegister, bool locked)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bits[PwmPhaseLockBit] = locked;

            return bits.Data;
        }

        /// <summary>
        /// ExternalInput sets bit 3 and any other signal clears it. A clear bit reads back as
        /// Vsync.
        /// </summary>
        public static int SetPhaseLockSignal(int modeRegister, LedPhaseLockSignal signal)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bool externalLock = false;

            if (signal == LedPhaseLockSignal.ExternalInput)
            {
                externalLock = true;
            }

            bits[PhaseLockSignalBit] = externalLock;

            return bits.Data;
        }

        /// <summary>
        /// Falling sets bit 4 and any other edge clears it. A clear bit reads back as Rising.
        /// </summary>
        public static int SetPhaseLockEdge(int modeRegister, PhaseLockEdge edge)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bool fallingEdgeLock = false;

            if (edge == PhaseLockEdge.Falling)
            {
                fallingEdgeLock = true;
            }

            bits[LedControlRegister.PhaseLockEdgeBit] = fallingEdgeLock;

            return bits.Data;
        }

        /// <summary>
        /// Sets bit 7 (mask 128). For example, SetExternalVinControlEnabled(0x01, true) returns
        /// 0x81.
        /// </summary>
        public static int SetExternalVinControlEnabled(int modeRegister, bool external)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bits[LedControlRegister.ExternalVinBit] = external;

            return bits.Data;
        }

        public static int SetPulseIntegrationEnabled(int modeRegister, bool enabled)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bits[LedControlRegister.PulseIntegrationModeBit] = enabled;

            return bits.Data;
        }

        public static int SetPulseWidthModeEnabled(int modeRegister, bool enabled)
        {
            BitVector32 bits = new BitVector32(modeRegister);
            bits[LedControlRegister.PulseWidthModeBit] = enabled;

            return bits.Data;
        }

        [CLSCompliant(false)]
        public ushort Register
        {
            // Convert.ToUInt16 throws OverflowException when the stored int is negative or above
            // 65535. For example, a register built from 0x10000 throws here, while 0xFF gives 255.
            get { return Convert.ToUInt16(this.register.Data); }
        }

        public bool IsEnabled
        {
            get
            {
                return this.register[EnableBit];
            }
        }

        public LedModeOfOperation ModeOfOperation
        {
            get
            {
                // Any word with bit 1 clear, including 0, reports Pwm.
                if (this.register[ConstantCurrentBit] == true)
                {
                    return LedModeOfOperation.ConstantCurrent;
                }
                else
                {
                    return LedModeOfOperation.Pwm;
                }
            }
        }

        public bool IsPwmPhaseLocked
        {
            get
            {
                return this.register[PwmPhaseLockBit];
            }
        }

        public LedPhaseLockSignal PhaseLockSignal
        {
            get
            {
                if (this.register[PhaseLockSignalBit] == true)
                {
                    return LedPhaseLockSignal.ExternalInput;
                }
                else
                {
                    return LedPhaseLockSignal.Vsync;
                }
            }
        }

        /// <summary>
        /// Gets the PWM lock edge.
        /// </summary>
        /// <value>The PWM lock edge.</value>
        public PhaseLockEdge PhaseLockEdge
        {
            get
            {
                // Bit 4 set means Falling and bit 4 clear means Rising. This matches the encoding
                // used by SetPhaseLockEdge.
                if (this.register[LedControlRegister.PhaseLockEdgeBit] == true)
                {
                    return PhaseLockEdge.Falling;
                }
                else
                {
                    return PhaseLockEdge.Rising;
                }
            }
        }

        public bool IsExternalVinControlEnabled
        {
            get
            {
                return this.register[ExternalVinBit];
            }
        }

        public bool IsPulseIntegrated
        {
            get { return this.register[PulseIntegrationModeBit]; }
        }

        public bool IsPulseWidthModeEnabled
        {
            get { return this.register[PulseWidthModeBit]; }
        }
    }
}
