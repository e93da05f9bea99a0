/*
 * Gathers the 16-bit object dictionary indexes used to address the standard communication objects
 * by name; being const, each value is compiled into the code that uses it.
 */
using System;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Indexes of the DS301 communication profile objects (0x1000 to 0x1018).
    /// </summary>
    [CLSCompliant(false)]
    public static class PredefinedObjectIndex
    {
        /// <summary>
        /// UInt16 is not a CLS-compliant type, hence the CLSCompliant(false) mark on the class.
        /// Some indexes in the range, such as 0x1004 and 0x100B, have no constant here.
        /// </summary>
        public const UInt16 DeviceType = 0x1000;
        public const UInt16 ErrorRegister = 0x1001;
        public const UInt16 ManufacturerStatusRegister = 0x1002;
        public const UInt16 PredefinedErrorField = 0x1003;
        public const UInt16 CobIdSync = 0x1005;
        public const UInt16 CommunicationCyclePeriod = 0x1006;
        public const UInt16 SynchronousWindowLength = 0x1007;
        public const UInt16 ManufacturerDeviceName = 0x1008;
        public const UInt16 ManufacturerHardwareVersion = 0x1009;
        public const UInt16 ManufacturerSoftwareVersion = 0x100A;
        public const UInt16 GuardTime = 0x100C;
        public const UInt16 LifetimeFactor = 0x100D;
        /// <summary>
        /// These two objects are the ones whose subindexes DS301ParameterNumber describes, with
        /// subindexes 4 to 127 selecting manufacturer-specific parameter groups.
        /// </summary>
        public const UInt16 StoreParameters = 0x1010;
        public const UInt16 RestoreDefaultParameters = 0x1011;
        public const UInt16 CobIdTimestamp = 0x1012;
        public const UInt16 HighResolutionTimestamp = 0x1013;
        public const UInt16 CobIdEmergency = 0x1014;
        public const UInt16 InhibitTimeEmergency = 0x1015;
        public const UInt16 ConsumerHeartbeatTime = 0x1016;
        public const UInt16 ProducerHeartbeatTime = 0x1017;
        public const UInt16 Identity = 0x1018;
    }
}
