/*
 * Marks a DS401 pressure sensor input as analog (0) or digital (1).
 */
namespace Ellalin.Metrology.Hardware.PressureSensor
{
    public enum DS401PressureSensorInputType
    {
        Analog = 0,
        Digital
    }
}
