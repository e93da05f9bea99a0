/*
 * A positive slope is 0 and the default, and a negative slope is 1.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum RampSlopePolarity
    {
        Positive = 0,
        Negative
    }
}
