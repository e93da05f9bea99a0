using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.ValuedDictionary;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    /// <summary>
    /// Represents a node in a CAN network which can control the ramps in a Ellalin Bridge device.
    ///  
    /// Example section for the node, within the CAN network section.
    ///
    /// <!-- Node for a Bridge device -->
    /// <node name="z1" enable="true">
    ///     <id>11</id>
    ///     <type>EllalinBridgeRampNode</type>
    ///     <dcf>z1.dcf</dcf>
    ///     <configureOnInitialize>true</configureOnInitialize>
    /// </node>
    /// 
    /// </summary>
    /// 
    [ActivationFactoryAttribute("EllalinBridgeRampNode", false)]
    public class EllalinBridgeRampNode : CanNode
    {
        #region Constructors

        /// <summary>
        /// Constructs a a EllalinBridgeRampNode with the specified DS301Device
        /// </summary>
        /// <param name="dev">The DS301Device instance to implement CanNode on.</param>
        /// <exception cref="ArgumentNullException">device is null</exception>
        /// <exception cref="ArgumentException">device is not a valid 'EllalinBridge device'</exception>
        /// 
        [CLSCompliant(false)]
        public EllalinBridgeRampNode (IDS301Device dev)
            : base(dev)
        {
            rampState = RampState.Unknown;
            rampValidState = new bool[MaxRampSlots];
        }

        #endregion

        /// <summary>
        /// Initialize the object.  This does the essential work of coming up from a DCF obect
        /// and getting to the same state that the actual node is in.
        /// 
        /// At this point, the DCF has been loaded, but the base dictionary (which reads the
        /// current state of the node from the node dictionary) hasn't been initialized.
        /// </summary>
        protected override void InitializeImplementation()
        {
            //
            // Fill in the implementation of the base class.  This calls virtual methods.
            //
            base.InitializeImplementation();

            //
            // Initialize the transmit PDO processing. This can't be done properly until the base class has setup the
            // transmit server since on PDO mapping can result in a remote server access in some cases.
            //
            InitializeTransmitPdoProcessing();

            //
            // Read the device state
            //
            MakeDeviceStateCurrent();

            //
            // The device is initialized.
            //
            SetHardwareDeviceState(HardwareDeviceState.On);
        }

        /// <summary>
        /// This method is called to initialize the transmit PDO processing. The data processors that are created
        /// from the transmit PDOs are added to the base class collection which will bind them to incoming Transmit PDO
        /// messages
        /// </summary>
        private void InitializeTransmitPdoProcessing()
        {
            // Clear the transmit PDO collection for reinitialization.
            InnerTransmitPdoDataProcessors.Clear();

            //
            // Process the transmit PDO maps:  Base class code.
            //
            PdoDataProcessor newPdo;
            foreach (PdoMap pdos in Dictionary.TransmitPdoMaps)
            {
                newPdo = null;
                if (pdos.IsEnabled == true)
                {
                    PdoVarObjectCollection varCollection = pdos.PdoVarObjects;
                    foreach (PdoVarObject varObject in varCollection)
                    {
                        if (ControlModeRegisterIndex.Index == varObject.MappedObject.Index
                            && ControlModeRegisterIndex.SubIndex == varObject.MappedObject.SubIndex)
                        {
                            newPdo = new PdoDataProcessor(varObject, OnReceiveRampState);
                        }

                        if (newPdo != null && !InnerTransmitPdoDataProcessors.Contains(newPdo))
                        {
                            InnerTransmitPdoDataProcessors.Add(newPdo);
                        }
                        newPdo = null;
                    }
                }
            }
        }
        /// <summary>
        /// Verify the device configuration by checking the dictionary for node specific entries that are not in the
        /// normal bootup process.
        /// 
        /// Assumption:  Dependent on the base class's Dictionary object for configuration information
        /// </summary>
        /// 
        protected override void VerifyDeviceConfiguration()
        {
            VerifyCommunicationVarObject(ControlModeRegisterIndex);
            VerifyCommunicationVarObject(RampSelectRegisterIndex);
            numberRampSlots = 0;
            for (int i = 0; i < MaxRampSlots; i++)
            {
                if (Dictionary.RecordObjects[RampStructureBaseRegisterIndex.Index + i] == null)
                {
                    break;
                }
                VerifyCommunicationVarObject(RampStatusBaseRegisterIndex.Index + i, RampStatusBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampTriggerBaseRegisterIndex.Index + i, RampTriggerBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampSizeBaseRegisterIndex.Index + i, RampSizeBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampRateBaseRegisterIndex.Index + i, RampRateBaseRegisterIndex.SubIndex);
                VerifyCommunicationVarObject(RampBufferBaseRegisterIndex.Index + i, RampBufferBaseRegisterIndex.SubIndex);
                numberRampSlots++;
            }
            VerifyCommunicationVarObject(VsyncPeriodRegisterIndex);
            VerifyCommunicationVarObject(PowfocStartPositionRegisterIndex);
            VerifyCommunicationVarObject(PowfocMaxVelocityRegisterIndex);
            VerifyCommunicationVarObject(PowfocMaxTravelRegisterIndex);
            VerifyCommunicationVarObject(TriggerFrameRegisterIndex);
        }
        /// <summary>
        /// Reads the ramp state, the selected ramp and the ramp valid flags from the device.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID: {0} MakeDeviceStateCurrent",
                    NodeId.ToString("X"));
                log.Debug(message);
            }

            RampState state = (RampState)GetRampStatusRegister();
            OnRampStateChanged(new RampStateChangedEventArgs(state));

            selectedRamp = (int)GetSelectedRamp();

            UpdateRampValidStatus();
        }

        private void UpdateRampValidStatus()
        {
            for (uint i = 0; i < numberRampSlots; i++)
            {
                rampValidState[i] = GetRampValidStatus(i + 1);
            }
        } // UpdateRampValidState

        /// <summary>
        /// Tie events to the PDO monitoring mechanisms that are specific to this device.
        /// </summary>
        /// <remarks>
        /// This method is called from the PerformInitializationProtocol(), but before the
        /// Start() method is called on the NmtClient.  This ensures that if we set one up
        /// the remote servers won't set the PDO from being Operational just after setting
        /// the EventTimer at the remote servers.
        /// </remarks>
        /// <exception cref="ArgumentNullException">If the PdoReceived Notification method for a PDO is null.</exception>
        protected override void RegisterPdoEvents()
        {
            // The transmit objects are mapped by default.
            RegisterTrasmitPdos();
        }

        /// <summary>
        /// Register the transmit PDOs with the PDO monitoring system.
        /// </summary>
        private void RegisterTrasmitPdos()
        {
            // Don't register pdo's that are not mapped.
            foreach (PdoMap pdos in Dictionary.TransmitPdoMaps)
            {
                if (pdos.IsEnabled)
                {
                    RegisterPdoWithDataProcessorFramework(new Pdo(pdos.CobId, 0));
                }
            }
        }
        #region event handlers
        /// <summary>
        /// This method is called to handle the notification of a ramp node state. 
        /// 
        /// The node is designated by the 'NodeId' supplied
        /// </summary>
        /// <param name = "sender">The object that generated the notification.</param>
        /// <param name="e">The event data from the <c>DataProcessor</c> object.</param>
        private void OnReceiveRampState(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnReceiveRampState",
                    NodeId.ToString("X"));
                log.Debug(message);
            }

            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnRampStateChanged(new RampStateChangedEventArgs((RampState)(data[0])));
            }
        }

        /// <summary>
        /// Handle the ramp state change if the event has occured.
        /// </summary>
        /// <param name="e"></param>
        protected void OnRampStateChanged(RampStateChangedEventArgs e)
        {
            //
            // Filter the events for change only.
            //
            if (rampState != e.State)
            {
                if (log.IsDebugEnabled)
                {
                    string message = string.Format("ID:{0} OnRampStateChanged - current: {1}, new: {2}",
                        NodeId.ToString("X"), rampState, e.State);
                    log.Debug(message);
                }
                rampState = e.State;

                //
                // Deliver the event.
                //
                if (RampStateChanged != null)
                {
                    RampStateChanged(this, e);
                }
            }
        }

        /// <summary>
        /// Tie events specific to Can EMCY that are specific to this device.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
            canEmcyEvent = OnRecvCanEmergency;
            DS301Device.RegisterCanEmcyEvent(NodeId, canEmcyEvent);
        }

        private static void OnRecvCanEmergency(Object sender, CanEmcyReceivedEventArgs e)
        {
        }
        #endregion event handlers

        #region Public EllalinBridgeRampNode Data processing
        /// <summary>
        /// This method is called to get the ramp status.
        /// </summary>
        /// <returns></returns>
        public byte GetRampStatusRegister()
        {
            return GetDeviceDictionaryByte(ControlModeRegisterIndex);
        }

        /// <summary>
        /// Get the selected ramp in the device. This values is 0 based and and this method returns a 1 based value
        /// to the calling system.
        /// </summary>
        [CLSCompliant(false)]
        public uint GetSelectedRamp()
        {
            byte selectedRamp = GetDeviceDictionaryByte(RampSelectRegisterIndex);
            return (uint)(selectedRamp + 1);
        }

        /// <summary>
        /// Set the selected ramp in the device.
        /// </summary>
        [CLSCompliant(false)]
        public void SetSelectedRamp(uint rampIndex)
        {
            if (rampIndex != selectedRamp)
            {
                SetSelectedRampRegister(rampIndex);
            }
        } // SetSelectedRamp

        /// <summary>
        /// Set the selected ramp in the device.
        /// </summary>
        [CLSCompliant(false)]
        public void SetSelectedRampRegister(uint rampIndex)
        {
            // The ramp index typically references with respect to 1.  Since we use an array to access in C# will reference 0..15.  Thus
            // we need to decrement by 1.
            byte byteRampIndex = checked((byte)(rampIndex - 1));

            SetDeviceDictionaryValue(RampSelectRegisterIndex, byteRampIndex);
            selectedRamp = Convert.ToInt32(rampIndex);
        } // SetSelectedRamp

        /// <summary>
        /// This method is called to start the selected ramp.
        /// </summary>
        public void StartRamp()
        {
            byte startValue = 0;
            SetDeviceDictionaryValue(ControlModeRegisterIndex, startValue);
        }

        /// <summary>
        /// This is method called to abort a ramp operation.
        /// </summary>
        public void AbortRamp()
        {
            byte abortValue = 0x80;
            SetDeviceDictionaryValue(ControlModeRegisterIndex, abortValue);
        }
        
        /// <summary>
        /// Query to see if a Ramp Index has been set with a ramp and is valid.  
        /// </summary>
        /// <param name="rampIndex">Index starting at 1 that references the desired ramp. </param>
        /// <returns>true indicates valid, false indicates not valid. </returns>
        [CLSCompliant(false)]
        public bool IsRampValid(uint rampIndex)
        {
            return rampValidState[rampIndex - 1];
        } // IsRampValid

        /// <summary>
        /// Defines a method to get the ramp valid status.
        /// </summary>
        /// <returns>true indicates valid, false indicates not valid. </returns>
        private bool GetRampValidStatus(uint rampIndex)
        {
            CanIndex status = new CanIndex(RampStatusBaseRegisterIndex);
            status.Index = checked((ushort)(status.Index + (ushort)(rampIndex - 1)));
            byte valid = GetDeviceDictionaryByte(status);
            if (1 == valid)
            {
                return true;
            }
            return false;
        } // GetRampValidStatus

        /// <summary>
        /// This method is called to get the trigger frame of the ramp.
        /// </summary>
        /// <param name="rampIndex">Index of the Ramp with trigger value to retrieve. </param>
        /// <returns>The device dictionary UInt16 value.</returns>
        [CLSCompliant(false)]
        public uint GetTriggerFrame(uint rampIndex)
        {
            CanIndex trigger = new CanIndex(RampTriggerBaseRegisterIndex);
            trigger.Index = checked((ushort)(trigger.Index + (ushort)(rampIndex - 1)));
            return GetDeviceDictionaryUInt16(trigger);
        }

        /// <summary>
        /// This method is called to set the trigger frame for the Ramp in this node.
        /// </summary>
        /// <param name="rampIndex">Index within the Ramps that has the trigger value to set. </param>
        /// <param name="triggerFrame">The frame of the bridge to apply the trigger on.</param>
        [CLSCompliant(false)]
        public void SetTriggerFrame(uint rampIndex, uint triggerFrame)
        {
            CanIndex trigger = new CanIndex(RampTriggerBaseRegisterIndex);
            trigger.Index = checked((ushort)(trigger.Index + (ushort)(rampIndex - 1)));
            ushort triggerUShort = (ushort)triggerFrame;
            SetDeviceDictionaryValue(trigger, triggerUShort);
        }

        /// <summary>
        /// This method is called to get the size of the Ramp.
        /// </summary>
        /// <param name="rampIndex">Index within the Ramps that has the ramp size. </param>
        /// <returns>The device dictionary UInt16 value.</returns>
        [CLSCompliant(false)]
        public uint GetRampSize(uint rampIndex)
        {
            CanIndex size = new CanIndex(RampSizeBaseRegisterIndex);
            size.Index = checked((ushort) (size.Index + (ushort)(rampIndex - 1)));
            return GetDeviceDictionaryUInt16(size);
        }
        
        /// <summary>
        /// This method is called to get the Ramp Rate.
        /// </summary>
        /// <param name="rampIndex">Index within the Ramps that has the ramp rate. </param>
        /// <returns>The device dictionary single value.</returns>
        [CLSCompliant(false)]
        public float GetRampRate(uint rampIndex)
        {
            CanIndex rate = new CanIndex(RampRateBaseRegisterIndex);
            rate.Index = checked((ushort)(rate.Index + (ushort)(rampIndex - 1)));
            return GetDeviceDictionarySingle(rate);
        }

        /// <summary>
        /// This method is called to set the ramp rate for the Ramp at the specified index. 
        /// </summary>
        /// <param name="rampIndex">Index within the Ramps that receives the ramp rate. </param>
        /// <param name="rampRate">Float indicating the value to write to the device.</param>
        [CLSCompliant(false)]
        public void SetRampRate(uint rampIndex, float rampRate)
        {
            CanIndex rate = new CanIndex(RampRateBaseRegisterIndex);
            rate.Index = checked((ushort)(rate.Index + (ushort)(rampIndex - 1)));
            SetDeviceDictionaryValue(rate, rampRate);
        }

        /// <summary>
        /// This method is called to get the Ramp Buffer.
        /// 
        /// Each Ramp entry is 32,768 bytes made up of  16,384 UInt16 values. 
        /// </summary>
        [CLSCompliant(false)]
        public ushort[] GetRampBuffer(uint rampIndex)
        {
            CanIndex buffer = new CanIndex(RampBufferBaseRegisterIndex);
            buffer.Index = checked((ushort)(buffer.Index + (ushort)(rampIndex - 1)));
            byte[] rawValues = GetDeviceDictionaryByteArray(buffer, 32768);
            ushort[] returnValues = new ushort[16384];
            for (int i = 0; i < 16384; i++)
            {
                returnValues[i] = BitConverter.ToUInt16(rawValues, (i * 2));
            }
            return returnValues;
        }

        /// <summary>
        /// This method is called to set the Ramp Buffer for the Ramp at the specified index. 
        /// </summary>
        /// <param name="rampIndex">Index within the Ramps that receives the ramp buffer. </param>
        /// <param name="buffer">The ramp data as UInt16 values. </param>
        [CLSCompliant(false)]
        public void SetRampBuffer(uint rampIndex, ushort[] buffer)
        {
            // Null buffer check.
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer", "BridgeVirtualNode.SetRampBuffer");
            }

            CanIndex vo = new CanIndex(RampBufferBaseRegisterIndex);
            vo.Index = checked((ushort)(vo.Index + (ushort)(rampIndex - 1)));
            byte[] bytes = new byte[buffer.Length * 2];
            Buffer.BlockCopy(buffer, 0, bytes, 0, buffer.Length * 2);

            SetDeviceDictionaryValue(vo, bytes);
            rampValidState[rampIndex - 1] = true; // Allows back to back SetRampBuffer
        }     

        /// <summary>
        /// This method is called to get the vsync frequency.
        /// </summary>
        /// <returns>The frequency</returns>
        [CLSCompliant(false)]
        public float GetVsyncFrequency()
        {
            double period = 1000000.0 / GetDeviceDictionaryUInt32(VsyncPeriodRegisterIndex);
            return Convert.ToSingle(period);
        }

        /// <summary>
        /// Method to get the current Trigger Frame for Moves.
        /// </summary>
        /// <returns>UInt32 Trigger Frame Register.</returns>
        /// 
        [CLSCompliant(false)]
        public uint GetTriggerFrame()
        {
            return GetDeviceDictionaryByte(TriggerFrameRegisterIndex);
        }

        /// <summary>
        /// Method to Disable any trigger frame so the move will occur as soon as possible.
        /// </summary>
        public void DisableFrameTriggering()
        {
            this.SetTriggerFrame(0);
        }

        /// <summary>
        /// Method to set the Trigger Frame for Moves.
        /// </summary>
        /// <param name="frame">Device properly sizes frame</param>
        /// 
        [CLSCompliant(false)]
        public void SetTriggerFrame(uint frame)
        {
            SetDeviceDictionaryValue(TriggerFrameRegisterIndex, (byte)frame);
        }

        /// <summary>
        /// This method is called to get the POWFOC Starting Position.
        /// </summary>
        /// <returns>The device dictionary UInt16 value.</returns>
        [CLSCompliant(false)]
        public uint GetPowfocStartPosition()
        {
            return GetDeviceDictionaryUInt16(PowfocStartPositionRegisterIndex);
        }

        /// <summary>
        /// This method is called to set the POWFOC Starting Position.
        /// </summary>
        /// <param name="position">UInt16 for Bridge plus the encoder breakout moves.</param>
        [CLSCompliant(false)]
        public void SetPowfocStartPosition(uint position)
        {
            SetDeviceDictionaryValue(PowfocStartPositionRegisterIndex, (UInt16)position);
        }

        /// <summary>
        /// This method is called to get the POWFOC Max Velocity.
        /// </summary>
        /// <returns>The device dictionary UInt16 value.</returns>
        [CLSCompliant(false)]
        public uint GetPowfocMaxVelocity()
        {
            return GetDeviceDictionaryUInt16(PowfocMaxVelocityRegisterIndex);
        }

        /// <summary>
        /// This method is called to set the POWFOC Max Velocity.
        /// </summary>
        /// <param name="velocity">UInt16 for Bridge or the encoder breakout.</param>
        [CLSCompliant(false)]
        public void SetPowfocMaxVelocity(uint velocity)
        {
            SetDeviceDictionaryValue(PowfocMaxVelocityRegisterIndex, (UInt16)velocity);
        }

        /// <summary>
        /// This method is called to get the POWFOC Max Travel.
        /// </summary>
        /// <returns>The device dictionary UInt16 value.</returns>
        [CLSCompliant(false)]
        public uint GetPowfocMaxTravel()
        {
            return GetDeviceDictionaryUInt16(PowfocMaxTravelRegisterIndex);
        }

        /// <summary>
        /// This method is called to set the POWFOC Max Travel.
        /// </summary>
        /// <param name="travel">Value of the travel used for the device move or the encoder breakout device.</param>
        [CLSCompliant(false)]
        public void SetPowfocMaxTravel(uint travel)
        {
            SetDeviceDictionaryValue(PowfocMaxTravelRegisterIndex, (UInt16)travel);
        }
        #endregion Public EllalinBridgeRampNode Data processing

        #region Public Properties
        /// <summary>
        /// Accessor to the ramp state for the device that is stored in the instance of this class.
        /// </summary>
        public RampState RampState
        {
            get
            {
                return rampState;
            }
        }

        /// <summary>
        /// Gets the number of Ramp Slots that are available on the node.
        /// </summary>
        public int NumberOfRampSlots
        {
            get
            {
                return numberRampSlots;
            }
        }

        /// <summary>
        /// Gets the default POWFOC starting position.
        /// </summary>
        public int DefaultPowfocStartPosition
        {
            get
            {
                return 32767; 
            }
        }
        #endregion Public Properties

        #region Notification events.
        /// <summary>
        /// This event is called when the ramp state is changed.
        /// </summary>
        public event EventHandler<RampStateChangedEventArgs> RampStateChanged;
        #endregion Notification events.

        #region Private Members
        private const string vnControlModeToken = "Control Mode";
        private const string vnRampSelectToken = "Ramp Select";
        private const string vnRampStructureToken = "Ramp Structure ";
        private const string vnRampStatusToken = "RampStatus";
        private const string vnRampTriggerToken = "RampTrigger";
        private const string vnRampSizeToken = "RampSize";
        private const string vnRampRateToken = "RampRate";
        private const string vnRampBufferToken = "RampBuffer";

        private const string vnVsyncPeriodToken = "Vsync Period";

        private const string vnPowfocStartPosition = "POWFOC Starting Position";
        private const string vnPowfocMaxVelocity = "POWFOC Maximum Velocity";
        private const string vnPowfocMaxTravel = "POWFOC Maximum Travel";

        private const string vnBridgeTriggerFrame = "Trigger Frame";

        private const int RAMP_CTRL_REGISTER_ABORT_BIT = 7;
        private const int MaxRampSlots = 16;

        private static readonly CanIndex ControlModeRegisterIndex = new CanIndex(0x2000, 0, true, vnControlModeToken);
        private static readonly CanIndex RampSelectRegisterIndex = new CanIndex(0x2001, 0, true, vnRampSelectToken);
        private static readonly CanIndex RampStructureBaseRegisterIndex = new CanIndex(0x2003, 0x00, true, vnRampStructureToken);
        private static readonly CanIndex RampStatusBaseRegisterIndex = new CanIndex(0x2003, 0x01, true, vnRampStatusToken);
        private static readonly CanIndex RampTriggerBaseRegisterIndex = new CanIndex(0x2003, 0x02, true, vnRampTriggerToken);
        private static readonly CanIndex RampSizeBaseRegisterIndex = new CanIndex(0x2003, 0x03, true, vnRampSizeToken);
        private static readonly CanIndex RampRateBaseRegisterIndex = new CanIndex(0x2003, 0x04, true, vnRampRateToken);
        private static readonly CanIndex RampBufferBaseRegisterIndex = new CanIndex(0x2003, 0x05, true, vnRampBufferToken);
        private static readonly CanIndex VsyncPeriodRegisterIndex = new CanIndex(0x2007, 0x00, true, vnVsyncPeriodToken);

        private static readonly CanIndex PowfocStartPositionRegisterIndex = new CanIndex(0x2009, 0x01, true, vnPowfocStartPosition);
        private static readonly CanIndex PowfocMaxVelocityRegisterIndex = new CanIndex(0x2009, 0x02, true, vnPowfocMaxVelocity);
        private static readonly CanIndex PowfocMaxTravelRegisterIndex = new CanIndex(0x2009, 0x03, true, vnPowfocMaxTravel);

        // Trigger Frame Register for PowFoc Moves
        private static readonly CanIndex TriggerFrameRegisterIndex = new CanIndex(0x2010, 0x05, true, vnBridgeTriggerFrame);

	    private RampState rampState;

        // local EventHandler instances to be registered for events
	    private EventHandler<CanEmcyReceivedEventArgs> canEmcyEvent;

        // Flag indicating if a new Ramp buffer has been set, starts out as false to indicate
        // an buffers may have been set from before and so we will need to retrieve to check that.
        private bool[] rampValidState;

        // The currently selected ramp, 1 based.
        private int selectedRamp;

        // Number of Ramp Slots that are new onto the bridge node.  
        private int numberRampSlots;

        // Logger
        private static readonly ILog log = LogManager.GetLogger(typeof(EllalinBridgeRampNode));
        #endregion Private Members
    }
}
