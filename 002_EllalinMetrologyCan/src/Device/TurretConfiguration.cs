/*
 * Decodes a turret configuration byte into a slot count and a motorized flag. The default
 * constructor leaves it non-motorized with zero positions.
 */
using System;

namespace Ellalin.Metrology.Can.Device
{
    public class TurretConfiguration
    {
        #region Constants
        private const int turretConfigurationMotorizedBitMask = 0x80;
        private const int turretConfigurationPositionsBitMask = 0x07;
        #endregion

        #region Member Variables
        private bool motorized;
        private int positions;
        #endregion

        public TurretConfiguration()
        { }

        public TurretConfiguration(byte configuration)
            : this()
        {
            // Only the low three bits hold the count, giving 0 to 7, and bit 0x80 is the motorized
            // flag. For example, 0x86 gives 6 positions, motorized.
            positions = configuration & turretConfigurationPositionsBitMask;
            motorized = Convert.ToBoolean(configuration & turretConfigurationMotorizedBitMask);
        }

        #region Properties
        public bool IsMotorized
        {
            get { return motorized; }
        }

        public int Positions
        {
            get { return positions; }
        }
        #endregion
    }
}
