/*
 * Defines a contract that only reports which ramp type a specification describes.
 */
namespace Ellalin.Metrology.Hardware.Ramping
{
    public interface IRampSpecification
    {
        RampType RampType { get; }
    }
}
