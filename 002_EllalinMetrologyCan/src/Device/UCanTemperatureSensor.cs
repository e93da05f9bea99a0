/*
 * Exposes a CAN temperature sensor as an analog sensor whose process value is a signed 16-bit
 * dictionary entry scaled in tenths. Initialization first builds a transmit-PDO data processor for
 * that entry, then runs base initialization and MakeDeviceStateCurrent, which loads the limits and
 * obtains a first reading. A reading arrives either through OnReceiveTemperature when the entry is
 * PDO-mapped, or through a direct dictionary read. Both paths lead into OnTemperatureChanged,
 * which caches the value and raises TemperatureChanged only when it differs from the cached one.
 */
namespace Ellalin.Metrology.Can.Device
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Can.NI;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Instrument.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    /// <summary>
    /// Summary description for CanTemperatureSensor.
    /// </summary>
    [ActivationFactory("UCanTempSensor")]
    public class UCanTemperatureSensor : CanNode, IAnalogSensor
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(UCanTemperatureSensor));

        /// <summary>
        /// Index of the PDO mapped process value.
        /// </summary>
        private static CanIndex ProcessValueRegisterIndex = new CanIndex(0x7130, 0, true, ProcessValueParameterName);

        /// <summary>
        /// Parameter name of the process value.
        /// </summary>
        private const string ProcessValueParameterName = "1. AI Input PV";

        /// <summary>
        /// Last value accepted by OnTemperatureChanged. It starts at 0.
        /// </summary>
        private double currentProcessValue;
        
        private CommunicationVarObject processValueCommunicationObject;

        private double minTemperature;

        private double maxTemperature;

        /// <summary>
        /// Creates an instance of <lbf ref="CanTemperatureSensor"/> with a CAN device as parameter.
        /// 
        /// This definition is necessary to activate a TemperatureSensor from
        /// an entry in the configuration file.
        /// </summary>
        /// <param name="dev">CAN device</param>
        [CLSCompliant(false)]
        public UCanTemperatureSensor(IDS301Device dev) : base(dev)
        {
            // This null check runs only after base(dev) has already received the device.
            if (dev == null)
            {
                throw new ArgumentNullException("dev", "DS301Device is a null referece.");
            }
        }

        /// <summary>
        /// Initializes the configuration of the CANopen device.
        /// After a successful initialization, the device is operational.
        /// </summary>
        override protected void InitializeImplementation()
        {
            // Establish the data processing framework for transmit PDOs
            InitializeTransmitPdoProcessing();

            // Runs after the processor setup above, so the processor for the process value exists
            // before MakeDeviceStateCurrent requests the transmit PDOs.
            base.InitializeImplementation();

            // The state of the device must be updated to reflect the current state 
            // of the hardware.
            this.MakeDeviceStateCurrent();

            SetHardwareDeviceState(HardwareDeviceState.Operational);
        }

        /// <summary>
        /// After return from this function, the device reflects the current state of the hardware.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            // These are the fallbacks when the dictionary has no process-value object: the raw
            // short range of -32768 to 32767, not divided by 10.
            this.minTemperature = short.MinValue;
            this.maxTemperature = short.MaxValue;

            this.processValueCommunicationObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(ProcessValueRegisterIndex);
            if (processValueCommunicationObject != null)
            {
                VarObject varObject = processValueCommunicationObject.DictionaryObject;

                short outSh;
                // Limits are divided by 10, like readings, so a LowLimit of "-500" gives -50.0.
                // The short extremes are passed to TryParseInt16 as the fallback values.
                DictionaryEntryConverter.TryParseInt16(varObject.LowLimit, out outSh, short.MinValue);
                this.minTemperature = outSh / 10.0;
                DictionaryEntryConverter.TryParseInt16(varObject.HighLimit, out outSh, short.MaxValue);
                this.maxTemperature = outSh / 10.0;

                this.ClearAllDataProcessorSignals();

                this.RequestAllTransmitPDOs();

                // If pdo was not mapped or request failed, update temperature manually.
                bool manualTemperatureRequest = false;
                // The PDO request alone cannot deliver a reading when the entry is not mapped into
                // a transmit PDO or the PDO refuses RTR. In either case the value is read from the
                // dictionary and pushed through OnTemperatureChanged.
                if (!Dictionary.IsPdoMapped(PdoType.Transmission, ProcessValueRegisterIndex.Index, ProcessValueRegisterIndex.SubIndex))
                {
                    manualTemperatureRequest = true;
                }
                else if (!processValueCommunicationObject.IsTransmitPdoRtrAllowed)
                {
                    manualTemperatureRequest = true;
                }

                if (manualTemperatureRequest)
                {
                    OnTemperatureChanged(new DoubleValueEventArgs(this.GetCurrentTemperature()));
                }

                // Throws when the pending PDO data is not processed within the wait. By then the
                // limits have already been set.
                bool success = this.WaitAllPdoDataProcessed(1000);
                if (!success)
                {
                    throw new ApplicationException("MakeDeviceStateCurrent unable to update status.");
                }
            }
        }

        /// <summary>
        /// Get current temperature.
        /// </summary>
        /// <returns>Temperature</returns>
        public double GetCurrentTemperature()
        {
            // The 16-bit register is reinterpreted as signed before scaling, so 0xFF38 becomes
            // -200 and then -20.0, while 0x00E7 gives 23.1.
            int temp = unchecked((short)this.GetDeviceDictionaryUInt16(ProcessValueRegisterIndex));
            return Convert.ToDouble(temp) / 10.0;
        }

        protected override void VerifyDeviceConfiguration()
        {
            this.VerifyCommunicationVarObject(ProcessValueRegisterIndex);
        }

        protected override void RegisterPdoEvents()
        {
            // RegisterReceivePdos() not needed
            RegisterTrasmitPdos();
        }

        protected void OnTemperatureChanged(DoubleValueEventArgs e)
        {
            // Sameness is decided by NumberComparer.ValueEquals, so repeated equal readings
            // neither log nor raise TemperatureChanged. A first reading equal to the initial 0
            // also raises nothing.
            if (!NumberComparer.ValueEquals(this.currentProcessValue, e.Value))
            {
                if (log.IsDebugEnabled)
                {
                    String debugString = String.Format("ID:{0} OnTemperatureChanged - current: {1}", this.NodeId.ToString("X"), e.Value);
                    log.Debug(debugString);
                }

                this.currentProcessValue = e.Value;
                if (this.TemperatureChanged != null)
                {
                    this.TemperatureChanged(this, e);
                }
            }
        }

        protected override void RegisterCanEmcyEvents()
        {
            // No emergency Events to register.
        }

        private void InitializeTransmitPdoProcessing()
        {
            // The list is rebuilt from scratch, so running initialization again does not leave
            // earlier processors in it.
            this.InnerTransmitPdoDataProcessors.Clear();

            PdoDataProcessor pdoDataProc;
            foreach(PdoMap pdoMap in Dictionary.TransmitPdoMaps)
            {
                // Reset per map but not per entry. Once the process value is found, later entries
                // of the same map see the same processor, and the Contains check keeps it from
                // being added twice.
                pdoDataProc = null;

                if (!pdoMap.IsEnabled)
                {
                    continue;
                }

                PdoVarObjectCollection mappedObjects = pdoMap.PdoVarObjects;

                foreach (PdoVarObject pdoVarObj in mappedObjects)
                {
                    // Matching uses the index and sub-index only. The name stored in
                    // ProcessValueRegisterIndex plays no part.
                    if (ProcessValueRegisterIndex.Index == pdoVarObj.MappedObject.Index
                        && ProcessValueRegisterIndex.SubIndex == pdoVarObj.MappedObject.SubIndex)
                    {
                        pdoDataProc = new PdoDataProcessor(pdoVarObj,
                            new EventHandler<DataProcessorEventArgs>(this.OnReceiveTemperature));
                    }

                    if (pdoDataProc != null
                        && !InnerTransmitPdoDataProcessors.Contains(pdoDataProc))
                    {
                        // Statt AddPdoDataProcessor in die effektivste Liste eintragen
                        InnerTransmitPdoDataProcessors.Add(pdoDataProc);
                    }
                }
            }

            return;
        }

        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap map in Dictionary.TransmitPdoMaps)
            {
                if (!map.IsEnabled)
                {
                    continue;
                }

                // Registered under BaseCobId, the identifier with its flag bits masked off, so
                // 0x40000281 becomes 0x281.
                this.RegisterPdoWithDataProcessorFramework(new Pdo(map.BaseCobId, 0x0));
            }
        }

        private void OnReceiveTemperature(object sender, DataProcessorEventArgs e)
        {
            // A null result from ExtractDataFromPdo is ignored, and the cached value stays
            // unchanged.
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                double temp;
                // BitConverter uses the machine's byte order, so on a little-endian host the bytes
                // E7 00 give 231 and then 23.1.
                temp = Convert.ToDouble(BitConverter.ToInt16(data, 0)) / 10.0;
                OnTemperatureChanged(new DoubleValueEventArgs(temp));
            }
            return;
        }

        #region IAnalogSensor Members

        public double Temperature
        {
            get
            {
                // Without a PDO feed, each read queries the device and may raise
                // TemperatureChanged. With one, the last value delivered by a PDO is returned.
                if (!this.IsProcessValuePdoMapped)
                {
                    OnTemperatureChanged(new DoubleValueEventArgs(this.GetCurrentTemperature()));
                }
                return this.currentProcessValue;
            }
        }

        public double MinimumTemperature
        {
            get
            {
                return this.minTemperature;
            }
        }

        public double MaximumTemperature
        {
            get
            {
                return this.maxTemperature;
            }
        }

        public bool IsProcessValuePdoMapped
        {
            get
            {
                // Valid only after MakeDeviceStateCurrent has assigned
                // processValueCommunicationObject.
                return this.processValueCommunicationObject.IsTransmitPdoMapped;
            }
        }

        public bool IsTemperatureInLimits
        {
            get
            {
                double temp = this.Temperature;
                // Both bounds are exclusive, so with limits -50.0 and 150.0 a reading of exactly
                // 150.0 counts as out of limits.
                return temp > this.MinimumTemperature && temp < this.MaximumTemperature;
            }
        }

        public event EventHandler<DoubleValueEventArgs> TemperatureChanged;

        #endregion

        #region IDoubleSensor Members

        public double CurrentValue
        {
            get
            {
                return this.Temperature;
            }
        }

        /// <summary>
        /// Forwards to TemperatureChanged, so subscribers through either event receive the same
        /// notifications.
        /// </summary>
        public event EventHandler<DoubleValueEventArgs> ValueChanged
        {
            add
            {
                this.TemperatureChanged += value;
            }
            remove
            {
                this.TemperatureChanged -= value;
            }
        }

        #endregion
    }
}
