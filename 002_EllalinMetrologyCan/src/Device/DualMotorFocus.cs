namespace Ellalin.Metrology.Can.Device
{
    using Metrology.Common.Factory;
    using Metrology.Common.Logging;
    using Metrology.Can.Configuration;
    using Metrology.Instrument.Interfaces;
    using Metrology.Instrument.Interfaces.Component;
    using Metrology.Can.DS301;

    /// <summary>
    /// The Dual Motor Focus.
    /// </summary>
    [ActivationFactory("DualMotorFocus", false)]
    public class DualMotorFocus : DualMotor.DualMotorDriver
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DualMotorFocus));

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DualMotorFocus"/> class.
        /// </summary>
        /// <param name="dev">The dev.</param>
        [System.CLSCompliant(false)]
        public DualMotorFocus(IDS301Device dev)
            : base(dev)
        {
        }
        #endregion //Constructors

        #region DualMotor Device
        /// <summary>
        /// Initializes the implementation.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation(); //DS402 initialization.
            base.SetHardwareDeviceState(HardwareDeviceState.Initialized);
        }

        public bool IsFocusLocked
        {
            get
            {
                return IsMotor1KeypressLocked;
            }
        }

        /// <summary>
        /// Initializes the transmit pdo processing.
        /// </summary>
        protected override void InitializeTransmitPdoProcessing()
        {
            base.InitializeTransmitPdoProcessing();
            foreach (PdoMap map in this.Dictionary.TransmitPdoMaps)
            {
                if (map.IsEnabled)
                {
                }
            }
        }

        /// <summary>
        /// Verifies the device configuration.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            base.VerifyDeviceConfiguration();
        }

        /// <summary>
        /// Makes the device state current.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
                log.Debug("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");

            base.MakeDeviceStateCurrent();
        }

        /// <summary>
        /// Locks the focus selection. A pressed hardware button or active velocity mode
        /// will activate the lock.
        /// </summary>
        public void LockFocus()
        {
            this.LockMotor1();
        }

        /// <summary>
        /// Unlocks the focus selection by entering velocity mode.
        /// </summary>
        public void UnlockFocus()
        {
            this.UnlockMotor1();
        }

        #endregion // DualMotor
    }
}
