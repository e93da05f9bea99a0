/*
 * Scan ramp kinds are numbered 1 to 4, and no member has the value 0.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum ScanRampType
    {
        Swli = 1,
        SinPsi = 2,
        Btw1 = 3,
        Btw2 = 4
    }
}
