/*
 * Lists ramp device kinds, numbered from Custom at 0 to PiDigital at 4.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum RampDeviceType
    {
        Custom = 0,
        Powfoc,
        Pzt,
        Axis,
        PiDigital
    }
}
