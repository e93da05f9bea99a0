/*
 * Lists ramp types with explicit values 0 to 3, with Scanning as the default.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum RampType
    {
        Scanning = 0,
        Pmi = 1,
        Ftpsi = 2,
        SinPsi = 3
    }
}
