/*
 * Ramp shape is Linear (0, the default) or Quadratic (1).
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum RampShape
    {
        Linear = 0,
        Quadratic
    }
}
