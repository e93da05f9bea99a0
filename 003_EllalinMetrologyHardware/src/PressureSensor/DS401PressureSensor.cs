/*
 * Reads one pressure register from a DS401 device over CAN and publishes the result as a
 * unit-tagged value that raises change events. The constructor reads the configuration, looks up
 * the DS401 device by node id and sets the starting enabled state. InitializeImplementation then
 * turns the input type and data type into a register index and byte size. Each reading does an SDO
 * read, decodes the bytes by data type, applies scale then offset, and stores the result in
 * lastMeasuredPressure in registerUnits. Reset and Shutdown clear the register index, so later
 * readings give NaN until Initialize succeeds again.
 */
using System;
using System.Linq;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;

using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;

namespace Ellalin.Metrology.Hardware.PressureSensor
{
    [ActivationFactoryAttribute("DS401PressureSensor", false)]
    public class DS401PressureSensor : HardwareDevice, IPressureSensor
    {
        #region IPressureSensor Implementation

        /// <summary>
        /// ds401 is looked up by this id only in the constructor, so changing it later does not
        /// change which device is read.
        /// </summary>
        public string DS401DeviceNodeId { get { return ds401NodeId; } set { ds401NodeId = value; } }
        /// <summary>
        /// Input type, data type and sub-index are read only in InitializeImplementation, so a
        /// change takes effect at the next Initialize or Reset.
        /// </summary>
        public DS401PressureSensorInputType InputType { get { return inputType; } set { inputType = value; } }
        public DS401PressureSensorInputDataType InputDataType { get { return inputDataType; } set { inputDataType = value; } }
        public byte DS401RegisterSubIndex { get { return ds401SubIndex; } set { ds401SubIndex = value; } }
        /// <summary>
        /// Scale, offset and units are applied on every reading, so a change takes effect at the
        /// next UpdateSensorReading.
        /// </summary>
        public double RegisterScalar { get { return registerScale; } set { registerScale = value; } }
        public double RegisterOffset { get { return registerOffset; } set { registerOffset = value; } }
        public Unit RegisterUnits { get { return registerUnits; } set { registerUnits = value; } }

        /// <summary>
        /// Clears only the register index and read size; the enabled flag and the device state are
        /// left as they are.
        /// </summary>
        void PutSensorInUninitializedState()
        {
            inputSize = 0;
            inputIndex = null;
        }

        #endregion

        #region IAnalogSensor Implementation
        public string SensorName
        {
            get { return sensorName; }
        }
        public bool IsSensorEnabled
        {
            get { return enabled; }
        }
        /// <summary>
        /// Always returns true, and takes a reading at once so listeners see the current value.
        /// </summary>
        public bool EnableSensor()
        {
            if (log.IsDebugEnabled) log.DebugFormat("Enabling DS401PressureSensor [{0}].", sensorName);

            enabled = true;
            UpdateSensorReading();

            if (log.IsDebugEnabled) log.DebugFormat("DS401PressureSensor [{0}] enabled.", sensorName);

            return true;
        }
        public bool DisableSensor()
        {
            if (log.IsDebugEnabled) log.DebugFormat("Disabling DS401PressureSensor [{0}].", sensorName);

            // The following update stores NaN, because a disabled sensor skips the register read.
            enabled = false;
            UpdateSensorReading();

            if (log.IsDebugEnabled) log.DebugFormat("DS401PressureSensor [{0}] disabled.", sensorName);

            return true;
        }
        /// <summary>
        /// Every call does a bus read when it is allowed to, and otherwise stores NaN. Callers
        /// therefore see NaN while the sensor is disabled or uninitialized.
        /// </summary>
        public void UpdateSensorReading()
        {
            double newReading = double.NaN;

            if (this.enabled && IsInitialized && enabled && inputIndex != null)
            {
                // inputIndex stays null until InitializeImplementation succeeds, so this read must
                // stay behind the guard above.
                Sdo sdo = ds401.SdoRead(inputIndex.Index, inputIndex.SubIndex, inputSize);

                // BitConverter decodes in the machine's byte order. A data type with no case here
                // leaves NaN, and NaN stays NaN through the scale and offset.
                switch (inputDataType)
                {
                    case DS401PressureSensorInputDataType.Byte:
                        newReading = sdo.Data[0];
                        break;
                    case DS401PressureSensorInputDataType.Short:
                        newReading = BitConverter.ToInt16(sdo.Data, 0);
                        break;
                    case DS401PressureSensorInputDataType.Int:
                        newReading = BitConverter.ToInt32(sdo.Data, 0);
                        break;
                    case DS401PressureSensorInputDataType.Float:
                        newReading = BitConverter.ToSingle(sdo.Data, 0);
                        break;
                }

                // Scale comes before offset. With the defaults, a raw Short of 16384 gives 16384 *
                // 600 / 32768 = 300, and 300 + 800 = 1100 milliBar. A raw 0 gives 800.
                newReading *= registerScale;
                newReading += registerOffset;
            }

            // The value is stored in registerUnits, and GetValue converts it to whatever unit the
            // caller asks for.
            lastMeasuredPressure.SetValue(newReading, registerUnits);
        }
        public double GetSensorReading(Unit units)
        {
            UpdateSensorReading();
            // Units the pressure converter rejects give NaN rather than an exception, after the
            // bus read has already happened.
            if (converter.IsUnitValid(units)) return lastMeasuredPressure.GetValue(units);
            return double.NaN;
        }
        /// <summary>
        /// Handlers attach straight to lastMeasuredPressure's Changed event, so they fire whenever
        /// SetValue raises it.
        /// </summary>
        public event EventHandler<UnitNumberEventArgs> SensorValueChanged
        {
            add { lastMeasuredPressure.Changed += value; }
            remove { lastMeasuredPressure.Changed -= value; }
        }
        #endregion

        #region HardwareDevice Implementation

        /// <summary>
        /// Maps the input type and data type pair to a register index and read size. The digital
        /// block has no Float case, so that pair ends in the Error state.
        /// </summary>
        protected override void InitializeImplementation()
        {
            bool hardwareError = false;
            // This starting value is replaced on every path that goes on to build a CanIndex.
            ushort ds401InputRegister = 0x6402;
            switch (inputType)
            {
                case DS401PressureSensorInputType.Analog:
                    switch (inputDataType)
                    {
                        case DS401PressureSensorInputDataType.Byte:
                            ds401InputRegister = 0x6400;
                            inputSize = 1;
                            break;
                        case DS401PressureSensorInputDataType.Short:
                            ds401InputRegister = 0x6401;
                            inputSize = 2;
                            break;
                        case DS401PressureSensorInputDataType.Int:
                            ds401InputRegister = 0x6402;
                            inputSize = 4;
                            break;
                        case DS401PressureSensorInputDataType.Float:
                            ds401InputRegister = 0x6403;
                            inputSize = 4;
                            break;
                        default:
                            if (log.IsErrorEnabled) log.Error("DS401PressureSensor initialization failed. The DS401PressureSensor requires that a valid input data type be selected for the analog input block of the DS401 device.");
                            hardwareError = true;
                            break;
                    }
                    break;
                case DS401PressureSensorInputType.Digital:
                    switch (inputDataType)
                    {
                        case DS401PressureSensorInputDataType.Byte:
                            ds401InputRegister = 0x6000;
                            inputSize = 1;
                            break;
                        case DS401PressureSensorInputDataType.Short:
                            ds401InputRegister = 0x6100;
                            inputSize = 2;
                            break;
                        case DS401PressureSensorInputDataType.Int:
                            ds401InputRegister = 0x6120;
                            inputSize = 4;
                            break;
                        default:
                            if (log.IsErrorEnabled) log.Error("DS401PressureSensor initialization failed. The DS401PressureSensor requires that a valid input data type be selected for the digital input block of the DS401 device.");
                            hardwareError = true;
                            break;
                    }
                    break;
                default:
                    if (log.IsErrorEnabled) log.Error("DS401PressureSensor initialization failed. The DS401PressureSensor requires that a valid input type be selected.");
                    hardwareError = true;
                    break;
            }

            if (null == ds401)
            {
                if (log.IsErrorEnabled) log.Error("DS401PressureSensor configuration failed. A DS401Device must be configured on the Can Network for a DS401PressureSensor to be properly configured.");
                hardwareError = true;
            }

            if (!hardwareError)
            {
                // The sub-index comes from configuration or the property; the register index comes
                // from the switch above.
                inputIndex = new CanIndex(ds401InputRegister, ds401SubIndex, true, CanIndexFriendlyName);

                SetHardwareDeviceState(HardwareDeviceState.Operational);
                // EnableSensor takes the first reading through the new inputIndex.
                EnableSensor();
            }
            else
            {
                // inputIndex stays null here, so readings keep returning NaN.
                SetHardwareDeviceState(HardwareDeviceState.Error);
            }
        }

        /// <summary>
        /// Initialize runs again using the current property values, so property changes made since
        /// construction apply from here.
        /// </summary>
        protected override void ResetImplementation()
        {
            PutSensorInUninitializedState();
            this.Initialize();
        }

        /// <summary>
        /// enabled is left unchanged, but readings return NaN because inputIndex is cleared.
        /// </summary>
        protected override void ShutdownImplementation()
        {
            PutSensorInUninitializedState();
            SetHardwareDeviceState(HardwareDeviceState.Shutdown);
        }

        #endregion

        #region IDisposable Implementation
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only managed objects are released, and only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lastMeasuredPressure.Dispose();
                converter.Dispose();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The steps must stay in this order. converter has to exist before the units check, and
        /// lastMeasuredPressure has to exist before EnableSensor or DisableSensor call
        /// UpdateSensorReading. The sensor adds itself to devices only after everything else
        /// succeeds.
        /// </summary>
        public DS401PressureSensor(string sectionId,
                                    string sensorName,
                                    bool enabled,
                                    ConfigurationSection configSection,
                                    HardwareDeviceCollection devices)
            : base()
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Starting configuration of DS401PressureSensor {0}.", sensorName);

            // Empty strings are rejected the same way as null.
            if (string.IsNullOrEmpty(sectionId))
                throw new ArgumentNullException("sectionId", "DS401PressureSensor configuration failed. DS401PressureSensor requires a valid sensorId value.");
            if (string.IsNullOrEmpty(sensorName))
                throw new ArgumentNullException("sensorName", "DS401PressureSensor configuration failed. DS401PressureSensor requires a valid sensorName value.");
            if (null == devices)
                throw new ArgumentNullException("devices", "DS401PressureSensor requires a valid HardwareDeviceCollection reference.");

            // Setup the default values 
            ds401NodeId = DefaultDS401NodeID;
            inputType = DefaultInputType;
            inputDataType = DefaultInputDataType;
            ds401SubIndex = DefaultDS401SubIndex;
            registerScale = DefaultRegisterScale;
            registerOffset = DefaultRegisterOffset;
            registerUnits = DefaultRegisterUnits;
            // Created before the configuration block because the register units check below needs
            // it.
            converter = new PressureConverter();

            // Override the defaults using the values in the configuration, where specified
            if (null != configSection)
            {
                // Each GetValue falls back to the default given when the key is absent.
                ds401NodeId = configSection.GetValue(ParamNameDS401NodeID, DefaultDS401NodeID);
                inputType = (DS401PressureSensorInputType)configSection.GetValue(ParamNameDS401InputType, typeof(DS401PressureSensorInputType), DefaultInputType);
                inputDataType = (DS401PressureSensorInputDataType)configSection.GetValue(ParamNameDS401DataType, typeof(DS401PressureSensorInputDataType), DefaultInputDataType);
                ds401SubIndex = configSection.GetValue(ParamNameDS401SubIndex, DefaultDS401SubIndex);
                registerScale = configSection.GetValue(ParamNameRegisterScale, DefaultRegisterScale);
                registerOffset = configSection.GetValue(ParamNameRegisterOffset, DefaultRegisterOffset);
                registerUnits = (Unit)configSection.GetValue(ParamNameRegisterUnits, typeof(Unit), DefaultRegisterUnits);
                // The unit check runs only when a configuration section is supplied; without one,
                // the default milliBar is used unchecked.
                if (!converter.IsUnitValid(registerUnits)) throw new InvalidCastException("DS401PressureSensor configuration failed.The DS401PressureSensor register unit must be a valid pressure unit of measurement.");
            }

            // Put the sensor in an Uninitialized State
            PutSensorInUninitializedState();

            // Get the required dependencies
            ds401 = devices[ds401NodeId] as DS401Device;  // The DS401 Device must be added as a dependency to this DS2401PressureSensorBlock. 
            // It is expected that the DS401Device will generally be the only DS401Device that is connected to the CAN bus during operation.
            // If this is not true, then an additional parameter should be added to the PressureSensorConfig to indicate which DS401Device is
            // managing the analog inputs for this device. This parameter would then be passed into this block from the PressureSensorFactory.

            // Create SensorReading
            lastMeasuredPressure = new UnitNumberWithEvents(converter, double.NaN);

            // Get the name
            this.sensorName = sensorName;
            SetIdString(sectionId);

            // Force the pressure sensor into the correct starting state
            this.enabled = enabled;
            // Both paths call UpdateSensorReading, so lastMeasuredPressure gets a first value
            // here, which is NaN unless the read guard passes.
            if (this.enabled) EnableSensor();
            else DisableSensor();

            if (log.IsDebugEnabled)
                log.DebugFormat("Finished configuration of DS401PressureSensor {0}.", this.sensorName);

            // Finish by adding this sensor to the devices dependency collection
            devices.Add(this);
        }
        #endregion

        #region Private storage and logic


        /// <summary>
        /// Keys looked up in the configuration section in the constructor.
        /// </summary>
        private const string ParamNameDS401NodeID = "DS401NodeID";
        private const string ParamNameDS401InputType = "DS401InputType";
        private const string ParamNameDS401DataType = "DS401DataType";
        private const string ParamNameDS401SubIndex = "DS401SubIndex";
        private const string ParamNameRegisterScale = "RegisterScale";
        private const string ParamNameRegisterOffset = "RegisterOffset";
        /// <summary>
        /// These units label the value after scale and offset, not the raw register.
        /// </summary>
        private const string ParamNameRegisterUnits = "TransformedRegisterUnits";
        /// <summary>
        /// Default key used to find the DS401 device in the devices collection.
        /// </summary>
        private const string DefaultDS401NodeID = "Wago 750-348";
        private const byte DefaultDS401SubIndex = 1;

        private const string CanIndexFriendlyName = "DS401PressureSensorInput";

        /// <summary>
        /// Maps a raw span of 0x8000 (32768) counts onto 600 units, about 0.0183 per count. With
        /// the offset, the Short range -32768..32767 covers about 200..1399.98 milliBar.
        /// </summary>
        private const double DefaultRegisterScale = (600.0 / 0x8000);
        private const double DefaultRegisterOffset = (800.0);
        private const Unit DefaultRegisterUnits = Unit.Millibar;
        private const DS401PressureSensorInputType DefaultInputType = DS401PressureSensorInputType.Analog;
        private const DS401PressureSensorInputDataType DefaultInputDataType = DS401PressureSensorInputDataType.Short;

        private DS401Device ds401;
        private string sensorName;
        private bool enabled;
        /// <summary>
        /// Null while uninitialized; built in InitializeImplementation from the register chosen
        /// there and ds401SubIndex.
        /// </summary>
        private CanIndex inputIndex;
        private UnitNumberWithEvents lastMeasuredPressure;
        private PressureConverter converter;

        /// <summary>
        /// Bytes asked for in each SDO read: 1, 2 or 4 according to the data type, and 0 while
        /// uninitialized.
        /// </summary>
        private int inputSize;

        private DS401PressureSensorInputDataType inputDataType;
        private double registerScale;
        private double registerOffset;
        private Unit registerUnits;
        private string ds401NodeId;
        private DS401PressureSensorInputType inputType;
        private byte ds401SubIndex;

        #endregion

        /// <summary>
        /// Shared by all instances; every log call checks its level before formatting.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(DS401PressureSensor));
    }
}
