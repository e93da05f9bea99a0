using System;

namespace Ellalin.Metrology.Hardware.Can
{
    /// <summary>   Descibes the pre-operational state of the hardware operations.   </summary>
    [Serializable]
    public class PreOperationalState : CanHardwareState
    {
        /// <summary>   Initialises a new instance of the Ellalin.Metrology.Hardware.Can.PreOperationalState
        ///             class.  </summary>
        ///
        /// <param name="hardware"> The hardware interface.     </param>
        public PreOperationalState(CanHardware hardware)
            : base(hardware)
        {
        }

        #region Hardware State Operations

        /// <summary>   Initializes the subsystem.  </summary>
        public override void Initialize()
        {
            throw new InvalidOperationException("Initialize not allowed in the pre-operational state.");
        }

        /// <summary>   Starts the subsystem.  </summary>
        public override void Start()
        {
            this.Hardware.SetHardwareState(new OperationalState(this.Hardware));
        }

        /// <summary>   Stops the subsystem.  </summary>
        public override void Stop()
        {
            this.Hardware.SetHardwareState(new StoppedState(this.Hardware));
        }

        /// <summary>   Shut down the subsystem.  </summary>
        public override void Shutdown()
        {
            this.Hardware.SetHardwareState(new ShutdownState(this.Hardware));
        }

        private void ActivateState()
        {
        }
        #endregion

        #region Public Properties

        /// <value> The current state of the hardware.  </value>
        public override HardwareState State
        {
            get { return HardwareState.PreOperational; }
        }

        #endregion
    }
}
