using System;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Specific flags identifing the conditions used to trigger a reset of the bridge.
    /// </summary>
    [Flags]
    public enum BridgeResetTypes
    {
        /// <summary>
        /// The CAN Bus controller detected a reset due to internal Clock PLL lost lock.
        /// </summary>
        PllLostLock = 1 << 0,

        /// <summary>
        /// The CAN Bus controller detected a reset because the Clock PLL Lock failed to converage
        /// after power up.
        /// </summary>
        PllLockClock = 1 << 1,

        /// <summary>
        /// The CAN Bus controller detected a reset because an external device asserted RSTi.
        /// </summary>
        ExternalDeviceRsti = 1 << 2,

        /// <summary>
        /// The CAN Bus controller detected a reset because power cycled.
        /// </summary>
        PowerUp = 1 << 3,

        /// <summary>
        /// The CAN Bus controller detected a reset because the watchdog timer expired.
        /// </summary>
        Watchdog = 1 << 4,

        /// <summary>
        /// The CAN Bus controller detected a reset because the SYSRSTREQ bit is set in the ARM Cortex M0
        /// to request a system reset.
        /// </summary>
        Software = 1 << 5,

        /// <summary>
        /// The Can Bus controller detected a reset because the supply voltage an internal Nreset line
        /// falls below the nominal range.
        /// </summary>
        LowVoltage = 1 << 6,
    }

    /// <summary>
    /// Specific flags identifing the conditions the existed when the Can Bridge card last reset itself.
    /// </summary>
    [Flags]
    public enum BridgeStates
    {
        /// <summary>
        /// Estop is Active, meaning CSUSB should shut of the brake power supply.
        /// </summary>
        EStop = 1 << 0,

        /// <summary>
        /// Positive half of 12v is out of range.
        /// </summary>
        PositiveTrip12Volt = 1 << 1,

        /// <summary>
        /// Negative half of 12v is out of range.
        /// </summary>
        NegativeTrip12Volt = 1 << 2,

        /// <summary>
        /// 12v Power is present IL232 connetion.
        /// </summary>
        External12VoltPower = 1 << 3, //12 Volt Power IL232 secondary end,

        /// <summary>
        /// Power on the inside of the IL232 galvanic isolator is present.
        /// </summary>
        GalvanicIsolation = 1 << 4, //IL232 is in high state

        /// <summary>
        /// Power on the outside of the IL232 galvanic isolator is present.
        /// </summary>
        ExternalCanPower = 1 << 5, //Secondary IL232 can bus power present

        /// <summary>
        /// No flag set: the bridge is powered off or in standby.
        /// </summary>
        PowerOffStandby = 0,

        /// <summary>
        /// The state has not been read from the bridge yet.
        /// </summary>
        Unknown = -1,
    }
}
