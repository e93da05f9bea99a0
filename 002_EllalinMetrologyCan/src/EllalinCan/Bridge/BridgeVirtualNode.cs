using System;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Provides behaviors and properties specific to the version 3.x Bridge.
    /// </summary>
    [ActivationFactory("BridgeVirtualNode")]
    public class BridgeVirtualNode : DS301.CanNode
    {
        /// <summary>
        /// The token for the control mode virtual register.
        /// </summary>
        private const string vnControlModeToken = "Control Mode";
        /// <summary>
        /// The token for the ramp select virtual register.
        /// </summary>
        private const string vnRampSelectToken = "Ramp Select";
        /// <summary>
        /// The token for the base ramp structure virtual register.
        /// </summary>
        private const string vnRampStructureToken = "Ramp Structure ";
        /// <summary>
        /// The token for the ramp status virtual register.
        /// </summary>
        private const string vnRampStatusToken = "RampStatus";
        /// <summary>
        /// The token for the ramp trigger virtual register.
        /// </summary>
        private const string vnRampTriggerToken = "RampTrigger";
        /// <summary>
        /// The token for the ramp size virtual register.
        /// </summary>
        private const string vnRampSizeToken = "RampSize";
        /// <summary>
        /// The token for the ramp rate virtual register.
        /// </summary>
        private const string vnRampRateToken = "RampRate";
        /// <summary>
        /// The token for the ramp buffer virtual register.
        /// </summary>
        private const string vnRampBufferToken = "RampBuffer";
        /// <summary>
        /// The token for the Vsync period virtual register.
        /// </summary>
        private const string vnVsyncPeriodToken = "Vsync Period";
        /// <summary>
        /// The token for the POWFOC initial position virtual register.
        /// </summary>
        private const string vnPowfocStartPosition = "POWFOC Starting Position";
        /// <summary>
        /// The token for the POWFOC maximum velocity virtual register.
        /// </summary>
        private const string vnPowfocMaxVelocity = "POWFOC Maximum Velocity";
        /// <summary>
        /// The token for the POWFOC maximum travel virtual register.
        /// </summary>
        private const string vnPowfocMaxTravel = "POWFOC Maximum Travel";
        /// <summary>
        /// The token for the bridge status virtual register.
        /// </summary>
        private const string vnBridgeStatus = "CPLD_Status";
        /// <summary>
        /// The token for the bridge configuration virtual register.
        /// </summary>
        private const string vnBridgeConfig = "CPLD_Configuration";
        /// <summary>
        /// The token for the bridge version virtual register.
        /// </summary>
        private const string vnBridgeVersionToken = "CPLD_Ver";
        /// <summary>
        /// The token for the bridge revision virtual register.
        /// </summary>
        private const string vnBridgeRevisionToken = "CPLD_Rev";
        /// <summary>
        /// The token for the trigger register virtual register.
        /// </summary>
        private const string vnBridgeTriggerFrame = "Trigger Frame";
        /// <summary>
        /// The token for the sync generator virtual register.
        /// </summary>
        private const string vnSyncGenerator = "Sync Generator";
        /// <summary>
        /// The token for the 12V low limit virtual register.
        /// </summary>
        private const string vn12VSupplyLowLimit = "12V Supply Low Limit";
        /// <summary>
        /// The token for the 12V high limit virtual register.
        /// </summary>
        private const string vn12VSupplyHighLimit = "12V Supply High Limit";
        /// <summary>
        /// The token for the bridge current limit virtual register.
        /// </summary>
        private const string vnBridgeCurrentLimit = "Bridge Current Limit";
        /// <summary>
        /// The token for the internal CAN bus current virtual register.
        /// </summary>
        private const string vnIntCanBusCurrentLimit = "Internal CAN Bus Current Limit";
        /// <summary>
        /// The token for the external CAN bus current virtual register.
        /// </summary>
        private const string vnExtCanBusCurrentLimit = "External CAN Bus Current Limit";
        /// <summary>
        /// The token for the 16 bit analog read virtual register.
        /// </summary>
        private const string vnAnalogInput16 = "AnalogInputRead16Channel";
        /// <summary>
        /// The token for the 8 bit digital read virtual register.
        /// </summary>
        private const string vnDigitalInput8 = "DigitalInputRead8Channel";
        /// <summary>
        /// The token for the 8 bit digital write virtual register.
        /// </summary>
        private const string vnDigitalOutput8 = "DigitalOutputWrite8Channel";

        /// <summary>
        /// The object index of the control mode virtual register.
        /// </summary>
        private const ushort ControlModeRegisterNumber = 0x2000;
        /// <summary>
        /// The object index of the ramp select virtual register.
        /// </summary>
        private const ushort RampSelectRegisterNumber = 0x2001;
        /// <summary>
        /// The object index of the first ramp structure virtual register.
        /// </summary>
        private const ushort RampStructureBaseRegisterNumber = 0x2003;
        /// <summary>
        /// The object index of the Vsync period virtual register.
        /// </summary>
        private const ushort VsyncPeriodRegisterNumber = 0x2007;
        /// <summary>
        /// The object index of the POWFOC motion virtual registers.
        /// </summary>
        private const ushort PowfocMotionRegisterNumber = 0x2009;
        /// <summary>
        /// The object index of the bridge status virtual registers.
        /// </summary>
        private const ushort BridgeStatusRegisterNumber = 0x2010;
        /// <summary>
        /// The object index of the sync generator virtual register.
        /// </summary>
        private const ushort SyncGeneratorRegisterNumber = 0x2030;
        /// <summary>
        /// The object index of the power supply virtual registers.
        /// </summary>
        private const ushort PowerSupplyRegisterNumber = 0x2100;
        /// <summary>
        /// The object index of the 16 bit analog read virtual register.
        /// </summary>
        private const ushort AnalogInput16BaseNumber = 0x6401;
        /// <summary>
        /// The object index of the 8 bit digital read virtual register.
        /// </summary>
        private const ushort DigitalInput8BaseNumber = 0x6000;
        /// <summary>
        /// The object index of the 8 bit digital write virtual register.
        /// </summary>
        private const ushort DigitalOutput8BaseNumber = 0x6200;

        /// <summary>
        /// The version number that differentiates between bridge configuration
        /// UInt8 (less than or equal to 1.10) and UInt16 (greater than 1.10).
        /// </summary>
        private const int BridgeConfigUInt16MajorNumber = 1;
        /// <summary>
        /// The version number that differentiates between bridge configuration
        /// UInt8 (less than or equal to 1.10) and UInt16 (greater than 1.10).
        /// </summary>
        private const int BridgeConfigUInt16MinorNumber = 11;

        /// <summary>
        /// The control register bit that triggers a software abort.
        /// </summary>
        private const int RAMP_CTRL_REGISTER_ABORT_BIT = 7;

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(BridgeVirtualNode));

        /// <summary>
        /// The control mode virtual register index.
        /// </summary>
        private static readonly CanIndex ControlModeRegisterIndex = new CanIndex(ControlModeRegisterNumber, 0x00, isRequired: true, displayName: BridgeVirtualNode.vnControlModeToken);
        /// <summary>
        /// The ramp select virtual register index.
        /// </summary>
        private static readonly CanIndex RampSelectRegisterIndex = new CanIndex(RampSelectRegisterNumber, 0x00, isRequired: true, displayName: BridgeVirtualNode.vnRampSelectToken);
        /// <summary>
        /// The base ramp structure virtual register index.
        /// </summary>
        private static readonly CanIndex RampStructureBaseRegisterIndex = new CanIndex(RampStructureBaseRegisterNumber, 0x00, isRequired: true, displayName: BridgeVirtualNode.vnRampStructureToken);
        /// <summary>
        /// The ramp status base virtual register index.
        /// </summary>
        private static readonly CanIndex RampStatusBaseRegisterIndex = new CanIndex(RampStructureBaseRegisterNumber, 0x01, isRequired: true, displayName: BridgeVirtualNode.vnRampStatusToken);
        /// <summary>
        /// The ramp trigger base virtual register index.
        /// </summary>
        private static readonly CanIndex RampTriggerBaseRegisterIndex = new CanIndex(RampStructureBaseRegisterNumber, 0x02, isRequired: true, displayName: BridgeVirtualNode.vnRampTriggerToken);
        /// <summary>
        /// The ramp size base virtual register index.
        /// </summary>
        private static readonly CanIndex RampSizeBaseRegisterIndex = new CanIndex(RampStructureBaseRegisterNumber, 0x03, isRequired: true, displayName: BridgeVirtualNode.vnRampSizeToken);
        /// <summary>
        /// The ramp rate base virtual register index.
        /// </summary>
        private static readonly CanIndex RampRateBaseRegisterIndex = new CanIndex(RampStructureBaseRegisterNumber, 0x04, isRequired: true, displayName: BridgeVirtualNode.vnRampRateToken);
        /// <summary>
        /// The ramp buffer base virtual register index.
        /// </summary>
        private static readonly CanIndex RampBufferBaseRegisterIndex = new CanIndex(RampStructureBaseRegisterNumber, 0x05, isRequired: true, displayName: BridgeVirtualNode.vnRampBufferToken);
        /// <summary>
        /// The Vsync period virtual register index.
        /// </summary>
        private static readonly CanIndex VsyncPeriodRegisterIndex = new CanIndex(VsyncPeriodRegisterNumber, 0, isRequired: true, displayName: BridgeVirtualNode.vnVsyncPeriodToken);
        /// <summary>
        /// The POWFOC initial position virtual register index.
        /// </summary>
        private static readonly CanIndex PowfocStartPositionRegisterIndex = new CanIndex(PowfocMotionRegisterNumber, 0x01, isRequired: true, displayName: BridgeVirtualNode.vnPowfocStartPosition);
        /// <summary>
        /// The POWFOC maximum velocity virtual register index.
        /// </summary>
        private static readonly CanIndex PowfocMaxVelocityRegisterIndex = new CanIndex(PowfocMotionRegisterNumber, 0x02, isRequired: true, displayName: BridgeVirtualNode.vnPowfocMaxVelocity);
        /// <summary>
        /// The POWFOC maximum travel virtual register index.
        /// </summary>
        private static readonly CanIndex PowfocMaxTravelRegisterIndex = new CanIndex(PowfocMotionRegisterNumber, 0x03, isRequired: true, displayName: BridgeVirtualNode.vnPowfocMaxTravel);
        /// <summary>
        /// The bridge status virtual register index.
        /// </summary>
        private static readonly CanIndex BridgeStatusRegisterIndex = new CanIndex(BridgeStatusRegisterNumber, 0x01, isRequired: true, displayName: BridgeVirtualNode.vnBridgeStatus);
        /// <summary>
        /// The bridge configuration virtual register index.
        /// </summary>
        private static readonly CanIndex BridgeConfigurationRegisterIndex = new CanIndex(BridgeStatusRegisterNumber, 0x02, isRequired: true, displayName: BridgeVirtualNode.vnBridgeConfig);
        /// <summary>
        /// The bridge version virtual register index.
        /// </summary>
        private static readonly CanIndex BridgeVersionRegisterIndex = new CanIndex(BridgeStatusRegisterNumber, 0x03, isRequired: true, displayName: BridgeVirtualNode.vnBridgeVersionToken);
        /// <summary>
        /// The bridge revision virtual register index.
        /// </summary>
        private static readonly CanIndex BridgeRevisionRegisterIndex = new CanIndex(BridgeStatusRegisterNumber, 0x04, isRequired: true, displayName: BridgeVirtualNode.vnBridgeRevisionToken);
        /// <summary>
        /// The trigger register virtual register index.
        /// </summary>
        private static readonly CanIndex TriggerFrameRegisterIndex = new CanIndex(BridgeStatusRegisterNumber, 0x05, isRequired: true, displayName: BridgeVirtualNode.vnBridgeTriggerFrame);
        /// <summary>
        /// The sync generator virtual register index.
        /// </summary>
        private static readonly CanIndex SyncGeneratorRegisterIndex = new CanIndex(SyncGeneratorRegisterNumber, 0x00, isRequired: true, displayName: BridgeVirtualNode.vnSyncGenerator);
        /// <summary>
        /// The 12V min voltage virtual register index.
        /// </summary>
        private static readonly CanIndex PowerSupplyLowLimit12VRegisterIndex = new CanIndex(PowerSupplyRegisterNumber, 0x01, isRequired: true, displayName: BridgeVirtualNode.vn12VSupplyLowLimit);
        /// <summary>
        /// The 12V max voltage virtual register index.
        /// </summary>
        private static readonly CanIndex PowerSupplyHighLimit12VRegisterIndex = new CanIndex(PowerSupplyRegisterNumber, 0x02, isRequired: true, displayName: BridgeVirtualNode.vn12VSupplyHighLimit);
        /// <summary>
        /// The bridge current limit virtual register index.
        /// </summary>
        private static readonly CanIndex BridgeCurrentLimitRegisterIndex = new CanIndex(PowerSupplyRegisterNumber, 0x03, isRequired: true, displayName: BridgeVirtualNode.vnBridgeCurrentLimit);
        /// <summary>
        /// The internal CAN bus current limit virtual register index.
        /// </summary>
        private static readonly CanIndex IntCanBusCurrentLimitRegisterIndex = new CanIndex(PowerSupplyRegisterNumber, 0x04, isRequired: true, displayName: BridgeVirtualNode.vnIntCanBusCurrentLimit);
        /// <summary>
        /// The external CAN bus current limit virtual register index.
        /// </summary>
        private static readonly CanIndex ExtCanBusCurrentLimitRegisterIndex = new CanIndex(PowerSupplyRegisterNumber, 0x05, isRequired: true, displayName: BridgeVirtualNode.vnExtCanBusCurrentLimit);
        /// <summary>
        /// The 16 bit analog read virtual register index.
        /// </summary>
        private static readonly CanIndex AnalogInput16BaseIndex = new CanIndex(AnalogInput16BaseNumber, 0x00, isRequired: true, displayName: vnAnalogInput16);
        /// <summary>
        /// The 8 bit digital read virtual register index.
        /// </summary>
        private static readonly CanIndex DigitalInput8BaseIndex = new CanIndex(DigitalInput8BaseNumber, 0x00, isRequired: true, displayName: vnDigitalInput8);
        /// <summary>
        /// The 8 bit digital write virtual register index.
        /// </summary>
        private static readonly CanIndex DigitalOutput8BaseIndex = new CanIndex(DigitalOutput8BaseNumber, 0x00, isRequired: true, displayName: vnDigitalOutput8);

        /// <summary>
        /// The bridge ramp state.
        /// </summary>
        private RampState rampState;
        /// <summary>
        /// The bridge state.
        /// </summary>
        private BridgeStates bridgeState;
        /// <summary>
        /// The generic EMCY message event handler. This event is fired when
        /// an EMCY message is received from the device for this node.
        /// </summary>
        EventHandler<CanEmcyReceivedEventArgs> canEmcyEvent;
        /// <summary>
        /// An array that contains the various ramp states.
        /// </summary>
        bool[] rampValidState;

        /// <summary>
        /// The current ramp slot the device is set to.
        /// </summary>
        private int selectedRamp;
        /// <summary>
        /// The number of ramp slots this bridge has.
        /// </summary>
        private int numberRampSlots;
        /// <summary>
        /// The bridge firmware version number.
        /// </summary>
        private int bridgeVersion;
        /// <summary>
        /// The bridge firmware revision number.
        /// </summary>
        private int bridgeRevision;
        /// <summary>
        /// The maximum number of ramp slots allowed on the device.
        /// </summary>
        private const int MaxRampSlots = 16;

        /// <summary>
        /// Initializes a new instance of the BridgeVirtualNode class.
        /// </summary>
        /// <param name="dev">The device the node is associated with.</param>
        [CLSCompliant(false)]
        public BridgeVirtualNode(IDS301Device dev) : base(dev)
        {
            this.rampState = RampState.Unknown;
            this.bridgeState = BridgeStates.Unknown;
            this.rampValidState = new bool[MaxRampSlots];
        }

        /// <summary>
        /// Initializes the bridge.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();

            //setup our handlers for the Transmit PDOS
            InitializeTransmitPdoProcessing();

            //call to force read of current device state
            MakeDeviceStateCurrent();

            base.SetHardwareDeviceState(HardwareDeviceState.Ready);
        }

        /// <summary>
        /// Initializes the processors known to handle data from Transmit PDOs.
        /// </summary>
        private void InitializeTransmitPdoProcessing()
        {
            //remove any existing processors that may have been
            //given to use before by the framework
            this.InnerTransmitPdoDataProcessors.Clear();

            //now add in processors to act on data received from any Transmit PDOs that
            //are expected to be enabled.
            foreach (PdoMap curPdoMap in this.Dictionary.TransmitPdoMaps)
            {
                PdoDataProcessor processor = null;

                if (curPdoMap.IsEnabled == true)
                {
                    PdoVarObjectCollection curPdoVarObjs = curPdoMap.PdoVarObjects;
                    foreach (PdoVarObject curPdoVar in curPdoVarObjs)
                    {
                        if (BridgeVirtualNode.ControlModeRegisterIndex.Index == curPdoVar.MappedObject.Index
                            && BridgeVirtualNode.ControlModeRegisterIndex.SubIndex == curPdoVar.MappedObject.SubIndex)
                        {
                            processor = new PdoDataProcessor(curPdoVar, OnReceiveRampState);
                        }

                        if (BridgeVirtualNode.BridgeStatusRegisterIndex.Index == curPdoVar.MappedObject.Index
                            && BridgeVirtualNode.BridgeStatusRegisterIndex.SubIndex == curPdoVar.MappedObject.SubIndex)
                        {
                            processor = new PdoDataProcessor(curPdoVar, OnReceiveBridgeState);
                        }

                        //be sure not to add null processors
                        if (processor != null && this.InnerTransmitPdoDataProcessors.Contains(processor) == false)
                        {
                            this.InnerTransmitPdoDataProcessors.Add(processor);
                        }

                        processor = null;
                    } //end foreach (PdoVarObject curPdoVar in curPdoVarObjs)
                } //end if (curPdoMap.IsEnabled == true)
            } //end foreach (PdoMap curPdoMap in this.Dictionary.TransmitPdoMaps)
        }

        /// <summary>
        /// Verifies that the device's object dictionary has the correct objects
        /// for this type of node.  If they are missing, an exception is thrown.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            //check to see if the the bridge has the control mode virtual register
            VerifyCommunicationVarObject(ControlModeRegisterIndex);

            //check to see if the the bridge has the control mode virtual register
            VerifyCommunicationVarObject(ControlModeRegisterIndex);

            //check to see if the the bridge has the ramp select virtual register
            VerifyCommunicationVarObject(RampSelectRegisterIndex);

            //check to see if the the bridge has the ramp structure virtual register
            this.numberRampSlots = 0;
            for (int rampcounter = 0; rampcounter < MaxRampSlots; rampcounter++)
            {
                if (Dictionary.RecordObjects[RampStructureBaseRegisterIndex.Index + rampcounter] == null)
                    break;

                VerifyCommunicationVarObject(RampStatusBaseRegisterIndex.Index + rampcounter, RampStatusBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampTriggerBaseRegisterIndex.Index + rampcounter, RampTriggerBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampSizeBaseRegisterIndex.Index + rampcounter, RampSizeBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampRateBaseRegisterIndex.Index + rampcounter, RampRateBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampBufferBaseRegisterIndex.Index + rampcounter, RampBufferBaseRegisterIndex.SubIndex);

                this.numberRampSlots++;
            }

            //check to see if the the bridge has the Vsync period virtual register
            VerifyCommunicationVarObject(VsyncPeriodRegisterIndex);

            //Check POWFOC settings
            VerifyCommunicationVarObject(PowfocStartPositionRegisterIndex);
            VerifyCommunicationVarObject(PowfocMaxVelocityRegisterIndex);
            VerifyCommunicationVarObject(PowfocMaxTravelRegisterIndex);

            //check to see if the the bridge has the bridge status virtual register
            VerifyCommunicationVarObject(BridgeStatusRegisterIndex);

            //check to see if the the bridge has the bridge configuration virtual register
            VerifyCommunicationVarObject(BridgeConfigurationRegisterIndex);

            //check to see if the the bridge has the bridge version virtual register
            VerifyCommunicationVarObject(BridgeVersionRegisterIndex);

            //check to see if the the bridge has the bridge revision virtual register
            VerifyCommunicationVarObject(BridgeRevisionRegisterIndex);

            //check to see if the the bridge has the sync generator virtual register
            VerifyCommunicationVarObject(SyncGeneratorRegisterIndex);

            //check to see if the the bridge has the 12v min value virtual register
            VerifyCommunicationVarObject(PowerSupplyLowLimit12VRegisterIndex);

            //check to see if the the bridge has the 12v max value virtual register
            VerifyCommunicationVarObject(PowerSupplyHighLimit12VRegisterIndex);

            //check to see if the the bridge has the bridge current limit virtual register
            VerifyCommunicationVarObject(BridgeCurrentLimitRegisterIndex);
            
            //check to see if the the bridge has the internal CAN bus current virtual register
            VerifyCommunicationVarObject(IntCanBusCurrentLimitRegisterIndex);

            //check to see if the the bridge has the external CAN bus current virtual register
            VerifyCommunicationVarObject(ExtCanBusCurrentLimitRegisterIndex);

            //check to see if the the bridge has the 8-bit digital read virtual register
            ArrayObject diInputsObject = this.Dictionary["DigitalInputs8Bit"] as ArrayObject;
            if (diInputsObject != null)
            {
                for (int subi = 1; subi < diInputsObject.SubNumber; subi++)
                {
                    VerifyCommunicationVarObject(DigitalInput8BaseIndex.Index, DigitalInput8BaseIndex.SubIndex + subi);
                }
            }

            //check to see if the the bridge has the 8-bit digital write virtual register
            ArrayObject doOutputsObject = this.Dictionary["DigitalOutputs8Bit"] as ArrayObject;
            if (doOutputsObject != null)
            {
                for (int subi = 1; subi < doOutputsObject.SubNumber; subi++)
                {
                    VerifyCommunicationVarObject(DigitalOutput8BaseIndex.Index, DigitalOutput8BaseIndex.SubIndex + subi);
                }
            }

            //check to see if the the bridge has the 16-bit analog read virtual register
            ArrayObject aiInputsObject = this.Dictionary["AnalogInputs16Bit"] as ArrayObject;
            if (aiInputsObject != null)
            {
                for (int subi = 1; subi < aiInputsObject.SubNumber; subi++)
                {
                    VerifyCommunicationVarObject(AnalogInput16BaseIndex.Index, AnalogInput16BaseIndex.SubIndex + subi);
                }
            }
        }

        /// <summary>
        /// Requests that the device updates its current state information to
        /// make the properties on this node valid and current. This takes into
        /// account any state changes that may have occurred before the manager
        /// was started as no events 
        /// would have been sent for those changes.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            //update the ramp state
            this.rampState = (RampState)this.GetRampStatusRegister();

            //update the bridge state
            this.bridgeState = (BridgeStates)this.GetBridgeStatusRegister();

            //Update selected ramp
            this.selectedRamp = (int)this.GetSelectedRampRegister();

            //Update ramp ready state
            this.UpdateRampValidStatus();

            //update the bridge firmware version number
            this.bridgeVersion = Convert.ToInt32(this.GetBridgeVersionFromDevice());

            //update the bridge firmware revision number
            this.bridgeRevision = Convert.ToInt32(this.GetBridgeRevisionFromDevice());
        }

        /// <summary>
        /// Updates each ramp slot's ready state.
        /// </summary>
        private void UpdateRampValidStatus()
        {
            for (uint idx = 0; idx < this.numberRampSlots; idx++)
            {
                this.rampValidState[idx] = this.GetRampValidStatus(idx + 1);
            }
        }

        /// <summary>
        /// Registers event handlers for any PDOs that the node will need to process.
        /// </summary>
        protected override void RegisterPdoEvents()
        {
            RegisterTrasmitPdos();
        }

        /// <summary>
        /// Registers with the framework the Transmit PDOs that the node exposes
        /// and needs access to by default.
        /// </summary>
        private void RegisterTrasmitPdos()
        {
            foreach (PdoMap curPdoMap in this.Dictionary.TransmitPdoMaps)
            {
                //just create any Transmit PDOs that are expected to be enabled and
                //not all of the possible TPDOs defined by the node's communication
                //profile.
                if (curPdoMap.IsEnabled == true)
                {
                    RegisterPdoWithDataProcessorFramework(new Pdo(curPdoMap.CobId, 0));
                }
            }
        }

        /// <summary>
        /// Handles a request to process the data for the event received from
        /// the Control Mode register Transmit PDO.
        /// </summary>
        /// <param name="sender">The node that is the target of this call.</param>
        /// <param name="e">Provides the data associated with the Control
        /// Mode Transmit PDO that was received.
        /// </param>
        void OnReceiveRampState(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (null != data)
            {
                this.OnRampStateChanged(new RampStateChangedEventArgs((RampState)data[0]));
            }
        }

        /// <summary>
        /// Called when the data from the Control Mode Transmit PDO is received.
        /// </summary>
        /// <param name="e">Indicates the new state of the ramp.</param>
        protected void OnRampStateChanged(RampStateChangedEventArgs e)
        {
            if (this.rampState != e.State)
            {
                this.rampState = e.State;
                if (this.RampStateChanged != null)
                {
                    this.RampStateChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Handles a request to process the data for the event received from
        /// the Bridge Status register Transmit PDO.
        /// </summary>
        /// <param name="sender">The node that is the target of this call.</param>
        /// <param name="e">Provides the data associated with the Bridge
        /// Status Transmit PDO that was received.
        /// </param>
        void OnReceiveBridgeState(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (null != data)
            {
                this.OnBridgeStateChanged(new BridgeStateChangedEventArgs((BridgeStates)data[0]));
            }
        }

        /// <summary>
        /// Called when the data from the Bridge Status Transmit PDO is received.
        /// </summary>
        /// <param name="e">Indicates the new state of the bridge.</param>
        protected void OnBridgeStateChanged(BridgeStateChangedEventArgs e)
        {
            if (this.bridgeState != e.State)
            {
                this.bridgeState = e.State;
                if (this.BridgeStateChanged != null)
                {
                    this.BridgeStateChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Performs any actions needed to create and register EMCY handlers for
        /// the node.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
            //use the instance level delegate as it reduces the garbage collections triggered
            this.canEmcyEvent = OnRecvCanEmergency;
            this.DS301Device.RegisterCanEmcyEvent(this.NodeId, this.canEmcyEvent);
        }

        /// <summary>
        /// Generic handler for CAN emergency messages.
        /// </summary>
        /// <param name="sender">The node that is the target of this call.</param>
        /// <param name="e">Provides the data associated with the
        /// CAN Emergency Messages received by this node.
        /// </param>
        static void OnRecvCanEmergency(object sender, CanEmcyReceivedEventArgs e)
        {
        }
        #region Methods and Functions
        #region Ramp Functions

        /// <summary>
        /// Gets a byte that represents the current ramp status on the device.
        /// </summary>
        /// <returns>The ramp status.</returns>
        public byte GetRampStatusRegister()
        {
            return this.GetDeviceDictionaryByte(ControlModeRegisterIndex);
        }

        /// <summary>
        /// Gets the selected ramp index from the device.
        /// </summary>
        /// <returns></returns>
        [CLSCompliant(false)]
        public uint GetSelectedRamp()
        {
            byte rampIndex = this.GetDeviceDictionaryByte(RampSelectRegisterIndex);
            return (uint)(rampIndex + 1);
        }

        /// <summary>
        /// Gets the selected ramp index from the device.
        /// </summary>
        /// <returns></returns>
        [CLSCompliant(false)]
        public uint GetSelectedRampRegister()
        {
            byte rampIndex = this.GetDeviceDictionaryByte(RampSelectRegisterIndex);
            return (uint)(rampIndex + 1);
        }

        /// <summary>
        /// Sets the currently selected ramp index on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp to select.</param>
        [CLSCompliant(false)]
        public void SetSelectedRamp(uint rampIndex)
        {
            if (rampIndex != this.selectedRamp)
            {
                this.SetSelectedRampRegister(rampIndex);
            }
        }

        /// <summary>
        /// Sets the currently selected ramp index on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp to select.</param>
        [CLSCompliant(false)]
        public void SetSelectedRampRegister(uint rampIndex)
        {
            checked
            {
                byte val = (byte)(rampIndex - 1);
                this.SetDeviceDictionaryValue(RampSelectRegisterIndex, val);
                this.selectedRamp = Convert.ToInt32(rampIndex);
            }
        }

        /// <summary>
        /// Starts the currently selected ramp by sending the transition event.
        /// </summary>
        public void StartRamp()
        {
            byte val = 0;
            this.SetDeviceDictionaryValue(ControlModeRegisterIndex, val);
        }

        /// <summary>
        /// Aborts the currently running ramp on the device.
        /// </summary>
        public void AbortRamp()
        {
            byte val = (1 << RAMP_CTRL_REGISTER_ABORT_BIT);
            this.SetDeviceDictionaryValue(ControlModeRegisterIndex, val);
        }

        /// <summary>
        /// Indicates if the specified ramp slot is has valid ramp data.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp to check.</param>
        /// <returns>True when the ramp slot is valid.</returns>
        [CLSCompliant(false)]
        public bool IsRampValid(uint rampIndex)
        {
            if (rampIndex > this.rampValidState.Length)
            {
                throw new ArgumentOutOfRangeException("rampIndex", rampIndex, "The specified ramp index is not a valid ramp index.");
            }

            return this.rampValidState[rampIndex - 1];
        }

        /// <summary>
        /// Gets the value of the ramp structure's status register on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to check.</param>
        /// <returns>True when the ramp structure in the slot is valid.</returns>
        bool GetRampValidStatus(uint rampIndex)
        {
            byte status = this.GetDeviceDictionaryByte((ushort)(RampStatusBaseRegisterIndex.Index + rampIndex - 1), RampStatusBaseRegisterIndex.SubIndex);
            if (1 == status)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the trigger frame value of the specified ramp slot on the device. The specified
        /// ramp must be selected in order to properly get the trigger time.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to query.</param>
        /// <returns>The trigger time in microseconds</returns>
        [CLSCompliant(false)]
        public uint GetTriggerFrame(uint rampIndex)
        {
            return this.GetDeviceDictionaryUInt16((ushort)(RampTriggerBaseRegisterIndex.Index + rampIndex - 1), RampTriggerBaseRegisterIndex.SubIndex);
        }

        /// <summary>
        /// Sets the trigger frame value of the ramp at the specified ramp slot on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to set</param>
        /// <param name="triggerFrame">The trigger frame value in microseconds</param>
        [CLSCompliant(false)]
        public void SetTriggerFrame(uint rampIndex, uint triggerFrame)
        {
            UInt16 val = (UInt16)triggerFrame;
            UInt16 objectIndex = (UInt16)(RampTriggerBaseRegisterIndex.Index + rampIndex - 1);
            CanIndex idx = new CanIndex(objectIndex, RampTriggerBaseRegisterIndex.SubIndex, true, RampTriggerBaseRegisterIndex.DisplayName);
            this.SetDeviceDictionaryValue(idx, val);
        }

        /// <summary>
        /// Gets the buffer sample size for the ramp at the specified ramp slot on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to query.</param>
        /// <returns>The size of the ramp buffer.</returns>
        [CLSCompliant(false)]
        public uint GetRampSize(uint rampIndex)
        {
            return this.GetDeviceDictionaryUInt16((ushort)(RampSizeBaseRegisterIndex.Index + rampIndex - 1), RampSizeBaseRegisterIndex.SubIndex);
        }

        /// <summary>
        /// Gets the sample rate of the ramp at the specified ramp slot on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to query.</param>
        /// <returns>The sample rate of the ramp.</returns>
        [CLSCompliant(false)]
        public float GetRampRate(uint rampIndex)
        {
            return this.GetDeviceDictionarySingle((ushort)(RampRateBaseRegisterIndex.Index + rampIndex - 1), RampRateBaseRegisterIndex.SubIndex);
        }

        /// <summary>
        /// Sets the sample rate of the specified ramp slot on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to set.</param>
        /// <param name="rampRate">The sample rate of the ramp.</param>
        [CLSCompliant(false)]
        public void SetRampRate(uint rampIndex, float rampRate)
        {
            UInt16 objectIndex = (UInt16)(RampRateBaseRegisterIndex.Index + rampIndex - 1);
            CanIndex idx = new CanIndex(objectIndex, RampRateBaseRegisterIndex.SubIndex, true, RampRateBaseRegisterIndex.DisplayName);
            this.SetDeviceDictionaryValue(idx, rampRate);
        }

        /// <summary>
        /// Gets the buffer of the ramp at the specified ramp slot on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to query.</param>
        /// <returns>The ramp buffer.</returns>
        [CLSCompliant(false)]
        public UInt16[] GetRampBuffer(uint rampIndex)
        {
            UInt16 objectIndex = (UInt16)(RampBufferBaseRegisterIndex.Index + rampIndex - 1);
            CanIndex idx = new CanIndex(objectIndex, RampBufferBaseRegisterIndex.SubIndex, true, RampBufferBaseRegisterIndex.DisplayName);
            Byte[] buf = this.GetDeviceDictionaryByteArray(idx, maxEntrySize: 32768);
            UInt16[] ret = new UInt16[16384];

            for (int i = 0; i < 16384; i++)
            {
                ret[i] = BitConverter.ToUInt16(buf, (i * 2));
            }
            return ret;
        }

        /// <summary>
        /// Sets the buffer of the ramp at the specified ramp slot on the device.
        /// </summary>
        /// <param name="rampIndex">The index of the ramp slot to set.</param>
        /// <param name="buffer">The ramp buffer.</param>
        [CLSCompliant(false)]
        public void SetRampBuffer(uint rampIndex, UInt16[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer", "BridgeVirtualNode.SetRampBuffer");
            }

            Byte[] buf = new Byte[checked(buffer.Length * 2)];
            Buffer.BlockCopy(buffer, 0, buf, 0, checked(buffer.Length * 2));

            UInt16 objectIndex = checked((UInt16)(RampBufferBaseRegisterIndex.Index + rampIndex - 1));
            CanIndex idx = new CanIndex(objectIndex, RampBufferBaseRegisterIndex.SubIndex, true, RampBufferBaseRegisterIndex.DisplayName);
            this.SetDeviceDictionaryValue(idx, buf);

            this.rampValidState[checked(rampIndex - 1)] = true;
        }

        /// <summary>
        /// Gets the Vsync frequency from the device.
        /// </summary>
        /// <returns>The Vsync frequency.</returns>
        [CLSCompliant(false)]
        public float GetVsyncFrequency()
        {
            return Convert.ToSingle((1000000.0 / this.GetDeviceDictionaryUInt32(VsyncPeriodRegisterIndex)));
        }

        /// <summary>
        /// Retrieves the trigger frame size from the device.
        /// </summary>
        /// <returns>The trigger frame in microseconds.</returns>
        [CLSCompliant(false)]
        public uint GetTriggerFrame()
        {
            return this.GetDeviceDictionaryByte(TriggerFrameRegisterIndex);
        }

        /// <summary>
        /// Enables or disables the trigger out on the bridge. This is only valid for
        /// bridges that have a CPLD version number greater than or equal to 2.0.
        /// </summary>
        /// <param name="state">True to enable the trigger output or false to disable the trigger output.</param>
        public void SetTriggerEnableState(bool state)
        {
            BridgeConfiguration config = this.GetBridgeConfigurationFromDevice();
            config = config.SetTriggerEnabled(state);
            this.SetBridgeConfiguration(config.ConfigurationRegister);
        }

        /// <summary>
        /// Gets the POWFOC initial position from the device.
        /// </summary>
        /// <returns>The current initial position.</returns>
        [CLSCompliant(false)]
        public uint GetPowfocStartPosition()
        {
            return GetDeviceDictionaryUInt16(PowfocStartPositionRegisterIndex);
        }

        /// <summary>
        /// Sets the POWFOC initial position on the device.
        /// </summary>
        /// <param name="position">The initial position value to sent to device.</param>
        [CLSCompliant(false)]
        public void SetPowfocStartPosition(uint position)
        {
            SetDeviceDictionaryValue(PowfocStartPositionRegisterIndex, (UInt16)position);
        }

        /// <summary>
        /// Gets the POWFOC maximum velocity from the device.
        /// </summary>
        /// <returns>The current maximum velocity.</returns>
        [CLSCompliant(false)]
        public uint GetPowfocMaxVelocity()
        {
            return GetDeviceDictionaryUInt16(PowfocMaxVelocityRegisterIndex);
        }

        /// <summary>
        /// Sets the POWFOC maximum velocity on the device.
        /// </summary>
        /// <param name="velocity">The maximum velocity value to sent to device.</param>
        [CLSCompliant(false)]
        public void SetPowfocMaxVelocity(uint velocity)
        {
            SetDeviceDictionaryValue(PowfocMaxVelocityRegisterIndex, (UInt16)velocity);
        }

        /// <summary>
        /// Gets the POWFOC maximum travel from the device.
        /// </summary>
        /// <returns>The current maximum travel.</returns>
        [CLSCompliant(false)]
        public uint GetPowfocMaxTravel()
        {
            return GetDeviceDictionaryUInt16(PowfocMaxTravelRegisterIndex);
        }

        /// <summary>
        /// Sets the POWFOC maximum travel on the device.
        /// </summary>
        /// <param name="travel">The maximum travel value to sent to device.</param>
        [CLSCompliant(false)]
        public void SetPowfocMaxTravel(uint travel)
        {
            SetDeviceDictionaryValue(PowfocMaxTravelRegisterIndex, (UInt16)travel);
        }

        #endregion
        #region Bridge Functions
        /// <summary>
        /// Asks the device for the bridge's state register contents.
        /// </summary>
        /// <returns>The device status.</returns>
        public byte GetBridgeStatusRegister()
        {
            return this.GetDeviceDictionaryByte(BridgeStatusRegisterIndex);
        }

        /// <summary>
        /// Gets the bridge version from the device.
        /// </summary>
        /// <returns>The bridge version.</returns>
        uint GetBridgeVersionFromDevice()
        {
            return this.GetDeviceDictionaryByte(BridgeVersionRegisterIndex);
        }

        /// <summary>
        /// Gets the bridge revision from the device.
        /// </summary>
        /// <returns>The bridge revision.</returns>
        uint GetBridgeRevisionFromDevice()
        {
            return this.GetDeviceDictionaryByte(BridgeRevisionRegisterIndex);
        }

        /// <summary>
        /// Instructs the device to shut off power to its external CAN bus and re-enable
        /// the power supply after a brief reset period.
        /// </summary>
        public void ResetExternalCanBusPower()
        {
            SetBridgeConfiguration(this.GetBridgeConfigurationFromDevice().ConfigurationRegister | 0x01);
        }

        /// <summary>
        /// Gets the current sync generator frequency on the device.
        /// </summary>
        /// <returns>The requested sync generator frequency.</returns>
        public float GetSyncGeneratorFrequency()
        {
            return this.GetDeviceDictionarySingle(SyncGeneratorRegisterIndex);
        }
        /// <summary>
        /// Sets the sync generator frequency within the device such that it is
        /// immediately running at this frequency.
        /// </summary>
        /// <param name="frequency">The desired sync generator frequency.</param>
        public void SetSyncGeneratorFrequency(float frequency)
        {
            this.SetDeviceDictionaryValue(SyncGeneratorRegisterIndex, frequency);
        }

        /// <summary>
        /// Gets the bridge configuration from the associated device.
        /// </summary>
        /// <returns>The bridge configuration at the device.</returns>
        public BridgeConfiguration GetBridgeConfigurationFromDevice()
        {
            BridgeConfiguration retConfig;
            if (IsBridgeConfigurationUInt16)
            {
                retConfig = new BridgeConfiguration(this.GetDeviceDictionaryUInt16(BridgeConfigurationRegisterIndex));
            }
            else
            {
                retConfig = new BridgeConfiguration(this.GetDeviceDictionaryByte(BridgeConfigurationRegisterIndex));
            }

            return retConfig;
        }

        /// <summary>
        /// Sets the bridge configuration such that the device runs in the manner
        /// indicated by the configuration parameter.
        /// </summary>
        /// <param name="configuration">The new configuration for the bridge.</param>
        public void SetBridgeConfiguration(int configuration)
        {
            if (IsBridgeConfigurationUInt16)
            {
                UInt16 newConfig = (UInt16)configuration;
                SetDeviceDictionaryValue(BridgeConfigurationRegisterIndex, newConfig);
            }
            else
            {
                byte newConfig = (byte)configuration;
                SetDeviceDictionaryValue(BridgeConfigurationRegisterIndex, newConfig);
            }
        }

        /// <summary>
        /// Indicates if the bridge configuration is a UInt8 or UInt16.  UInt16 is
        /// only supported on bridges with firmware >= 1.11.
        /// </summary>
        private bool IsBridgeConfigurationUInt16
        {
            get
            {
                return ((DS301Device.CommunicationProfile.Identity.MajorRevisionNumber > BridgeConfigUInt16MajorNumber)
                    || (DS301Device.CommunicationProfile.Identity.MajorRevisionNumber == BridgeConfigUInt16MajorNumber
                    && DS301Device.CommunicationProfile.Identity.MinorRevisionNumber >= BridgeConfigUInt16MinorNumber));
            }
        }
        #endregion
        #region DIO Functions

        /// <summary>
        /// Gets the DI inputs for the device if any are present. No exceptions are thrown when the
        /// any requested DI index is not present on the device, the values returned will be zero.
        /// </summary>
        /// <returns>The value of the requested input(s) DI pins.</returns>
        public byte DigitalInputRead8()
        {
            return this.GetDeviceDictionaryByte(DigitalInput8BaseIndex.Index, (byte)(DigitalInput8BaseIndex.SubIndex + 1));
        }

        /// <summary>
        /// Gets the DO outputs state for the device if any are present. No exceptions are thrown when the
        /// any requested DO index is not present on the device, the values returned will be zero.
        /// </summary>
        /// <returns>The value of the requested DO pins.</returns>
        public byte DigitalOutputRead8()
        {
            return this.GetDeviceDictionaryByte(DigitalOutput8BaseIndex.Index, (byte)(DigitalOutput8BaseIndex.SubIndex + 1));
        }

        /// <summary>
        /// Sets the DO outputs for the device if any are present. No exceptions are thrown when the
        /// any requested DO index is not present on the device.
        /// </summary>
        /// <param name="value">The value to set on the DO pins.</param>
        [CLSCompliant(false)]
        public void DigitalOutputWrite8(byte value)
        {
            byte subIndex = (byte)(DigitalOutput8BaseIndex.SubIndex + 1);
            CanIndex idx = new CanIndex(DigitalOutput8BaseIndex.Index, subIndex, true, DigitalOutput8BaseIndex.DisplayName);
            this.SetDeviceDictionaryValue(idx, value);
        }

        /// <summary>
        /// Gets the AI voltage of the specified pin index from the device if any are present. No exceptions
        /// are thrown when the requested AI index is not present on the device, the values returned will be zero.
        /// </summary>
        /// <param name="channel">The index of the AI  to read.</param>
        /// <returns>The value of the requested AI channel.</returns>
        [CLSCompliant(false)]
        public UInt16 AnalogInputRead16(UInt16 channel)
        {
            return this.GetDeviceDictionaryUInt16(AnalogInput16BaseIndex.Index, (byte)(AnalogInput16BaseIndex.SubIndex + channel));
        }

        #endregion
        #endregion
        #region Properties
        /// <summary>
        /// Gets a value indicating the current ramp state.
        /// </summary>
        public RampState RampState
        {
            get
            {
                return rampState;
            }
        }

        /// <summary>
        /// Gets the number of ramp slots.
        /// </summary>
        public int NumberOfRampSlots
        {
            get
            {
                return this.numberRampSlots;
            }
        }

        /// <summary>
        /// Gets a value indicating the current bridge state.
        /// </summary>
        public BridgeStates BridgeState
        {
            get
            {
                return bridgeState;
            }
        }

        /// <summary>
        /// Gets the bridge version number.
        /// </summary>
        public int BridgeVersion
        {
            get
            {
                return this.bridgeVersion;
            }
        }

        /// <summary>
        /// Gets the bridge revision number.
        /// </summary>
        public int BridgeRevision
        {
            get
            {
                return this.bridgeRevision;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Occurs when the current ramp state changes.
        /// </summary>
        public event EventHandler<Device.RampStateChangedEventArgs> RampStateChanged;

        /// <summary>
        /// Occurs when the current bridge state changes.
        /// </summary>
        public event EventHandler<BridgeStateChangedEventArgs> BridgeStateChanged;
        #endregion
    }
}
