namespace Ellalin.Metrology.Can.EllalinCan.Bridge {
    using System;
    using System.Collections.Generic;
    using Ellalin.Metrology;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.ErrorTracking;
    using Ellalin.Metrology.Can.EllalinCan;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.DataExchange;
    using Ellalin.Metrology.ErrorHandling;
    using Ellalin.Metrology.Instrument;
    using Ellalin.Metrology.Instrument.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    /// <summary>
    /// Class EllalinCanBridgeNode.
    /// </summary>
    [ActivationFactory("EllalinCanBridgeNode", false)]
    public class
        EllalinCanBridgeNode :
        CanNode {
        private static readonly CanIndex VsyncPeriodRegisterIndex =
            new CanIndex(0x2007, 0, true, vnVsyncPeriodToken);

        private static readonly CanIndex PowfocStartPositionRegisterIndex =
            new CanIndex(0x2009, 1, true, vnPowfocStartPosition);

        private static readonly CanIndex PowfocMaxVelocityRegisterIndex =
            new CanIndex(0x2009, 2, true, vnPowfocMaxVelocity);

        private static readonly CanIndex PowfocMaxTravelRegisterIndex =
            new CanIndex(0x2009, 3, true, vnPowfocMaxTravel);

        private static readonly CanIndex BridgeStatusRegisterIndex =
            new CanIndex(0x2010, 1, true, vnBridgeStatus);

        private static readonly CanIndex BridgeConfigurationRegisterIndex =
            new CanIndex(0x2010, 2, true, vnBridgeConfig);

        private static readonly CanIndex BridgeVersionRegisterIndex =
            new CanIndex(0x2010, 3, true, vnBridgeVersionToken);

        private static readonly CanIndex BridgeRevisionRegisterIndex =
            new CanIndex(0x2010, 4, true, vnBridgeRevisionToken);

        private static readonly CanIndex TriggerFrameRegisterIndex =
            new CanIndex(0x2010, 5, true, vnBridgeTriggerFrame);

        private static readonly CanIndex SyncGeneratorRegisterIndex =
            new CanIndex(0x2030, 0, true, vnSyncGenerator);

        private static readonly CanIndex PowerSupplyLowLimit12VRegisterIndex =
            new CanIndex(0x2100, 1, true, vn12VSupplyLowLimit);

        private static readonly CanIndex PowerSupplyHighLimit12VRegisterIndex =
            new CanIndex(0x2100, 2, true, vn12VSupplyHighLimit);

        private static readonly CanIndex BridgeCurrentLimitRegisterIndex =
            new CanIndex(0x2100, 3, true, vnBridgeCurrentLimit);

        private static readonly CanIndex IntCanBusCurrentLimitRegisterIndex =
            new CanIndex(0x2100, 4, true, vnIntCanBusCurrentLimit);

        private static readonly CanIndex ExtCanBusCurrentLimitRegisterIndex =
            new CanIndex(0x2100, 5, true, vnExtCanBusCurrentLimit);

        private static readonly CanIndex AnalogInput16BaseIndex =
            new CanIndex(0x6401, 0, true, vnAnalogInput16);

        private static readonly CanIndex DigitalInput8BaseIndex =
            new CanIndex(0x6000, 0, true, vnDigitalInput8);

        private static readonly CanIndex DigitalOutput8BaseIndex =
            new CanIndex(0x6200, 0, true, vnDigitalOutput8);

        private static readonly CanIndex DigitalOutput1BaseIndex =
            new CanIndex(0x6220, 0, true, vnDigitalOutput1);

        private const string vnVsyncPeriodToken = "Vsync Period";
        private const string vnPowfocStartPosition = "POWFOC Starting Position";
        private const string vnPowfocMaxVelocity = "POWFOC Maximum Velocity";
        private const string vnPowfocMaxTravel = "POWFOC Maximum Travel";
        private const string vnBridgeStatus = "CPLD_Status";
        private const string vnBridgeConfig = "CPLD_Configuration";
        private const string vnBridgeVersionToken = "CPLD_Ver";
        private const string vnBridgeRevisionToken = "CPLD_Rev";
        private const string vnBridgeTriggerFrame = "Trigger Frame";
        private const string vnSyncGenerator = "Sync Generator";
        private const string vn12VSupplyLowLimit = "12V Supply Low Limit";
        private const string vn12VSupplyHighLimit = "12V Supply High Limit";
        private const string vnBridgeCurrentLimit = "Bridge Current Limit";
        private const string vnIntCanBusCurrentLimit = "Internal CAN Bus Current Limit";
        private const string vnExtCanBusCurrentLimit = "External CAN Bus Current Limit";
        private const string vnAnalogInput16 = "AnalogInputRead16Channel";
        private const string vnDigitalInput8 = "DigitalInputRead8Channel";
        private const string vnDigitalOutput8 = "DigitalOutputWrite8Channel";
        private const string vnDigitalOutput1 = "DigitalOutputWrite1Channel";

        private const int BridgeConfigUInt16MajorNumber = 1;

        private const int BridgeConfigUInt16MinorNumber = 11;

        private static readonly Common.Logging.ILog log = Common.Logging.LogManager.GetLogger(typeof(EllalinCanBridgeNode));

        private BridgeStates bridgeState;
        private EventHandler<CanEmcyReceivedEventArgs> canEmcyEvent;
        private int bridgeVersion;
        private int bridgeRevision;
        private bool oneBitDigitalOutputAvailable;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="dev">The CAN DS301 device.</param>
        [CLSCompliant(false)]
        public EllalinCanBridgeNode(IDS301Device dev) : base(dev) {
            bridgeState = BridgeStates.PowerOffStandby;
        }

        /// <summary>
        /// Initializes the device's communication configuration data
        /// in response to a device boot-up message.
        /// </summary>
        protected override void InitializeImplementation() {
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();
            this.MakeDeviceStateCurrent();
            this.SetHardwareDeviceState(HardwareDeviceState.PoweredOffIdle);
        }

        private void InitializeTransmitPdoProcessing() {
            this.InnerTransmitPdoDataProcessors.Clear();
            
            foreach(PdoMap map in this.Dictionary.TransmitPdoMaps) {
                PdoDataProcessor currentProcessor = null;

                if (map.IsEnabled) {
                    PdoVarObjectCollection pdoVarObjects = map.PdoVarObjects;
                    
                    foreach(PdoVarObject pdoVarObject in pdoVarObjects) {
                        if (EllalinCanBridgeNode.BridgeStatusRegisterIndex.Index == pdoVarObject.MappedObject.Index &&
                            EllalinCanBridgeNode.BridgeStatusRegisterIndex.SubIndex == pdoVarObject.MappedObject.SubIndex) {                            
                            currentProcessor = new PdoDataProcessor(pdoVarObject, new EventHandler<DataProcessorEventArgs>(OnReceiveBridgeState));                            
                        }

                        if (currentProcessor != null && !this.InnerTransmitPdoDataProcessors.Contains(currentProcessor)) {
                            this.InnerTransmitPdoDataProcessors.Add(currentProcessor);
                        }

                        currentProcessor = null;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Verifies the device configuration.
        /// </summary>
        protected override void VerifyDeviceConfiguration() {
            VerifyCommunicationVarObject(VsyncPeriodRegisterIndex);
            VerifyCommunicationVarObject(PowfocStartPositionRegisterIndex);
            VerifyCommunicationVarObject(PowfocMaxVelocityRegisterIndex.Index);
            VerifyCommunicationVarObject(PowfocMaxTravelRegisterIndex);
            VerifyCommunicationVarObject(BridgeStatusRegisterIndex);
            VerifyCommunicationVarObject(BridgeConfigurationRegisterIndex);
            VerifyCommunicationVarObject(BridgeVersionRegisterIndex);
            VerifyCommunicationVarObject(BridgeRevisionRegisterIndex);
            VerifyCommunicationVarObject(SyncGeneratorRegisterIndex);
            VerifyCommunicationVarObject(PowerSupplyLowLimit12VRegisterIndex);
            VerifyCommunicationVarObject(PowerSupplyHighLimit12VRegisterIndex);
            VerifyCommunicationVarObject(BridgeCurrentLimitRegisterIndex);
            VerifyCommunicationVarObject(IntCanBusCurrentLimitRegisterIndex);
            VerifyCommunicationVarObject(ExtCanBusCurrentLimitRegisterIndex);



            //
            // array objects
            //
            ArrayObject digitalInArray = this.Dictionary["DigitalInputs8Bit"] as ArrayObject;
            ArrayObject digitalOutArray = this.Dictionary["DigitalOutputs8Bit"] as ArrayObject;
            ArrayObject analogInArray = this.Dictionary["AnalogInputs16Bit"] as ArrayObject;

            if (digitalInArray != null) {
                for (int i = 1; // skip the 0'th element
                    i < digitalInArray.SubNumber; i++) {
                    VerifyCommunicationVarObject(
                        EllalinCanBridgeNode.DigitalInput8BaseIndex.Index,
                        EllalinCanBridgeNode.DigitalInput8BaseIndex.SubIndex + i);
                }
            }

            if (digitalOutArray != null) {
                for (int i = 1; // skip the 0'th element
                    i < digitalOutArray.SubNumber; i++) {
                    VerifyCommunicationVarObject(
                        EllalinCanBridgeNode.DigitalOutput8BaseIndex.Index,
                        EllalinCanBridgeNode.DigitalOutput8BaseIndex.SubIndex + i);
                }
            }

            if (analogInArray != null) {
                for (int i = 1; // skip the 0'th element
                    i < analogInArray.SubNumber; i++) {
                    VerifyCommunicationVarObject(
                        EllalinCanBridgeNode.AnalogInput16BaseIndex.Index,
                        EllalinCanBridgeNode.AnalogInput16BaseIndex.SubIndex + i);
                }
            }
        }

        /// <summary>
        /// Makes the device state current.
        /// </summary>
        public override void MakeDeviceStateCurrent() {
            if (log.IsDebugEnabled) {
                log.Debug("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            BridgeStates bs = (BridgeStates)GetBridgeStatusRegister();
            this.OnBridgeStateChanged(new BridgeStateChangedEventArgs(bs));
            this.bridgeVersion = Convert.ToInt32(GetBridgeVersionFromDevice());
            this.bridgeRevision = Convert.ToInt32(GetBridgeRevisionFromDevice());

            // check for 1-bit digital outputs
            if (BridgeVersion > 10 || (BridgeVersion == 10 && BridgeRevision >= 8)) {
                ArrayObject ao =
                    this.Dictionary[EllalinCanBridgeNode.DigitalOutput1BaseIndex.Index] as ArrayObject;
                if (ao != null) {
                    this.oneBitDigitalOutputAvailable = true;
                }
            }
        }

        /// <summary>
        /// Registers for recieving transmitted Pdos.
        /// </summary>
        protected override void RegisterPdoEvents() {
            this.RegisterTrasmitPdos();
        }

        private void RegisterTrasmitPdos() {
            foreach (PdoMap map in this.Dictionary.TransmitPdoMaps) {
                if (map.IsEnabled) {
                    this.RegisterPdoWithDataProcessorFramework(new DS301.Pdo(map.CobId, 0));
                }
            }
        }

        private void OnReceiveBridgeState(object sender, DataProcessorEventArgs e) {
            string msg;
            if (log.IsDebugEnabled) {
                msg = string.Format("ID:{0} OnReceiveBridgeState", NodeId.ToString("X"));
                log.Debug(msg);
            }

            byte[] bridgeState = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (bridgeState != null) {
                this.OnBridgeStateChanged(new BridgeStateChangedEventArgs((BridgeStates)bridgeState[0]));
            }
        }

        /// <summary>
        /// Called when a recieved pdo data has change the bridge state.
        /// </summary>
        /// <param name="e">The <see cref="Ellalin.Metrology.Can.EllalinCan.Bridge.BridgeStateChangedEventArgs"/> instance containing the event data.</param>
        protected void OnBridgeStateChanged(BridgeStateChangedEventArgs e) {
            if (this.bridgeState != e.State) {
                string msg;
                if (log.IsDebugEnabled) {
                    msg = string.Format("ID:{0} OnBridgeStateChanged - current: {1}, new: {2}",
                        NodeId.ToString("X"), this.bridgeState, e.State);
                    log.Debug(msg);
                }
                this.bridgeState = e.State;
                //fire event
                if (this.BridgeStateChanged != null) {
                    BridgeStateChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Registers the CAN EMCY events.
        /// </summary>
        protected override void RegisterCanEmcyEvents() {
            canEmcyEvent = new EventHandler<CanEmcyReceivedEventArgs>(OnRecvCanEmergency);
            this.DS301Device.RegisterCanEmcyEvent(this.NodeId, canEmcyEvent);
        }

        private static void OnRecvCanEmergency(object sender, CanEmcyReceivedEventArgs e) {
        }

        /// <summary>
        /// Gets the byte containing the polled status bits from the device.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A byte representing the status bridge register.
        /// </returns>
        public byte GetBridgeStatusRegister() {
            return GetDeviceDictionaryByte(BridgeStatusRegisterIndex);       
        }

        private uint GetBridgeVersionFromDevice() {
            return GetDeviceDictionaryByte(BridgeVersionRegisterIndex);
        }

        private uint GetBridgeRevisionFromDevice() {
            return GetDeviceDictionaryByte(BridgeRevisionRegisterIndex);
        }

        /// <summary>
        /// Resets the external CAN bus power.
        /// </summary>
        public void ResetExternalCanBusPower() {
            SetBridgeConfiguration(GetBridgeConfigurationFromDevice().ConfigurationRegister | 0x01);
        }

        /// <summary>
        /// Gets the sync generator frequency.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// The frequency of the sync generator.
        /// </returns>
        public float GetSyncGeneratorFrequency() {
            return GetDeviceDictionarySingle(SyncGeneratorRegisterIndex);
        }

        /// <summary>
        /// Sets the sync generator frequency.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        public void SetSyncGeneratorFrequency(float frequency) {
            SetDeviceDictionaryValue(SyncGeneratorRegisterIndex, frequency);
        }

        /// <summary>
        /// Resets the trigger.
        /// </summary>
        public void ResetTrigger() {
            if (IsBridgeConfigurationUInt16) {
                BridgeConfiguration bridgeConfig = GetBridgeConfigurationFromDevice();
                bridgeConfig = bridgeConfig.SetTriggerReset(true);
                SetBridgeConfiguration(bridgeConfig.ConfigurationRegister);
            }
        }

        /// <summary>
        /// Gets the bridge configuration.
        /// </summary>
        /// <returns>A <see cref="Ellalin.Metrology.Can.EllalinCan.Bridge.BridgeConfiguration"/> instance.</returns>
        public BridgeConfiguration GetBridgeConfigurationFromDevice() {
            //read from device and return the data as a bridgeConfigutation instance
            if (IsBridgeConfigurationUInt16) {
                return new BridgeConfiguration(GetDeviceDictionaryUInt16(BridgeConfigurationRegisterIndex));
            }
            //else must be byte not UInt16
            return new BridgeConfiguration(GetDeviceDictionaryByte(BridgeConfigurationRegisterIndex));
        }

        /// <summary>
        /// Sets the bridge configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public void SetBridgeConfiguration(int configuration) {
            if (IsBridgeConfigurationUInt16) {
                ushort uint16Val = (ushort)configuration;
                SetDeviceDictionaryValue(BridgeConfigurationRegisterIndex, uint16Val);
            } else {
                //bytes supported - configuration most be byte size
                byte byteVal = (byte)configuration;
                SetDeviceDictionaryValue(BridgeConfigurationRegisterIndex, byteVal);
            }
        }

        private bool IsBridgeConfigurationUInt16 {
            get {
                return
                    ((DS301Device.CommunicationProfile.Identity.MajorRevisionNumber > BridgeConfigUInt16MajorNumber) ||
                     (((DS301Device.CommunicationProfile.Identity.MajorRevisionNumber == BridgeConfigUInt16MajorNumber)) &&
                      (DS301Device.CommunicationProfile.Identity.MinorRevisionNumber >= BridgeConfigUInt16MinorNumber))
                    );
            }
        }

        /// <summary>
        /// Gets the digital input state.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A byte containning the digital input state.
        /// </returns>
        public byte DigitalInputRead8() {
            return this.GetDeviceDictionaryByte(DigitalInput8BaseIndex.Index,
                (byte)(DigitalInput8BaseIndex.SubIndex + 1));
        }

        /// <summary>
        /// Gets the digital output state.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A byte containning the digital output state.
        /// </returns>
        public byte DigitalOutputRead8() {
            return this.GetDeviceDictionaryByte(DigitalOutput8BaseIndex.Index,
                (byte)(DigitalOutput8BaseIndex.SubIndex + 1));
        }

        /// <summary>
        /// Writes the digital out 8.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        public void DigitalOutputWrite8(byte value) {
            byte subt = (byte)(EllalinCanBridgeNode.DigitalOutput8BaseIndex.SubIndex + 1);
            CanIndex idx = new CanIndex(EllalinCanBridgeNode.DigitalOutput8BaseIndex.Index, subt,
                true, EllalinCanBridgeNode.DigitalOutput8BaseIndex.DisplayName);
            this.SetDeviceDictionaryValue(idx, value);
        }

        /// <summary>
        /// Writes the digital out 1.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        public void DigitalOutputWrite1(int line, byte value) {
            if (line < 1 || line > 4)
                return;
            if (this.oneBitDigitalOutputAvailable) {
                byte subt = (byte)(line);
                CanIndex idx = new CanIndex(EllalinCanBridgeNode.DigitalOutput1BaseIndex.Index, subt,
                    true, EllalinCanBridgeNode.DigitalOutput8BaseIndex.DisplayName);
                this.SetDeviceDictionaryValue(idx, value);
            }
        }

        /// <summary>
        /// Gets the Analog input 16 bit channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A <see cref="System.UInt16" /> instance.
        /// </returns>
        [CLSCompliant(false)]
        public UInt16 AnalogInputRead16(UInt16 channel) {
            return this.GetDeviceDictionaryUInt16(EllalinCanBridgeNode.AnalogInput16BaseIndex.Index,
                (byte)(EllalinCanBridgeNode.AnalogInput16BaseIndex.SubIndex + channel));
        }

        /// <summary>
        /// Gets the current Vsync frequency.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A <see cref="System.Single" /> representing the current Vsync frequency.
        /// </returns>
        public float GetVsyncFrequency() {
            return Convert.ToSingle(1000000.0 / this.GetDeviceDictionaryUInt32(EllalinCanBridgeNode.VsyncPeriodRegisterIndex));
        }

        /// <summary>
        /// Gets the current trigger frame.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A <see cref="System.UInt32" /> instance.
        /// </returns>
        [CLSCompliant(false)]
        public uint GetTriggerFrame() {
            VarObject vo = this.Dictionary.VarObjects.GetVarObjectByIndex(TriggerFrameRegisterIndex);
            if (vo.DataType == 5) { //Byte
                return this.GetDeviceDictionaryByte(EllalinCanBridgeNode.TriggerFrameRegisterIndex);
            }
            return this.GetDeviceDictionaryUInt16(EllalinCanBridgeNode.TriggerFrameRegisterIndex);
        }

        /// <summary>
        /// Sets the trigger frame.
        /// </summary>
        /// <param name="frame">The trigger frame.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        [CLSCompliant(false)]
        public void SetTriggerFrame(uint frame) {
            VarObject vo = this.Dictionary.VarObjects.GetVarObjectByIndex(TriggerFrameRegisterIndex);
            if (vo.DataType == 5) { //Byte
                this.SetDeviceDictionaryValue(TriggerFrameRegisterIndex, (byte)frame);
            } else {
                this.SetDeviceDictionaryValue(TriggerFrameRegisterIndex, (ushort)frame);
            }
        }

        /// <summary>
        /// Sets the trigger enable state.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        public void SetTriggerEnableState(bool state) {
            BridgeConfiguration bridgeConfig = GetBridgeConfigurationFromDevice();
            bridgeConfig = bridgeConfig.SetTriggerEnabled(state);
            SetBridgeConfiguration(bridgeConfig.ConfigurationRegister);
        }

        /// <summary>
        /// Gets the powfoc start position.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A <see cref="System.UInt32" /> instance.
        /// </returns>
        [CLSCompliant(false)]
        public uint GetPowfocStartPosition() {
            return this.GetDeviceDictionaryUInt16(EllalinCanBridgeNode.PowfocStartPositionRegisterIndex);
        }

        /// <summary>
        /// Sets the powfoc start position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        [CLSCompliant(false)]
        public void SetPowfocStartPosition(uint position) {
            this.SetDeviceDictionaryValue(EllalinCanBridgeNode.PowfocStartPositionRegisterIndex, (UInt16)position);
        }

        /// <summary>
        /// Gets the powfoc max velocity.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A <see cref="System.UInt32" /> instance.
        /// </returns>
        [CLSCompliant(false)]
        public uint GetPowfocMaxVelocity() {
            return this.GetDeviceDictionaryUInt16(EllalinCanBridgeNode.PowfocMaxVelocityRegisterIndex);
        }

        /// <summary>
        /// Sets the powfoc max velocity.
        /// </summary>
        /// <param name="velocity">The velocity.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        [CLSCompliant(false)]
        public void SetPowfocMaxVelocity(uint velocity) {
            this.SetDeviceDictionaryValue(EllalinCanBridgeNode.PowfocMaxVelocityRegisterIndex, (UInt16)velocity);
        }

        /// <summary>
        /// Gets the powfoc max travel.
        /// </summary>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        /// <returns>
        /// A <see cref="System.UInt32" /> instance.
        /// </returns>
        [CLSCompliant(false)]
        public uint GetPowfocMaxTravel() {
            return this.GetDeviceDictionaryUInt16(EllalinCanBridgeNode.PowfocMaxTravelRegisterIndex);
        }

        /// <summary>
        /// Sets the powfoc max travel.
        /// </summary>
        /// <param name="travel">The travel.</param>
        /// <exception cref="SdoException">
        /// If sdo fails.
        /// </exception>
        [CLSCompliant(false)]
        public void SetPowfocMaxTravel(uint travel) {
            this.SetDeviceDictionaryValue(EllalinCanBridgeNode.PowfocMaxTravelRegisterIndex, (UInt16)travel);
        }

        /// <summary>
        /// Gets the state of the bridge.
        /// </summary>
        /// <value>The state of the bridge.</value>
        public BridgeStates BridgeState {
            get {
                return this.bridgeState;
            }
        }

        /// <summary>
        /// Gets the bridge version.
        /// </summary>
        /// <value>The bridge version.</value>
        public int BridgeVersion {
            get {
                return this.bridgeVersion;
            }
        }

        /// <summary>
        /// Gets the bridge revision.
        /// </summary>
        /// <value>The bridge revision.</value>
        public int BridgeRevision {
            get {
                return this.bridgeRevision;
            }
        }

        /// <summary>
        /// Occurs when [bridge state changed].
        /// </summary>
        public event EventHandler<BridgeStateChangedEventArgs> BridgeStateChanged;
    }
}
