/*
 * Describes a turret's fixed traits: motorization, position count and whether it has an encoder.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public interface ITurretConfiguration
    {
        bool IsMotorized { get; }
        int NumberOfPositions { get; }
        bool HasEncoder { get; }
    }
}
