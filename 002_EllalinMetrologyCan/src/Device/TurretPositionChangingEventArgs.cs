namespace Ellalin.Metrology.Can.Device {
    using System;
    using Ellalin.Metrology.ErrorHandling;

    /// <summary>
    /// Class TurretPositionChangingEventArgs.
    /// </summary>
    public class TurretPositionChangingEventArgs:
        EventArgs {

        private int currentPosition = 0;
        private int setPosition = 0;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="currentPosition"> The current turret position.</param>
        /// <param name="setPosition"> The position that the turret is changing to.</param>
        public TurretPositionChangingEventArgs(int currentPosition, int setPosition) {
            this.currentPosition = currentPosition;
            this.setPosition = setPosition;
        }

        /// <summary>
        /// Gets the current position.
        /// </summary>
        /// <value> The current position. </value>
        public int CurrentPosition {
            get {
                return currentPosition;
            }
        }

        /// <summary>
        /// Gets the set position.
        /// </summary>
        /// <value> The set position. </value>
        public int DesiredPosition {
            get {
                return setPosition;
            }
        }
    }
}
