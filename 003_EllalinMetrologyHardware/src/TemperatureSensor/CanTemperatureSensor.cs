/*
 * Exposes one channel of a networked temperature device as a sensor that keeps its latest reading
 * in Celsius and converts it on request. The constructor reads the node id and channel from
 * configuration, looks up the device, and sets the initial enabled state. InitializeImplementation
 * checks that the device exists and has enough channels, then subscribes TemperatureChanged and
 * marks the sensor connected. Readings reach lastMeasuredTempValue only through that event
 * handler, while UpdateSensorReading either asks the device for a new value or stores NaN.
 * Subscribers to SensorValueChanged are attached directly to the stored value object, so they see
 * every value set here, NaN included.
 */
using System;
using System.Linq;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;

namespace Ellalin.Metrology.Hardware.TemperatureSensor
{
    /// <summary>
    /// Provides the concrete implementation of a Temperature Sensor positioned on a CAN bus and associated
    /// with a DS401 device
    /// </summary>
    [ActivationFactoryAttribute("CanTemperatureSensor", false)]
    public class CanTemperatureSensor : HardwareDevice, ITemperatureSensor
    {
        /// <summary>
        /// A single logger is shared by every instance of this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CanTemperatureSensor));

        /// <summary>
        /// Keys looked up in the configuration section for the device node and the channel number.
        /// </summary>
        private const String ParamNameNodeId = "NodeId";
        private const String ParamNameTempChannel = "TempChannel";

        /// <summary>
        /// Fallbacks used when there is no configuration section or a key is missing, so an empty
        /// setup reads channel 1 of the node "TempSensor".
        /// </summary>
        private const String DefaultNodeId = "TempSensor";
        private const int DefaultTempChannel = 1;

        /// <summary>
        /// Resolved once in the constructor, and null when the looked-up entry is not a
        /// TemperatureSensor; that null is only reported by InitializeImplementation.
        /// </summary>
        private Ellalin.Metrology.Can.Device.TemperatureSensor canDevice;

        private TemperatureConverter converter;
        /// <summary>
        /// Holds the latest reading, always stored in Celsius; NaN marks that no valid reading is
        /// available.
        /// </summary>
        private UnitNumberWithEvents lastMeasuredTempValue;

        private string sensorName;

        private bool enabled;

        int tempChannel;
        string sensorNodeId;

        /// <summary>
        /// The constructor for a sensor using a Temperature Sensor on a can bus
        /// </summary>
        /// <param name="sectionId">The settings file section defining this Analog Sensor</param>
        /// <param name="sensorName">The name of this Analog Sensor</param>
        /// <param name="enabled">Flag indicating whether this sensor's opening state is enabled</param>
        /// <param name="config">A ConfigurationSection object containing a key value pair map of configuration parameters.</param>
        /// <param name="devices">An instance of the HardwareDeviceCollection container, allowing access to all other
        /// installed hardware devices.</param>
        public CanTemperatureSensor(String sectionId, String sensorName, bool enabled, ConfigurationSection config, HardwareDeviceCollection devices)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Starting configuration of CanTemperatureSensor[{0}].", sensorName);
            }

            // All three checks run before any field is set, so a failed construction never
            // registers the sensor in the device collection.
            if (string.IsNullOrEmpty(sectionId))
            {
                String exceptionText = "DS401PressureSensor configuration failed. DS401PressureSensor requires a valid sensorId value.";
                throw new ArgumentNullException("sectionId", exceptionText);
            }

            if (string.IsNullOrEmpty(sensorName))
            {
                String exceptionText = "CanTemperatureSensor configuration failed. CanTemperatureSensor requires a valid sensorName value.";
                throw new ArgumentNullException("sensorName", exceptionText);
            }

            if (devices == null)
            {
                String exceptionText = "CanTemperatureSensor requires a valid HardwareDeviceCollection reference.";
                throw new ArgumentNullException("devices", exceptionText);
            }

            // start with the default node id and channel
            sensorNodeId = DefaultNodeId;
            tempChannel = DefaultTempChannel;
            // Without a configuration section the defaults assigned above stay in place.
            if (config != null)
            {
                sensorNodeId = config.GetValue(ParamNameNodeId, DefaultNodeId);
                tempChannel = config.GetValue(ParamNameTempChannel, DefaultTempChannel);
            }

            converter = new TemperatureConverter();
            // Starts as NaN, so a reading taken before the first device event reports "not a
            // number".
            lastMeasuredTempValue = new UnitNumberWithEvents(converter, double.NaN);

            // The "as" cast yields null rather than throwing when the entry is some other kind of
            // device.
            canDevice = devices[sensorNodeId] as Ellalin.Metrology.Can.Device.TemperatureSensor;

            this.sensorName = sensorName;
            SetIdString(sectionId);
            this.enabled = enabled;

            // Both paths call UpdateSensorReading, so a sensor created disabled immediately stores
            // NaN.
            if (enabled)
            {
                EnableSensor();
            }
            else
            {
                DisableSensor();
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Finished configuration of CanTemperatureSensor {0}.", this.sensorName);
            }

            // The sensor adds itself to the shared collection only after it is fully configured.
            devices.Add(this);

            return;
        }

        /// <summary>
        /// Channel number to read from the TempSensor hardware device
        /// </summary>
        public int TemperatureChannel
        {
            get
            {
                return tempChannel;
            }
            set
            {
                // The new channel takes effect at once, because TemperatureChanged and
                // UpdateSensorReading read tempChannel on every call.
                tempChannel = value;
            }
        }

        /// <summary>
        /// Node Id of the TempSensor providing the sensor data
        /// </summary>
        public string SensorNodeId
        {
            get
            {
                return sensorNodeId;
            }
            set
            {
                // canDevice was resolved from the node id in the constructor, so changing this
                // value later does not switch to another device.
                sensorNodeId = value;
            }
        }


        /// <summary>
        /// Provides monitoring of new Temperature values being reported from the specific sensor hardware device
        /// </summary>
        /// <param name="sender">Source of this event, which is the specific TemperatureSensor hardware device</param>
        /// <param name="e">Event args that indicate which sensor reading has been updated, and the new value</param>
        private void TemperatureChanged(object sender, AnalogInputFloatChangedEventArgs e)
        {
            // This method handles the event notification from the device.  If the new
            // value has been received for the channel associated with this sensor
            // and the sensor is enabled, the value is stored.
            if (e.Channel == tempChannel && enabled == true)
            {
                // Device values are taken as Celsius, and conversion to other units happens only
                // when a reading is requested.
                lastMeasuredTempValue.SetValue(e.Input, Unit.Celsius);
            }

            return;
        }

        /// <summary>
        /// The name of this sensor
        /// </summary>
        public string SensorName
        {
            get
            {
                return this.sensorName;
            }
        }

        /// <summary>
        /// Returns the current enabled status of this sensor
        /// If the sensor is not enabled, all readings will report indeterminate
        /// </summary>
        public bool IsSensorEnabled
        {
            get
            {
                return this.enabled;
            }
        }

        /// <summary>
        /// Enables reading of the sensor value
        /// </summary>
        /// <returns>Flag indicated successful enable</returns>
        public bool EnableSensor()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Enabling CanTemperatureSensor [{0}].", this.sensorName);
            }

            // The flag is set before UpdateSensorReading, which decides between requesting a value
            // and storing NaN.
            this.enabled = true;

            UpdateSensorReading();

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("CanTemperatureSensor [{0}] enabled.", this.sensorName);
            }

            return true;
        }

        /// <summary>
        /// Disables the reading of sensor values
        /// </summary>
        /// <returns>Flag indicating successful disable</returns>
        public bool DisableSensor()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Disabling CanTemperatureSensor [{0}].", this.sensorName);
            }

            // Once the flag is cleared, TemperatureChanged ignores device events and the update
            // below stores NaN.
            this.enabled = false;

            UpdateSensorReading();

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("CanTemperatureSensor [{0}] disabled.", this.sensorName);
            }

            return true;
        }

        /// <summary>
        ///  Requests an updated temperature sensor reading from the sensor
        /// </summary>
        public void UpdateSensorReading()
        {
            // Only update readings if this object has been initialized and enabled
            // Otherwise mark sensor readings as invalid
            if (enabled && IsInitialized && canDevice != null)
            {
                // The call's result is not used here; the stored value only changes when the
                // device raises an event that TemperatureChanged accepts for this channel.
                canDevice.GetCurrentTemperature(tempChannel);
            }
            else
            {
                // Covers both the disabled case and the case where initialization failed or has
                // not run yet.
                lastMeasuredTempValue.SetValue(double.NaN, Unit.Celsius);
            }
        }

        /// <summary>
        /// Reports the current reading of the sensor
        /// If the sensor is disabled, a Quiet NaN is reported. Valid readings are reported as numbers.
        /// </summary>
        /// <returns>Sensor reading in the specified units</returns>
        public double GetSensorReading(Unit units)
        {
            // The request is sent first, and the method then returns whatever value is stored at
            // that moment.
            UpdateSensorReading();

            // A unit the converter rejects gives NaN instead of a converted value.
            if (converter.IsUnitValid(units))
            {
                return lastMeasuredTempValue.GetValue(units);
            }

            return double.NaN;
        }

        /// <summary>
        /// Allows client code to monitor and respond to changes in the AnalogSensorBase Sensor reading
        /// </summary>
        public event EventHandler<UnitNumberEventArgs> SensorValueChanged
        {
            add
            {
                // Handlers are forwarded to the stored value object, so they receive whatever it
                // raises when this class calls SetValue.
                this.lastMeasuredTempValue.Changed += value;
            }
            remove
            {
                this.lastMeasuredTempValue.Changed -= value;
            }
        }

        /// <summary>
        /// Hardware device interface method, and as sanity step to validate hardware is present and accounted for.
        /// </summary>
        protected override void InitializeImplementation()
        {
            bool errorFlag = false;

            if (canDevice == null)
            {
                log.Error("CanTemperatureSensor initialization failed. A TemperatureSensor must be configured on the Can Network for a CanTemperatureSensor to be properly initialized.");
                errorFlag = true;
            }

            // The errorFlag check comes first so that canDevice is never dereferenced after it was
            // found to be null. For example, channel 5 on a device reporting 4 sensors fails,
            // while channel 4 passes.
            if (!errorFlag && tempChannel > canDevice.NumberOfSensors)
            {
                log.ErrorFormat("CanTemperatureSensor initialization failed. A TemperatureSensor must be configured on the Can Network with enough channels to support this CanTemperatureSensor on channel {0}.", tempChannel);
                errorFlag = true;
            }

            // if we found all the configured devices, obtained valid handles, 
            // and did not error out, so this sensor is initialized
            if (!errorFlag)
            {
                // The handler is attached only after both checks pass, so a misconfigured sensor
                // never receives device events.
                canDevice.MultipleSensorTemperatureChanged += TemperatureChanged;
                SetHardwareDeviceState(HardwareDeviceState.Connected);

                // Update sensor reading will take into account the hardware initialization
                // state and the sensor enabled state to determine if a valid reading can be 
                // displayed
                UpdateSensorReading();
            }
            else
            {
                // No handler is attached on failure, so readings stay NaN.
                SetHardwareDeviceState(HardwareDeviceState.Disconnected);
            }

        }

        protected override void ResetImplementation()
        {
            // Reset simply runs the base Initialize again, which repeats the device and channel
            // checks.
            Initialize();
        }

        protected override void ShutdownImplementation()
        {
            // Detaches the handler so device events no longer update this sensor after shutdown.
            if (canDevice != null)
            {
                canDevice.MultipleSensorTemperatureChanged -= TemperatureChanged;
            }

            SetHardwareDeviceState(HardwareDeviceState.Uninitialized);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the stored value before the converter it was built with.
                lastMeasuredTempValue.Dispose();
                converter.Dispose();
            }
        }

        #endregion
    }
}
