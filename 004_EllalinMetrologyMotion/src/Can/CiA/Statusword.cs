/*
 * The bits of the CiA 402 statusword (object 0x6041) that the homing state reads.
 */
using System;

namespace Ellalin.Metrology.Can.CiA
{
    [Flags]
    public enum Statusword : ushort
    {
        TargetReached = 0x0400,
        HomingAttained = 0x1000,
        HomingError = 0x2000
    }
}
