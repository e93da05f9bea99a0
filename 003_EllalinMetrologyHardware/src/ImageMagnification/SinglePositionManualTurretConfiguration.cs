/*
 * A fixed turret description: manual, one position, no encoder.
 */
namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    internal class SinglePositionManualTurretConfiguration : ITurretConfiguration
    {
        public bool IsMotorized { get { return false; } }
        public int NumberOfPositions { get { return 1; } }
        public bool HasEncoder { get { return false; } }
    }
}
