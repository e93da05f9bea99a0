/*
 * Extends a ramp with a read-only default Pzt gain.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IPmiRamp : IRamp
    {
        double DefaultPztGain { get; }
    }   
}
