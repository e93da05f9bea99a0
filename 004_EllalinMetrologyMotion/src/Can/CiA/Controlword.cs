/*
 * The bits of the CiA 402 controlword (object 0x6040) that the DS402 axis states set and clear.
 */
using System;

namespace Ellalin.Metrology.Can.CiA
{
    [Flags]
    public enum Controlword : ushort
    {
        SwitchOn = 0x0001,
        EnableVoltage = 0x0002,
        QuickStop = 0x0004,
        EnableOperation = 0x0008,
        /// <summary>Bit 4 in homing mode: homing operation start.</summary>
        EndOfHome = 0x0010,
        Halt = 0x0100
    }
}
