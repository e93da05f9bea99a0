/*
 * Exposes the dual-motor CAN driver's second motor as a focus drive: its keypress lock serves as
 * the focus lock, and the hardware is put into low-power state after initialization. The other
 * overrides defer to the base class, and MakeDeviceStateCurrent adds a debug trace.
 */
namespace Ellalin.Metrology.Can.Device
{
    using System;
    using DS301;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;

    using Device.DualMotor;
    using Ellalin.Metrology.Instrument.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;


    [ActivationFactory("DualMotorEncodedFocus", false)]
    public class DualMotorEncodedFocus : DualMotorDriver
    {
        private readonly static ILog log = LogManager.GetLogger(typeof(DualMotorEncodedFocus));

        [CLSCompliant(false)]
        public DualMotorEncodedFocus(IDS301Device dev)
            : base(dev)
        {
        }

        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            // Runs after base initialization, so the low-power state is applied to a device that
            // is already set up.
            SetHardwareDeviceState(HardwareDeviceState.LowPower);
        }

        public bool IsFocusLocked
        {
            // LockFocus and UnlockFocus change this same motor 2 lock.
            get { return IsMotor2KeypressLocked; }
        }

        protected override void InitializeTransmitPdoProcessing()
        {
            base.InitializeTransmitPdoProcessing();
        }

        protected override void VerifyDeviceConfiguration()
        {
            base.VerifyDeviceConfiguration();
        }

        public override void MakeDeviceStateCurrent()
        {
            // The guard skips building the string when debug logging is off; for node 0x1A the
            // message reads "ID: 1A MakeDeviceStateCurrent".
            if (log.IsDebugEnabled)
                log.Debug("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");

            base.MakeDeviceStateCurrent();
        }

        public void LockFocus()
        {
            LockMotor2();
        }

        public void UnlockFocus()
        {
            UnlockMotor2();
        }
    }
}
