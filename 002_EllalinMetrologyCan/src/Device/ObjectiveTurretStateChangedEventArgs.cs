using System;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// The event arguments for the ObjectiveTurretChanged event.
    /// </summary>
    public class ObjectiveTurretStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Backing field for State.
        /// </summary>
        private ObjectiveTurretState state;

        /// <summary>
        /// Initializes a new instance of the ObjectiveTurretStateChangedEventArgs class.
        /// </summary>
        /// <param name="state">The state of the objective turret.</param>
        public ObjectiveTurretStateChangedEventArgs(ObjectiveTurretState state)
        {
            this.state = state;
        }

        /// <summary>
        /// Gets the state of the objective turret.
        /// </summary>
        public ObjectiveTurretState State
        {
            get { return state; }
        }
    }
}
