/*
 * Gives the two ramp directions, with explicit values 0 and 1.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum RampDirection
    {
        Downward = 0,
        Upward = 1,
    }
}
