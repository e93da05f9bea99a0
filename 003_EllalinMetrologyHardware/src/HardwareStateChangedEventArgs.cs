/*
 * Event data that carries one HardwareState. The state is fixed when the arguments are built and
 * is read through State, so every handler of a single event sees the same value.
 */
namespace Ellalin.Metrology.Hardware
{
    using System;

    public class HardwareStateChangedEventArgs : EventArgs
    {
        #region Data Members
        
        private HardwareState state;

        #endregion Data Members

        #region Object & Object Factory Management

        public HardwareStateChangedEventArgs( HardwareState state )
        {
            this.state = state;
        }
        
        #endregion Object & Object Factory Management

        #region Public Properties

        /// <summary>
        /// This property contains the <see cref="HardwareState"/> of the hardware device that fired the event.
        /// </summary>
        public HardwareState State { get { return state; } }

        #endregion Public Properties
    }
}
