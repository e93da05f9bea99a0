/*
 * Drives a diffuser disk through motor 1 of a dual-motor driver, exposing enable, target velocity
 * and mode of operation as disk-level members. Mode and actual-velocity notifications from motor 1
 * are re-raised as ModeOfOperationChanged and ActualVelocityChanged. Modes pass between
 * DiffuserDiskMode and Motor1ModesOfOperation by plain numeric casts, so the two enums must share
 * values.
 */
namespace Ellalin.Metrology.Can.Device
{
    using System;
    using Metrology.Common;
    using Metrology.Common.Factory;
    using Metrology.Common.Logging;
    using Metrology.Can.Configuration;
    using Metrology.Can.Device.DualMotor;
    using Metrology.Instrument.Interfaces;
    using Metrology.Instrument.Interfaces.Component;
    using Metrology.Can.DS301;

    /// <summary>
    /// The Diffuser Disk.
    /// </summary>
    [ActivationFactory("DiffuserDisk", false)]
    public class DiffuserDisk : DualMotor.DualMotorDriver
    {
        /// <summary>
        /// The log.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DiffuserDisk));
        /// <summary>
        /// Last mode reported through OnModeOfOperationChanged. It starts at the enum's zero value
        /// and is only updated when a motor 1 mode change arrives.
        /// </summary>
        private DiffuserDiskMode diffuserDiskMode;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DiffuserDisk"/> class.
        /// </summary>
        /// <param name="dev">The device.</param>
        [System.CLSCompliant(false)]
        public DiffuserDisk(IDS301Device dev)
            : base(dev)
        {
        }
        #endregion //Constructors

        #region DiffuserDisk Device
        /// <summary>
        /// Initializes the implementation.
        /// </summary>
        protected override void InitializeImplementation()
        {
            // The base DS402 initialisation runs before the state is marked Initialized and before
            // the disk is enabled by writing the motor 1 control word.
            base.InitializeImplementation(); //DS402 initialisation.
            base.SetHardwareDeviceState(HardwareDeviceState.Initialized);
            this.IsEnabled = true;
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
            if (log.IsTraceEnabled)
                log.Trace("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");

            base.MakeDeviceStateCurrent();
        }

        protected override void OnMotor1ModeOfOperationChanged(Motor1ModeOfOperationChangedEventArgs e)
        {
            base.OnMotor1ModeOfOperationChanged(e);
            // The motor mode is cast by number, so each motor mode value becomes the disk mode
            // with the same underlying value.
            DiffuserDiskMode mode = (DiffuserDiskMode)e.Mode;
            this.OnModeOfOperationChanged(new DiffuserDiskModeChangedEventArgs(mode));
        }

        protected void OnModeOfOperationChanged(DiffuserDiskModeChangedEventArgs e)
        {
            // Repeated notifications of the mode already held raise no event. A first report of
            // the zero-valued mode also raises none, because the field already holds it.
            if (this.diffuserDiskMode != e.Mode)
            {
                this.diffuserDiskMode = e.Mode;
                EventDispatcher.Fire(this.ModeOfOperationChanged, this, e);
            }
        }

        protected override void OnMotor1ActualVelocityChanged(DoubleValueEventArgs e)
        {
            base.OnMotor1ActualVelocityChanged(e);
            this.OnActualVelocityChanged(e);
        }

        protected void OnActualVelocityChanged(DoubleValueEventArgs e)
        {
            EventDispatcher.Fire(this.ActualVelocityChanged, this, e);
        }

        public void SetTargetVelocity(float velocity)
        {
            this.SetMotor1TargetVelocity(velocity);
        }

        public float GetTargetVelocity()
        {
            return this.GetMotor1TargetVelocity();
        }

        public void SetDiffuserDiskMode(DiffuserDiskMode mode)
        {
            // The reverse of the numeric cast used in OnMotor1ModeOfOperationChanged.
            Motor1ModesOfOperation motorMode = (Motor1ModesOfOperation)mode;
            this.SetMotor1ModeOfOperation(motorMode);
        }

        public DiffuserDiskMode GetDifferDiskMode()
        {
            // Reads the driver's motor 1 mode directly, while ModeOfOperation returns the cached
            // value, which changes only once a mode change notification has been handled.
            return (DiffuserDiskMode)this.Motor1ModeOfOperation;
        }

        public DiffuserDiskMode ModeOfOperation
        {
            get { return this.diffuserDiskMode; }
        }

        public bool IsEnabled
        {
            get 
            { 
                // Reading uses the status word, while writing builds a control word, so the value
                // read back comes from the device status, not from the last value set.
                return this.Motor1StatusWord.IsEnabled; 
            }
            set
            {
                Motor1ControlWord control = Motor1ControlWord.SetEnabled(value);
                this.SetMotor1ControlWord(control);
            }
        }

        public float ActualVelocity
        {
            get { return Motor1ActualVelocity; }
        }

        public event EventHandler<DiffuserDiskModeChangedEventArgs> ModeOfOperationChanged;
        public event EventHandler<DoubleValueEventArgs> ActualVelocityChanged;

        #endregion // DiffuserDisk
    }
}
