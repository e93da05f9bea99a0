/*
 * Wraps a bridge's configuration register as an immutable value. A BitVector32 holds the raw word,
 * and static sections decode its fields for the read-only properties. The sections are built once,
 * in order, so each one sits just above the one before it. Each static setter takes a 16-bit
 * register, sets or clears one masked bit and returns the new word. Each instance setter passes
 * its own register through the matching static setter and wraps the result in a new struct,
 * leaving the original unchanged. Equality and hashing depend only on the register contents.
 */
using System;
using System.Collections.Specialized;
using System.Resources;
using Ellalin.Metrology.Can.EllalinCan.Interop;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    // use static initialization in this class
    // this will initialize the BitVectors for fast management of
    // bit fields

    /// <summary>
    /// struct with immutable state that controls the behavior of an interferometer via CAN bridge.
    /// </summary>
    public struct BridgeConfiguration
    {
        #region public constants: bit numbers

        /// <summary>
        /// These values are masks, not bit positions: each is used directly as a BitVector32 mask.
        /// Each one matches the place where the section chain in InitializeBridgeConfiguration puts
        /// its field.
        /// </summary>
        public const int CanPowerResetBit = 0x01;
        /// <summary>
        /// Mode1 and Mode2 are the two bits of the vdMode section, so the drive mode is read as a
        /// single value from 0 to 3.
        /// </summary>
        public const int VsyncDriveMode1Bit = 0x02;
        public const int VsyncDriveMode2Bit = 0x04;
        public const int TriggerOutputBit = 0x08;
        public const int CanPort1Bit = 0x10;
        public const int CanPort2Bit = 0x20;
        public const int CanPort3Bit = 0x40;
        public const int CanPort4Bit = 0x80;
        public const int TriggerEnableBit = 0x100;
        public const int TriggerEdgeBit = 0x200;
        public const int PiDigitalEnableBit = 0x800;
        public const int TriggerResetBit = 0x2000;

        #endregion public constants

        #region private members

        // only member in struct
        private BitVector32 configuration;

        /// <summary>
        /// These sections are shared by every instance and only hold their positions after
        /// InitializeBridgeConfiguration has run.
        /// </summary>
        private static BitVector32.Section powerReset;
        private static BitVector32.Section vdMode;
        private static BitVector32.Section triggerLevel;
        private static BitVector32.Section canPort1Enable;
        private static BitVector32.Section canPort2Enable;
        private static BitVector32.Section canPort3Enable;
        private static BitVector32.Section canPort4Enable;
        private static BitVector32.Section triggerEnable;
        private static BitVector32.Section triggerEdge;

        /// <summary>
        /// This section and unusedBit2 hold bits 0x400 and 0x1000 in the chain, so PiDigital lands
        /// on 0x800 and TriggerReset on 0x2000.
        /// </summary>
        private static BitVector32.Section unusedBit1;  // 0x400

        private static BitVector32.Section PiDigital;

        private static BitVector32.Section unusedBit2; // 0x1000

        private static BitVector32.Section TriggerReset;

        #endregion private members

        /// <summary>
        /// This field's initializer runs InitializeBridgeConfiguration during static
        /// initialization, before any property reads a section; the stored 0 is not read anywhere
        /// in the struct.
        /// </summary>
        static int InitializedStatic = InitializeBridgeConfiguration();

        # region public constructor

        public BridgeConfiguration(int configuration)
        {
            // Any int is accepted, but the instance setters convert the register to UInt16, so a
            // value outside 0 to 65535 makes them throw OverflowException.
            this.configuration = new BitVector32(configuration);
        }

        #endregion public constructor

        #region public static, parameter setting

        [CLSCompliant(false)]
        public static UInt16 SetTriggerEnabled(UInt16 configuration, bool enabled)
        {
            BitVector32 tempBV = new BitVector32(configuration);
            // True sets the bits of the mask and false clears them; all other bits are kept. For
            // example, configuration 0x0010 with true gives 0x0110.
            tempBV[TriggerEnableBit] = enabled;
            return Convert.ToUInt16(tempBV.Data);
        }
        
        public BridgeConfiguration SetTriggerEnabled(bool enabled)
        {
            // The register goes through the 16-bit static form, and the result comes back as a new
            // struct.
            return new BridgeConfiguration(SetTriggerEnabled(Convert.ToUInt16(ConfigurationRegister), enabled));
        }

        [CLSCompliant(false)]
        public static UInt16 SetPiDigitalBit(UInt16 configuration, bool enabled)
        {
            BitVector32 tempBV = new BitVector32(configuration);
            tempBV[PiDigitalEnableBit] = enabled;
            return Convert.ToUInt16(tempBV.Data);
        }
        
        public BridgeConfiguration SetPiDigitalBit(bool enabled)
        {
            return new BridgeConfiguration(SetPiDigitalBit(Convert.ToUInt16(ConfigurationRegister), enabled));
        }

        [CLSCompliant(false)]
        public static UInt16 SetTriggerReset(UInt16 configuration, bool value)
        {
            BitVector32 tempBV = new BitVector32(configuration);
            tempBV[TriggerResetBit] = value;
            return Convert.ToUInt16(tempBV.Data);
        }

        public BridgeConfiguration SetTriggerReset(bool value)
        {
            return new BridgeConfiguration(SetTriggerReset(Convert.ToUInt16(ConfigurationRegister), value));
        }

        [CLSCompliant(false)]
        public static UInt16 SetConfigurationBit(UInt16 configuration, int bit, bool value)
        {
            BitVector32 tempBV = new BitVector32(configuration);
            // Here bit is a mask, not an index, so a constant such as CanPort2Bit can be passed. A
            // mask with several bits sets or clears all of them, and a mask above 0xFFFF set to
            // true makes the conversion below throw OverflowException.
            tempBV[bit] = value;
            return Convert.ToUInt16(tempBV.Data);
        }

        public BridgeConfiguration SetConfigurationBit(int bit, bool value)
        {
            return new BridgeConfiguration(SetConfigurationBit(Convert.ToUInt16(ConfigurationRegister), bit, value));
        }

        #endregion public static

        #region overrides and interface functions
        public override bool Equals(object obj)
        {
            if (!(obj is BridgeConfiguration)) { return false; }
            return Equals((BridgeConfiguration)obj);
        }

        public bool Equals(BridgeConfiguration obj)
        {
            // Two configurations are equal exactly when their register words are equal.
            if (!this.configuration.Equals(obj.configuration)) { return false; }
            return true;
        }
        
        public static Boolean operator ==(BridgeConfiguration c1, BridgeConfiguration c2)
        {
            return c1.Equals(c2);
        }

        public static Boolean operator !=(BridgeConfiguration c1, BridgeConfiguration c2)
        {
            return !(c1 == c2);
        }

        public override int GetHashCode()
        {
            return configuration.GetHashCode();
        }

        #endregion

        #region private static init

        // for initializing the static bitvectors that define this struct
        private static int InitializeBridgeConfiguration()
        {
            BridgeConfiguration.powerReset = BitVector32.CreateSection(1);
            // CreateSection(3, previous) reserves the two bits needed for values 0 to 3 directly
            // above powerReset, which gives mask 0x06. Each later call stacks one more bit, so the
            // order of these lines fixes the position of every field.
            BridgeConfiguration.vdMode = BitVector32.CreateSection(3, powerReset);
            BridgeConfiguration.triggerLevel = BitVector32.CreateSection(1, vdMode);
            BridgeConfiguration.canPort1Enable = BitVector32.CreateSection(1, triggerLevel);
            BridgeConfiguration.canPort2Enable = BitVector32.CreateSection(1, canPort1Enable);
            BridgeConfiguration.canPort3Enable = BitVector32.CreateSection(1, canPort2Enable);
            BridgeConfiguration.canPort4Enable = BitVector32.CreateSection(1, canPort3Enable);
            BridgeConfiguration.triggerEnable = BitVector32.CreateSection(1, canPort4Enable);
            BridgeConfiguration.triggerEdge = BitVector32.CreateSection(1, triggerEnable);
            BridgeConfiguration.unusedBit1 = BitVector32.CreateSection(1, triggerEdge);
            BridgeConfiguration.PiDigital = BitVector32.CreateSection(1, unusedBit1);
            BridgeConfiguration.unusedBit2 = BitVector32.CreateSection(1, PiDigital);
            BridgeConfiguration.TriggerReset = BitVector32.CreateSection(1, unusedBit2);
            return 0;
        }

        #endregion private static init

        #region public instance items
        public VsyncDriveMode VsyncDriveMode
        {
            // Register 0x04 gives section value 2 and 0x06 gives 3, and the value is cast straight
            // to VsyncDriveMode.
            get { return (VsyncDriveMode)configuration[vdMode]; }
        }

        public TriggerOutput TriggerOutputLevel
        {
            get { return (TriggerOutput)configuration[triggerLevel]; }
        }

        public Boolean IsCanPort1Enabled
        {
            // Port-enable bits are active low: a cleared 0x10 bit means port 1 is enabled, and
            // ports 2 to 4 work the same way.
            get { return configuration[canPort1Enable] == 0; }
        }

        public Boolean IsCanPort2Enabled
        {
            get { return configuration[canPort2Enable] == 0; }
        }

        public Boolean IsCanPort3Enabled
        {
            get { return configuration[canPort3Enable] == 0; }
        }

        public Boolean IsCanPort4Enabled
        {
            get { return configuration[canPort4Enable] == 0; }
        }

        public Boolean IsTriggerEnabled
        {
            // Unlike the port bits, the trigger enable bit is active high.
            get { return configuration[triggerEnable] == 1; }
        }

        public TriggerEdge TriggerEdge
        {
            get
            {
                // A clear 0x200 bit means a rising edge, and a set bit means a falling edge.
                if (configuration[triggerEdge] == 0)
                    return TriggerEdge.Rising;
                return TriggerEdge.Falling;
            }
        }

        public Boolean IsDigitalRampingEnabled
        {
            // This reads the 0x800 bit that SetPiDigitalBit writes.
            get { return configuration[PiDigital] == 1; }
        }

        public int ConfigurationRegister
        {
            // This is the raw word, including bits that no property decodes, such as the
            // power-reset and trigger-reset bits.
            get { return configuration.Data; }
        }

        #endregion public instance items
    }
}
