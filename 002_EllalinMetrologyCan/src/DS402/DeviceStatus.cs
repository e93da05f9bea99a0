using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Class DeviceStatus.
    /// </summary>
    [CLSCompliant(false)] 
    public sealed class DeviceStatus
    {
        private DeviceStatus()
        {
        }

        /// <summary>
        /// The ready to switch on
        /// </summary>
        public const UInt16 ReadyToSwitchOn = 0x01;
        /// <summary>
        /// The switched on
        /// </summary>
        public const UInt16 SwitchedOn = 0x02;
        /// <summary>
        /// The operation enabled
        /// </summary>
        public const UInt16 OperationEnabled = 0x04;
        /// <summary>
        /// The fault
        /// </summary>
        public const UInt16 Fault = 0x08;
        /// <summary>
        /// The voltage enabled
        /// </summary>
        public const UInt16 VoltageEnabled = 0x10;
        /// <summary>
        /// The quick stop
        /// </summary>
        public const UInt16 QuickStop = 0x20;
        /// <summary>
        /// The switch on disabled
        /// </summary>
        public const UInt16 SwitchOnDisabled = 0x40;
        /// <summary>
        /// The warning
        /// </summary>
        public const UInt16 Warning = 0x80;
        /// <summary>
        /// The manufacturer bit8
        /// </summary>
        public const UInt16 ManufacturerBit8 = 0x100;
        /// <summary>
        /// The remote
        /// </summary>
        public const UInt16 Remote = 0x200;
        /// <summary>
        /// The target reached
        /// </summary>
        public const UInt16 TargetReached = 0x400;
        /// <summary>
        /// The internal limit active
        /// </summary>
        public const UInt16 InternalLimitActive = 0x800;
        /// <summary>
        /// The operation mode bit12
        /// </summary>
        public const UInt16 OperationModeBit12 = 0x1000;
        /// <summary>
        /// The set point acknowledged
        /// </summary>
        public const UInt16 SetPointAcknowledged = OperationModeBit12;
        /// <summary>
        /// The homing attained
        /// </summary>
        public const UInt16 HomingAttained = OperationModeBit12;
        /// <summary>
        /// The homing complete
        /// </summary>
        public const UInt16 HomingComplete = OperationModeBit12 | TargetReached;
        /// <summary>
        /// The pvt mode active
        /// </summary>
        public const UInt16 PvtModeActive = OperationModeBit12;
        /// <summary>
        /// The operation mode bit13
        /// </summary>
        public const UInt16 OperationModeBit13 = 0x2000;
        /// <summary>
        /// The following error
        /// </summary>
        public const UInt16 FollowingError = OperationModeBit13;
        /// <summary>
        /// The homing error
        /// </summary>
        public const UInt16 HomingError = OperationModeBit13;
        /// <summary>
        /// The manufacturer bit14
        /// </summary>
        public const UInt16 ManufacturerBit14 = 0x4000;
        /// <summary>
        /// The manufacturer bit15
        /// </summary>
        public const UInt16 ManufacturerBit15 = 0x8000;
    }
}
