using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Class to represent a control word command for a DS402 node.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class DeviceCommand
    {
        /// <summary>
        /// Value for the command to shutdown the device.
        /// </summary>
        public const ushort Shutdown = 0x6;

        /// <summary>
        /// Value for the command to switch on the device.
        /// </summary>
        public const ushort SwitchOn = 0x7;

        /// <summary>
        /// Value for the command to disable the device voltage.
        /// </summary>
        public const ushort DisableVoltage = 0x0;

        /// <summary>
        /// Value for the command to quickstop the device.
        /// </summary>
        public const ushort QuickStop = 0x2;

        /// <summary>
        /// Value for the command to disable the operation of the device.
        /// </summary>
        public const ushort DisableOperation = 0x7;

        /// <summary>
        /// Value for the command to enable the operation of the device.
        /// </summary>
        public const ushort EnableOperation = 15;

        /// <summary>
        /// Value for the command to reset the fault.
        /// </summary>
        public const ushort FaultReset = 0x80;

        /// <summary>
        /// Value for the command to halt the device.
        /// </summary>
        public const ushort SetHalt = 0x100;

        /// <summary>
        /// Value for the command to remove the halt command from the device.
        /// </summary>
        public const ushort ClearHalt = 0xFEFF;

        /// <summary>
        /// Value for the command to start a homing operation.
        /// </summary>
        public const ushort SetHomingOperationStart = 0x10;

        /// <summary>
        /// Value for the command to remove the start homing command from the device.
        /// </summary>
        public const ushort ClearHomingOperationStart = 0xFFEF;

        /// <summary>
        /// Value for the command to start a PVT move on the device.
        /// </summary>
        public const ushort SetStartPvtMove = 0x10;

        /// <summary>
        /// Value for the command to remove the start PVT move command from the device.
        /// </summary>
        public const ushort ClearStartPvtMove = 0xFFEF;

        /// <summary>
        /// Value for the command to start a profile position move on the device.
        /// </summary>
        public const ushort SetNewSetPoint = 0x10;

        /// <summary>
        /// Value for the command to remove the set new setpoint command from the device.
        /// </summary>
        public const ushort ClearNewSetPoint = 0xFFEF;

        /// <summary>
        /// Value for the command to indicate the set point should be changed immediaetly on the device.
        /// </summary>
        public const ushort SetChangeSetImmediately = 0x20;

        /// <summary>
        /// Value for the command to remove the change setpoint immediately command from the device.
        /// </summary>
        public const ushort ClearChangeSetImmediately = 0xFFDF;

        /// <summary>
        /// Value for the command to put the device into the relative move mode.
        /// </summary>
        public const ushort SetRelativeMoveMode = 0x40;

        /// <summary>
        /// Value for the command to remove the set relative move mode.
        /// </summary>
        public const ushort ClearRelativeMoveMode = 0xFFBF;

        /// <summary>
        /// Prevents a default instance of the DeviceCommand class from being created.
        /// </summary>
        private DeviceCommand()
        {
        }
    }
}
