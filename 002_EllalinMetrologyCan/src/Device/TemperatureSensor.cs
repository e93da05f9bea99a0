/*
 * Drives a CAN node carrying an array of temperature inputs, whose channel count and per-channel
 * communication objects are read from the device dictionary array object at
 * ProcessValueArrayIndex. Initialization resolves the channels, attaches a PDO data processor to
 * each enabled transmit PDO variable that maps a channel, then requests all PDOs and waits for
 * them. Readings reach the shared cache currentTemperatureValues either from PDOs through
 * OnReceiveTemperature or by polling in GetCurrentTemperature; both scale counts by 1/10 and pass
 * through OnMultipleSensorTemperatureChanged, which updates the cache and raises the change
 * events. Channels are 1-based throughout.
 */
using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Can.DS401;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>Temperature sensor device.</summary>
    [ActivationFactory("TemperatureSensor", false)]
    public class TemperatureSensor : CanNode, IAnalogSensor
    {
        /// <summary>Process value logical input name.</summary>
        private const string ProcessValueArrayName = "Sensor Temperature";
        /// <summary>Process value logical input parameter name format.</summary>
        private const string ProcessValueParameterName = "Sensor {0} Temperature";
        /// <summary>Sensor array index.</summary>
        private static CanIndex ProcessValueArrayIndex =
            new CanIndex(0x7130, 0, true, "Sensor Temperature");

        /// <summary>Class logger.</summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(TemperatureSensor));
        #region private member variables

        // temperature input channel index
        private int currentChannel;
        // array CANOpen object
        private ArrayObject processValueArrayObject;
        // communication variable objects
        private CommunicationVarObject[] processValueCommunicationObjects;
        // number of temperature sensors
        private int numberOfSensors;
        // temperature current values
        private double[] currentTemperatureValues;
        // sensor array indexer
        private TemperatureSensorArrayIndexer<double> sensorArrayIndexer;

        #endregion

        /// <summary>Constructor.</summary>
        /// <param name="comDev">the can communication device.</param>
        [CLSCompliant(false)]
        public TemperatureSensor(IDS301Device comDev) : base(comDev)
        {
            if (comDev == null)
                throw new ArgumentNullException("comDev", "DS301Device is a null referece.");

            // Channels are 1-based; the empty arrays keep members from meeting null before
            // MakeDeviceStateCurrent runs, though any channel read still fails until sensors are
            // loaded.
            currentChannel = 1;
            processValueCommunicationObjects = new CommunicationVarObject[0];
            currentTemperatureValues = new double[0];
            sensorArrayIndexer = new TemperatureSensorArrayIndexer<double>(currentTemperatureValues);
            // The handler lets a read through TemperatureValues poll a channel that no PDO keeps
            // current before the value is returned.
            sensorArrayIndexer.AccessingIndexer +=
                new EventHandler<AccessIndexerEventArgs>(sensorArrayIndexer_AccessingIndexer);
        }

        /// <summary>Initializes device.</summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            // The first call fills processValueCommunicationObjects, which
            // InitializeTransmitPdoProcessing matches against PDO variables; the second call
            // requests the PDOs again once the processors exist, so their data reaches the cache
            // through OnReceiveTemperature before the node is marked Ready.
            MakeDeviceStateCurrent();
            InitializeTransmitPdoProcessing();
            MakeDeviceStateCurrent();
            SetHardwareDeviceState(HardwareDeviceState.Ready);
        }

        /// <summary>Make device dictionary state to current.</summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            // Resetting first means that when the array object is absent the sensor count stays
            // zero and the indexer sees an empty array.
            ClearStateVariables();
            processValueArrayObject = Dictionary.ArrayObjects[ProcessValueArrayIndex.Index];
            if (processValueArrayObject != null)
            {
                // Sub-element 0 holds the channel count: a value of 4 gives four channels and
                // value and object arrays of length four.
                numberOfSensors = DictionaryEntryConverter.ParseByte(processValueArrayObject.SubElements[0].ParameterValue);
                currentTemperatureValues = new double[numberOfSensors];
                // The indexer is pointed at the same array instance as the cache, so later cache
                // updates are visible through TemperatureValues.
                sensorArrayIndexer.SetArray(currentTemperatureValues);
                processValueCommunicationObjects = new CommunicationVarObject[numberOfSensors];
                for (int channel = 1; channel <= numberOfSensors; channel++)
                {
                    string parameterName = string.Format(
                        ProcessValueParameterName, channel);
                    // Channel n maps to sub-index ProcessValueArrayIndex.SubIndex + n; with the
                    // base sub-index of 0 set in the field, channel 3 uses sub-index 3.
                    CanIndex index = new CanIndex(
                        ProcessValueArrayIndex.Index,
                        (byte)(ProcessValueArrayIndex.SubIndex + channel), true, parameterName);
                    processValueCommunicationObjects[channel - 1] =
                        Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(index);
                }

                // Clears processor signals, requests every transmit PDO and waits with an argument
                // of 5000; a false result throws ApplicationException, so a node that does not
                // deliver its PDOs fails this call.
                ClearAllDataProcessorSignals();
                RequestAllTransmitPDOs();
                bool dataUpdateSuccess = WaitAllPdoDataProcessed(5000);
                if (!dataUpdateSuccess)
                {
                    throw new ApplicationException(
                        "MakeDeviceStateCurrent unable to update status.");
                }
            }
        }

        /// <summary>Gets current temperature of sensor on current channel.</summary>
        /// <returns>temperature in degrees Celsius.</returns>
        public double GetCurrentTemperature()
        {
            return GetCurrentTemperature(currentChannel);
        }

        /// <summary>Gets current temperature of sensor on specified channel.</summary>
        /// <param name="channel">temperature input channel.</param>
        /// <returns>temperature in degrees Celsius.</returns>
        public double GetCurrentTemperature(int channel)
        {
            // NaN is returned when the node is not initialized, and no event is raised in that
            // case.
            double temperature = double.NaN;
            if (IsInitialized)
            {
                string parameterName = string.Format(
                    ProcessValueParameterName, channel);
                CanIndex index = new CanIndex(
                    ProcessValueArrayIndex.Index,
                    (byte)(ProcessValueArrayIndex.SubIndex + channel), true, parameterName);
                Int16 temperatureCounts = GetDeviceDictionaryInt16(index);
                // Counts are tenths of a degree: 235 gives 23.5 and -52 gives -5.2, so the Int16
                // range covers -3276.8 to 3276.7.
                temperature = Convert.ToDouble(temperatureCounts) / 10.0f;
                // Routing the polled value through the change handler caches it and raises events
                // only when it differs; a channel outside 1..NumberOfSensors throws
                // IndexOutOfRangeException there.
                OnMultipleSensorTemperatureChanged(
                    new AnalogInputFloatChangedEventArgs((byte)channel, (float)temperature));
            }
            return temperature;
        }

        /// <summary> Verifies device configuration. </summary>
        protected override void VerifyDeviceConfiguration()
        {
        }

        /// <summary> Register PDO incoming events. </summary>
        protected override void RegisterPdoEvents()
        {
            RegisterTrasmitPdos();
        }

        /// <summary>On temperature change at any channel event.</summary>
        /// <param name="e"><see cref="AnalogInputFloatChangedEventArgs"/>.</param>
        protected void OnMultipleSensorTemperatureChanged(AnalogInputFloatChangedEventArgs e)
        {
            // verify updated sensor reading is different 
            if (!NumberComparer.ValueEquals((float)currentTemperatureValues[e.Channel - 1], e.Input))
            {
                if (log.IsDebugEnabled)
                {
                    string logMessage = string.Format(
                        "ID: {0} OnMultipleSensorTemperatureChanged: " +
                        "channel-{1} current-{2} new-{3}",
                        NodeId.ToString("X"), e.Channel,
                        currentTemperatureValues[e.Channel - 1], e.Input);
                    log.Debug(logMessage);
                }
                // The cache is updated before the events fire, so handlers that read Temperature
                // or TemperatureValues see the new value.
                currentTemperatureValues[e.Channel - 1] = e.Input;
                if (MultipleSensorTemperatureChanged != null)
                {
                    MultipleSensorTemperatureChanged(this, e);
                }
                // TemperatureChanged fires only for the selected channel, while
                // MultipleSensorTemperatureChanged fires for every channel.
                if (currentChannel == e.Channel)
                {
                    OnTemperatureChanged(new DoubleValueEventArgs(e.Input));
                }
            }
        }

        /// <summary>On temperature changed at current channel event.</summary>
        /// <param name="e"><see cref="DoubleValueEventArgs"/>.</param>
        protected void OnTemperatureChanged(DoubleValueEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string logMessage = string.Format(
                    "ID: {0} OnTemperatureChanged: current-{1} new-{2}",
                    NodeId.ToString("X"), currentTemperatureValues[currentChannel - 1], e.Value);
                log.Debug(logMessage);
            }

            if (TemperatureChanged != null)
            {
                TemperatureChanged(this, e);
            }
        }
        
        /// <summary> Register CAN EMCY events.</summary>
        protected override void RegisterCanEmcyEvents()
        {
        }

        /// <summary> Initializes transmit PDO processing. </summary>
        private void InitializeTransmitPdoProcessing()
        {
            // The list is rebuilt from scratch so that repeated initialization does not pile up
            // processors.
            InnerTransmitPdoDataProcessors.Clear();

            foreach (PdoMap pdoMap in Dictionary.TransmitPdoMaps)
            {
                // The processor is declared per map, not per variable: once a variable matches, it
                // stays set for the map's later variables, and the Contains check keeps it from
                // being added twice.
                PdoDataProcessor processor = null;
                if (pdoMap.IsEnabled)
                {
                    PdoVarObjectCollection pdoVars = pdoMap.PdoVarObjects;
                    foreach (PdoVarObject pdoVar in pdoVars)
                    {
                        foreach (CommunicationVarObject varObject in processValueCommunicationObjects)
                        {
                            // Matching uses both index and sub-index; a channel that appears in no
                            // enabled map gets no processor and is read by polling instead.
                            if (varObject.Index == pdoVar.MappedObject.Index &&
                                varObject.SubIndex == pdoVar.MappedObject.SubIndex)
                            {
                                processor = new PdoDataProcessor(pdoVar,
                                    new EventHandler<DataProcessorEventArgs>(OnReceiveTemperature));
                            }
                        }
                        if (processor != null &&
                            !InnerTransmitPdoDataProcessors.Contains(processor))
                        {
                            InnerTransmitPdoDataProcessors.Add(processor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers transmit PDOs with PDO Data Processor framework.
        /// </summary>
        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap activeTransmitPdo in Dictionary.TransmitPdoMaps)
            {
                if (activeTransmitPdo.IsEnabled)
                {
                    // Each enabled transmit map is registered by its base COB-ID so its incoming
                    // frames reach the processors set up in InitializeTransmitPdoProcessing.
                    RegisterPdoWithDataProcessorFramework(
                        new Pdo(activeTransmitPdo.BaseCobId, 0));
                }
            }
        }

        /// <summary>On receive temperature event.</summary>
        /// <param name="sender">owner.</param>
        /// <param name="e"><see cref="DataProcessorEventArgs"/>.</param>
        private void OnReceiveTemperature(object sender, DataProcessorEventArgs e)
        {
            // extract data from PDO
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            // A null extraction result is skipped, leaving the cache and events untouched.
            if (data != null)
            {
                // convert to temperature
                double temperature = Convert.ToDouble(
                    BitConverter.ToInt16(data, 0)) / 10.0;
                // The channel is taken from the mapped sub-index, which equals the channel number
                // because the base sub-index is 0; the first two bytes are read in machine byte
                // order, so bytes decoding to 215 give 21.5.
                AnalogInputFloatChangedEventArgs temperatureArgs =
                    new AnalogInputFloatChangedEventArgs(e.Object.MappedObject.SubIndex,
                    (float)temperature);

                OnMultipleSensorTemperatureChanged(temperatureArgs);
            }
        }

        /// <summary> Clears device state variables. </summary>
        private void ClearStateVariables()
        {
            numberOfSensors = 0;
            currentTemperatureValues = new double[0];
            // The indexer keeps its own reference, so it must be pointed at the new empty array or
            // it would keep serving stale readings.
            sensorArrayIndexer.SetArray(currentTemperatureValues);
        }

        /// <summary>Sensor array indexer accessing indexer event.</summary>
        /// <param name="sender">owner.</param>
        /// <param name="e"><see cref="AccessIndexerEventArgs"/></param>
        private void sensorArrayIndexer_AccessingIndexer(
            object sender, AccessIndexerEventArgs e)
        {
            // Convert.ToByte throws OverflowException for an index below 0 or above 255.
            byte channel = Convert.ToByte(e.Index);
            // Only the upper bound is checked here; channel 0 passes and then fails at channel - 1
            // with IndexOutOfRangeException.
            if (numberOfSensors < channel)
            {
                throw new IndexOutOfRangeException(
                    "The specified temperature input channel index is too large.");
            }
            // if value is not continuously updated then query for value
            var varObject = processValueCommunicationObjects[channel - 1];
            // PDO-mapped channels are kept current by incoming frames, while the others are polled
            // so the indexer returns a fresh value.
            if (!varObject.IsTransmitPdoMapped)
            {
                GetCurrentTemperature(channel);
            }
        }

        /// <summary>Temperature sensor array indexer accessing temperature event args.</summary>
        internal class AccessIndexerEventArgs : EventArgs
        {
            private int index;

            /// <summary>Constructor.</summary>
            /// <param name="index">sensor index.</param>
            public AccessIndexerEventArgs(int index)
            {
                this.index = index;
            }

            /// <summary>Gets sensor index.</summary>
            public int Index { get { return index; } }
        }

        /// <summary>Temperature Sensor Array Indexer.</summary>
        /// <typeparam name="T">Value type.</typeparam>
        public class TemperatureSensorArrayIndexer<T> : ReadOnlyListIndexer<T>
        {
            /// <summary>Accessing indexer event.</summary>
            internal event EventHandler<AccessIndexerEventArgs> AccessingIndexer;

            /// <summary>Constructor.</summary>
            /// <param name="array">to index.</param>
            public TemperatureSensorArrayIndexer(System.Collections.Generic.IList<T> array)
                : base(array)
            {
            }

            /// <summary>On accessing indexer event.</summary>
            /// <param name="e"><see cref="AccessIndexerEventArgs"/>.</param>
            private void OnAccessingIndexer(AccessIndexerEventArgs e)
            {
                if (AccessingIndexer != null)
                {
                    // Raised before the read, so a handler can refresh the backing array first.
                    AccessingIndexer(this, e);
                }
            }

            /// <summary>Sets internal array.</summary>
            /// <param name="array">temperatures for all sensors.</param>
            internal void SetArray(System.Collections.Generic.IList<T> array)
            {
                // The list is not copied; the indexer reads whatever array the caller keeps
                // updating.
                Items = array;
            }

            /// <summary>Indexed temperature.</summary>
            /// <param name="index">of temperature sensor.</param>
            /// <returns>temperature.</returns>
            public new T this[int index]
            {
                get
                {
                    // Because this indexer hides the base one with new, reads through a
                    // ReadOnlyListIndexer reference skip both the event and the 1-based shift;
                    // here TemperatureValues[1] returns Items[0].
                    OnAccessingIndexer(new AccessIndexerEventArgs(index));
                    // adjust for 1 based indexes
                    return this.Items[checked(index - 1)];
                }
            }
        }
        /// <summary>Property. Get/Set current channel.</summary>
        public int CurrentChannel
        {
            get { return currentChannel; }
            // No range check: a value outside 1..NumberOfSensors makes Temperature and
            // IsProcessValuePdoMapped throw IndexOutOfRangeException.
            set { currentChannel = value; }
        }

        /// <summary>Property. Get/Set number of sensors.</summary>
        public int NumberOfSensors
        {
            get { return numberOfSensors; }
            // Only the bound checked by the indexer handler changes; the value and object arrays
            // keep their length.
            set { numberOfSensors = value; }
        }

        /// <summary>Temperature event.</summary>
        public event EventHandler<DoubleValueEventArgs> TemperatureChanged;

        /// <summary>Property. Get temperature.</summary>
        public double Temperature
        {
            get
            {
                // An unmapped channel is polled first, while a PDO-mapped channel returns the last
                // value cached from a frame.
                if (!IsProcessValuePdoMapped)
                    GetCurrentTemperature();
                return currentTemperatureValues[currentChannel - 1];
            }
        }

        /// <summary>
        /// Gets a value indicating whether any process value is mapped to any transmit PDO.
        /// </summary>
        public bool IsProcessValuePdoMapped
        {
            get
            {
                // Only the current channel is checked, and before sensors are loaded the empty
                // array makes this throw IndexOutOfRangeException.
                var varObject = processValueCommunicationObjects[currentChannel - 1];
                return varObject.IsTransmitPdoMapped;
            }
        }

        /// <summary>Property. Indexer over temperatures of all sensors.</summary>
        public TemperatureSensorArrayIndexer<double> TemperatureValues
        {
            get { return sensorArrayIndexer; }
        }

        /// <summary>Multiple sensor temperature changed event.</summary>
        public event EventHandler<AnalogInputFloatChangedEventArgs> MultipleSensorTemperatureChanged;

        // IAnalogSensor
        public double CurrentValue
        {
            // IAnalogSensor exposes the current channel's temperature with the same polling rule
            // as Temperature.
            get { return Temperature; }
        }

        public event EventHandler<DoubleValueEventArgs> ValueChanged
        {
            // ValueChanged is an alias that forwards handlers to TemperatureChanged, so both names
            // reach the same subscribers.
            add { TemperatureChanged += value; }
            remove { TemperatureChanged -= value; }
        }
    }
}
