/*
 * Holds one status-word bit mask per device state. Several states share the same mask value, so a
 * mask only picks which bits to compare, not which state applies. The private constructor stops
 * anyone creating an instance.
 */
using System;

namespace Ellalin.Metrology.Can.DS402
{
    [CLSCompliant(false)]
    public sealed class DeviceStateMasks
    {
        public const UInt16 NotReadyToSwitchOnMask = 0x004F;
        public const UInt16 SwitchOnDisabledMask = 0x004F;
        public const UInt16 ReadyToSwitchOnMask = 0x006F;
        public const UInt16 SwitchedOnMask = 0x006F;
        public const UInt16 OperationEnabledMask = 0x006F;
        public const UInt16 QuickStopActiveMask = 0x006F;
        public const UInt16 FaultReactionActiveMask = 0x004F;
        public const UInt16 FaultMask = 0x004F;

        private DeviceStateMasks()
        { }
    }
}
