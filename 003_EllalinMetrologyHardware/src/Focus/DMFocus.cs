using System;
using System.Threading;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.Focus
{
    /// <summary>
    /// DMFocus uses two CAN motors to perform focus control.
    /// </summary>
    [ActivationFactory("DMFocus")]
    public class DMFocus : HardwareDevice, IFocus
    {
        #region private methods
        
        private static readonly ILog log = LogManager.GetLogger(typeof(DMFocus));
        private DualMotorEncodedFocus _motor;    

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="DMFocus"/> class.       
        /// </summary>
        /// The configuration section should look similar to the following:
        /// 
        /// <add name="Focus"
        /// typeName="DMFocus"
        /// versionString="1.0.0.0"
        /// DeviceReference="CAN7" />
        /// 
        /// <param name="configSection">The configuration section.</param>
        /// <param name="devices">The device collection.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public DMFocus(ConfigurationSection configSection, HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
        {
            string reference;

            if (configSection == null)
            {
                log.Error("DMFocus configuration section is a null reference");
                throw new ArgumentNullException("configSection", "DMFocus configuration section is a null reference.");
            }

            if (devices == null)
            {
                log.Error("DMFocus device collection is a null reference");
                throw new ArgumentNullException("devices", "DMFocus device collection is a null reference.");
            }

            reference = configSection.GetValue("DeviceReference");
            _motor = devices[reference] as DualMotorEncodedFocus;

            if (_motor == null)
            {
                log.Error("DMFocus invalid reference to dual motor focus device");
                throw new ArgumentException("DMFocus invalid reference to dual motor focus device.");
            }
        }

        #region public methods

        /// <summary>
        /// Locks the focus of the dual motor focus device, if the device is present.
        /// </summary>
        public void LockFocus()
        {
            //
            // Lock motor.
            //

            if (_motor != null)
            {
                _motor.LockFocus();
            }
        }

        /// <summary>
        /// This function starts the process of unlocking the focus and immediately returns without waiting for
        /// completion of this task. See IsFocusLocked to see when focus is actually unlocked.
        /// </summary>
        public void UnlockFocus()
        {
            //
            // Unlock motor.
            //

            if (_motor != null)
            {
                _motor.UnlockFocus();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the focus is focus is locked.
        /// </summary>
        /// <value><c>true</c> if this instance is focus locked; otherwise, <c>false</c>.</value>
        public bool IsFocusLocked
        {
            get
            {
                return (_motor != null) && _motor.IsFocusLocked;
            }
        }

        #endregion

        #region implementation

        /// <summary>
        /// Sets the device state depending on whether the focus motor was found.
        /// </summary>

        protected override void InitializeImplementation()
        {
            bool error = false;
            if (_motor == null)
            {
                log.Error("DMFocus initialization failed. Focus motor not found.");
                error = true;
            }

            if (!error)
            {
                SetHardwareDeviceState(HardwareDeviceState.Normal);
            }
            else
            {
                SetHardwareDeviceState(HardwareDeviceState.Uninitialized);
            }
        }

        /// <summary>
        /// Resets the this instance, setting it to it's unitialized state, then calling <see cref="Initialize"/> method
        /// </summary>
        protected override void ResetImplementation()
        {
            this.Initialize();
        }

        /// <summary>
        /// Called when [shutdown].
        /// </summary>
        protected override void ShutdownImplementation()
        {
            SetHardwareDeviceState(HardwareDeviceState.Shutdown);
        }

        #endregion

    }
}
