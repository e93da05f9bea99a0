/*
 * Lists the value types in which a DS401 pressure sensor input is read.
 */
using System;

namespace Ellalin.Metrology.Hardware.PressureSensor
{
    public enum DS401PressureSensorInputDataType
    {
        Byte,
        Short,
        Int,
        Float
    }
}
