using System;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Provides data for the <see cref="IZoomTurret.PositionTableChanged"/> event. 
    /// </summary>
    public class ZoomTurretPositionTableChangedEventArgs : EventArgs
    {
        private ZoomTurretPositionCollection positions;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomTurretPositionTableChangedEventArgs"/> class.
        /// </summary>
        /// <param name="positions">Hardware and optical information about all turret positions.</param>
        public ZoomTurretPositionTableChangedEventArgs(ZoomTurretPositionCollection positions)
            : base()
        {
            this.positions = positions;
        }

        /// <summary>
        /// Gets hardware and optical information about all turret positions.
        /// </summary>
        public ZoomTurretPositionCollection Positions
        {
            get { return this.positions; }
        }

    }
}
