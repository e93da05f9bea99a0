/*
 * Bipolar is 0 and so the default, and Unipolar is 1.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum RampPolarity
    {
        Bipolar = 0,
        Unipolar
    }
}
