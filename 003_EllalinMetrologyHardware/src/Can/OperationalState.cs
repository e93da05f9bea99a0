/*
 * Represents the running state of the CAN hardware state machine. Initialize is refused, Start
 * does nothing, and Stop or Shutdown hand the hardware a new StoppedState or ShutdownState through
 * SetHardwareState, so the next call is answered by that state.
 */
namespace Ellalin.Metrology.Hardware.Can
{
    using System;
    using Ellalin.Metrology.Common.Logging;

    [Serializable]
    public class OperationalState : CanHardwareState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OperationalState));

        public OperationalState(CanHardware hardware)
            : base(hardware)
        {
        }

        public override void Initialize()
        {
            throw new System.InvalidOperationException("Initialize not allowed in the operational state.");
        }

        public override void Start()
        {
        }

        public override void Stop()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Stop");
            }

            this.Hardware.SetHardwareState(new StoppedState(this.Hardware));
        }

        public override void Shutdown()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Shutdown");
            }

            // ShutdownState does its whole device teardown in its constructor, so the hardware is
            // already torn down by the time it becomes the current state.
            this.Hardware.SetHardwareState(new ShutdownState(this.Hardware));
        }

        private void ActivateState()
        {
        }

        public override HardwareState State
        {
            get { return HardwareState.Operational; }
        }
    }
}
