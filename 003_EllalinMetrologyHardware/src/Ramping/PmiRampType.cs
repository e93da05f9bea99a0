/*
 * Lists Pmi ramp kinds as 1 and 2, so default(PmiRampType) is 0, which names no member.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public enum PmiRampType
    {
        Pmi = 1,
        SinPsi = 2
    }
}
