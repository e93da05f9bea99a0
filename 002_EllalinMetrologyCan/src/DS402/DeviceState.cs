using System;

namespace Ellalin.Metrology.Can.DS402
{
    /// <summary>
    /// Provides CAN State definitions for DS 402 devices.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class DeviceState
    {
        /// <summary>
        /// DeviceState.NotReadyToSwitchOn State Machine State.
        /// </summary>
        public const UInt16 NotReadyToSwitchOn = 0x00;
        /// <summary>
        /// DeviceState.SwitchOnDisabled State Machine State.
        /// </summary>
        public const UInt16 SwitchOnDisabled = 0x40;
        /// <summary>
        /// DeviceState.ReadyToSwitchOn State Machine State.
        /// </summary>
        public const UInt16 ReadyToSwitchOn = 0x21;
        /// <summary>
        /// DeviceState.SwitchedOn State Machine State.
        /// </summary>
        public const UInt16 SwitchedOn = 0x23;
        /// <summary>
        /// DeviceState.OperationEnabled State Machine State.
        /// </summary>
        public const UInt16 OperationEnabled = 0x27;
        /// <summary>
        /// DeviceState.QuickStopActive State Machine State.
        /// </summary>
        public const UInt16 QuickStopActive = 0x07;
        /// <summary>
        /// DeviceState.FaultReactionActive State Machine State.
        /// </summary>
        public const UInt16 FaultReactionActive = 0x0F;
        /// <summary>
        /// DeviceState.Fault State Machine State.
        /// </summary>
        public const UInt16 Fault = 0x08;
        /// <summary>
        /// DeviceState.Unknown State Machine State.
        /// </summary>
        public const UInt16 Unknown = UInt16.MaxValue;

        /// <summary>
        /// Initializes a new instance of the DeviceState class.
        /// </summary>
        private DeviceState()
        {
        }


        /// <summary>
        /// Retrieves the correct device state term from the status word.
        /// </summary>
        /// <param name="statusWord">The status word.</param>
        /// <returns>The device state.</returns>
        public static UInt16 GetDeviceState(UInt16 statusWord)
        {
            //strip away some bits we don't use to determine state
            if ((statusWord & 0x004F) == NotReadyToSwitchOn)
            {
                return NotReadyToSwitchOn;
            }
            else if ((statusWord & 0x004F) == SwitchOnDisabled)
            {
                return SwitchOnDisabled;
            }
            else if ((statusWord & 0x006F) == ReadyToSwitchOn)
            {
                return ReadyToSwitchOn;
            }
            else if ((statusWord & 0x006F) == SwitchedOn)
            {
                return SwitchedOn;
            }
            else if ((statusWord & 0x006F) == OperationEnabled)
            {
                return OperationEnabled;
            }
            else if ((statusWord & 0x006F) == QuickStopActive)
            {
                return QuickStopActive;
            }
            else if ((statusWord & 0x004F) == FaultReactionActive)
            {
                return FaultReactionActive;
            }
            else if ((statusWord & 0x004F) == Fault)
            {
                return Fault;
            }
            else
            {
                return Unknown;
            }
        }
    }
}
