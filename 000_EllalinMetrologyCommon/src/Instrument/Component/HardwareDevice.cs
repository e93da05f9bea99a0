namespace Ellalin.Metrology.Instrument.Interfaces.Component
{
    using System;

    /// <summary>
    /// Base class of hardware devices. Initialize, Reset and Shutdown call the protected
    /// *Implementation methods that derived classes override; derived classes report their
    /// progress through SetHardwareDeviceState. Devices are handed on by reference
    /// (MarshalByRefObject), so MarshalByRefHardwareDevice adds nothing to this class.
    /// </summary>
    public abstract class HardwareDevice : MarshalByRefObject, IHardwareDevice
    {
        private HardwareDeviceState hardwareDeviceState = HardwareDeviceState.Uninitialized;
        private string idString = string.Empty;

        /// <summary>
        /// Gets the numeric id of the device; 0 unless a derived class overrides it.
        /// </summary>
        public virtual int DeviceId
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the id string set with SetIdString.
        /// </summary>
        public virtual string DeviceIdString
        {
            get { return this.idString; }
        }

        /// <summary>
        /// Gets the current state of the device.
        /// </summary>
        public HardwareDeviceState HardwareDeviceState
        {
            get { return this.hardwareDeviceState; }
        }

        /// <summary>
        /// Gets whether the device is in any state other than Uninitialized or Shutdown.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return this.hardwareDeviceState != HardwareDeviceState.Uninitialized
                    && this.hardwareDeviceState != HardwareDeviceState.Shutdown;
            }
        }

        /// <summary>
        /// Sets the id string of the device.
        /// </summary>
        public void SetIdString(string id)
        {
            this.idString = id;
        }

        /// <summary>
        /// Initializes the device by calling InitializeImplementation.
        /// </summary>
        public void Initialize()
        {
            this.InitializeImplementation();
        }

        /// <summary>
        /// Resets the device by calling ResetImplementation.
        /// </summary>
        public void Reset()
        {
            this.ResetImplementation();
        }

        /// <summary>
        /// Shuts the device down by calling ShutdownImplementation.
        /// </summary>
        public void Shutdown()
        {
            this.ShutdownImplementation();
        }

        /// <summary>
        /// Sets the state of the device.
        /// </summary>
        protected void SetHardwareDeviceState(HardwareDeviceState state)
        {
            this.hardwareDeviceState = state;
        }

        /// <summary>
        /// Initializes the device; the base marks it Initialized.
        /// </summary>
        protected virtual void InitializeImplementation()
        {
            this.SetHardwareDeviceState(HardwareDeviceState.Initialized);
        }

        /// <summary>
        /// Resets the device; the base does nothing.
        /// </summary>
        protected virtual void ResetImplementation()
        {
        }

        /// <summary>
        /// Shuts the device down; the base marks it Shutdown.
        /// </summary>
        protected virtual void ShutdownImplementation()
        {
            this.SetHardwareDeviceState(HardwareDeviceState.Shutdown);
        }
    }
}
