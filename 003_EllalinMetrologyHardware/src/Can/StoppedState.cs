/*
 * The stopped state of the CAN hardware state machine: Start hands the hardware a new
 * OperationalState, Shutdown hands it a new ShutdownState, Stop leaves things as they are and
 * Initialize throws.
 */
using System;

using Ellalin.Can;
using Ellalin.Can.Protocols.Common;
using Ellalin.Can.Protocols;


namespace Ellalin.Metrology.Hardware.Can
{
    [Serializable]
    public class StoppedState : CanHardwareState
    {
        public StoppedState(CanHardware hardware) : base(hardware)
        {
        }

        public override void Initialize()
        {
            throw new InvalidOperationException("Initialize not allowed in the stopped state.");
        }

        public override void Start()
        {
            Hardware.SetHardwareState(new OperationalState(this.Hardware));
        }

        /// <summary>
        /// Stopping a device that is already stopped does nothing, so repeated Stop calls are
        /// harmless.
        /// </summary>
        public override void Stop()
        {
        }

        public override void Shutdown()
        {
            Hardware.SetHardwareState(new ShutdownState(this.Hardware));
        }

        private void ActivateState()
        {
        }

        public override HardwareState State
        {
            get { return HardwareState.Stopped; }
        }
    }
}
