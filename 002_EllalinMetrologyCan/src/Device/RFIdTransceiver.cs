namespace Ellalin.Metrology.Can.Device
{
    using System;
    using System.Collections.Generic;

    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Instrument.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    using Ellalin.Metrology.Common;
    using Ellalin.Metrology.Common.Logging;

    /// <summary>
    /// Device class for communicating with an RFID tag transceiver.
    /// </summary>
    public class RFIdTransceiver : CanNode
    {
        // Logger
        private static readonly ILog log = LogManager.GetLogger(typeof(RFIdTransceiver));

        #region Fields

        private const String RFIDStatusRegisterDisplayName = "Status Register";

        private const String RFIDReadRegisterDisplayName = "Read Register";

        private const String RFIDWriteRegisterDisplayName = "Write Register";

        private const String RFIDLabelDataBufferDisplayName = "Label Data Buffer";

        private const String RFIDSerialNumberDisplayName = "Serial Number";

        private const String RFIDMemorySizeDisplayName = "Memory Size";

        private static CanIndex RFIDStatusRegisterIndex = new CanIndex(0x2000, 0, true, RFIDStatusRegisterDisplayName);

        private static CanIndex RFIDReadRegisterIndex = new CanIndex(0x2001, 0, true, RFIDReadRegisterDisplayName);

        private static CanIndex RFIDWriteRegisterIndex = new CanIndex(0x2002, 0, false, RFIDWriteRegisterDisplayName);

        private static CanIndex RFIDLabelDataBufferRegisterIndex = new CanIndex(0x2003, 0, false, RFIDLabelDataBufferDisplayName);

        private static CanIndex RFIDSerialNumberRegisterIndex = new CanIndex(0x2004, 0, false, RFIDSerialNumberDisplayName);

        private static CanIndex RFIDMemorySizeRegisterIndex = new CanIndex(0x2005, 0, true, RFIDMemorySizeDisplayName);

        // True if a label is present.
        private bool hasLabel;

        // Serial number of tag reader.
        private uint serialNumber;

        // Array that stores bytes read from tag's buffer.
        private byte[] labelDataBuffer;

        // Physical size of buffer memory.
        private UInt16 memSize;


        /// <summary>
        /// The RFID state changed event.
        /// </summary>
        public EventHandler<RFIdTransceiverChangedEventArgs> RFIdTransceiverStateChanged;
        #endregion

        #region Constructors
        [CLSCompliant(false)]
        public RFIdTransceiver(IDS301Device comDev)
            : base(comDev)
        {
            if (comDev == null)
            {
                throw new ArgumentNullException("comDev", "DS301Device is a null referece.");
            }
        }
        #endregion

        #region Methods

        #region Protected methods
        /// <summary>
        /// Initialization functionality needed for the device.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();

            this.InitializeTransmitPdoProcessing();

            // Set the state to current for all of the device's data
            this.MakeDeviceStateCurrent();

            // Set the device to on
            base.SetHardwareDeviceState(HardwareDeviceState.On);
        }

        /// <summary>
        /// Bring all of the device's CAN memory up to date.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            // update the device state
            this.UpdateRFIdStatus();
        }

        /// <summary>
        /// Verifies that the CAN variables are correct for working with the device.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            // Confirm that the expected variables are in the dictionary
            this.VerifyCommunicationVarObject(RFIDStatusRegisterIndex);
            this.VerifyCommunicationVarObject(RFIDReadRegisterIndex);
            this.VerifyCommunicationVarObject(RFIDWriteRegisterIndex);
            this.VerifyCommunicationVarObject(RFIDLabelDataBufferRegisterIndex);
            this.VerifyCommunicationVarObject(RFIDSerialNumberRegisterIndex);
            this.VerifyCommunicationVarObject(RFIDMemorySizeRegisterIndex);
        }

        protected override void RegisterPdoEvents()
        {
            // Do nothing

        }

        protected override void RegisterCanEmcyEvents()
        {
            // Iterate through transmit pdos
            foreach (PdoMap map in this.Dictionary.TransmitPdoMaps)
            {
                if (map.IsEnabled == true)
                {
                    this.RegisterPdoWithDataProcessorFramework(new Pdo(map.BaseCobId));
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a value indicating whether this instance has label.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has label; otherwise, <c>false</c>.
        /// </value>
        public bool HasLabel
        {
            get
            {
                return hasLabel;
            }
        }

        [CLSCompliant(false)]
        public uint SerialNumber
        {
            get
            {
                if (this.hasLabel)
                {
                    return this.serialNumber;
                }
                else
                {
                    return 0x00;
                }
            }
        }

        [CLSCompliant(false)]
        public ushort LabelDataBufferSize
        {
            get
            {
                if (this.hasLabel)
                {
                    return this.memSize;
                }
                else
                {
                    return 0x00;
                }
            }
        }

        public byte[] LabelData
        {
            get
            {
                if (this.hasLabel)
                {
                    return this.labelDataBuffer;
                }
                else
                {
                    return null;
                }
            }
        }

        public void WriteLabelDataBuffer(byte[] labelData)
        {
            string message;

            if (labelData.Length > this.memSize)
            {
                message = string.Format("Cannot write over {0} bytes to the label data buffer", this.memSize);
                throw new ArgumentException(message, "labelData");
            }

            //
            // Create a buffer that is the size of the label data buffer on the tag.
            // This way, the tag isn't left with remnants from the previous label data 
            // that is now outside the length of the new label data.
            //
            byte[] tagBuffer = new byte[this.memSize];

            // Load the tag buffer with the new data.
            for (int i = 0; i < labelData.Length; i++)
            {
                tagBuffer[i] = labelData[i];
            }

            // Reset the current value for label data.
            this.SetDeviceDictionaryValue(RFIDLabelDataBufferRegisterIndex, tagBuffer);

            // Trigger the write of the label data buffer to the tag.
            this.SetDeviceDictionaryValue(RFIDWriteRegisterIndex, Convert.ToByte(0x00));
        }

        public void ReadLabel()
        {
            // SDO write to read register
            this.SetDeviceDictionaryValue(RFIDReadRegisterIndex, Convert.ToByte(0x00));
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Get the status of the RFID reader.
        /// </summary>
        private void UpdateRFIdStatus()
        {
            byte StatusValue = this.GetDeviceDictionaryByte(RFIDStatusRegisterIndex);

            if (StatusValue == 0)
            {
                // No tag is present.
                this.hasLabel = false;
            }
            else
            {
                // Tag is present.
                this.hasLabel = true;

                // Update serial number register.
                this.serialNumber = this.GetDeviceDictionaryUInt32(RFIDSerialNumberRegisterIndex);

                // Update memory size register.
                this.memSize = this.GetDeviceDictionaryUInt16(RFIDMemorySizeRegisterIndex);

                // Update label data buffer registers.
                this.labelDataBuffer = this.GetDeviceDictionaryByteArray(RFIDLabelDataBufferRegisterIndex, this.memSize);
            }
        }

        /// <summary>
        /// Register a data processor for the status register in the transmit PDOs.
        /// </summary>
        private void InitializeTransmitPdoProcessing()
        {
            this.InnerTransmitPdoDataProcessors.Clear();
            PdoDataProcessor processor;

            foreach (PdoMap map in this.Dictionary.TransmitPdoMaps)
            {
                processor = null;

                if (map.IsEnabled == true)
                {
                    PdoVarObjectCollection vars = map.PdoVarObjects;

                    foreach (PdoVarObject pdoVar in vars)
                    {
                        // Hookup a single data processor for all transmit data that is mapped in the
                        // PDO to the variableData of the DeviceCommunicationAdapter object.
                        if (RFIDStatusRegisterIndex.Index == pdoVar.MappedObject.Index &&
                            RFIDStatusRegisterIndex.SubIndex == pdoVar.MappedObject.SubIndex)
                        {
                            processor = new PdoDataProcessor(pdoVar, new EventHandler<DataProcessorEventArgs>(this.OnReceiveStatusRegister));
                        }

                        if (processor != null && this.InnerTransmitPdoDataProcessors.Contains(processor) == false)
                        {
                            // Hook up the data processor for the transmit data in the PDO.
                            this.InnerTransmitPdoDataProcessors.Add(processor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when a new status register has been received
        /// </summary>
        private void OnReceiveStatusRegister(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = String.Format("ID:{0} OnReceiveStatusRegister", this.NodeId.ToString("X"));
                log.Debug(message);
            }

            byte[] index2000h = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (index2000h != null)
            {
                byte statusVal = index2000h[0];

                //
                // Parse RFID status register bits.
                //

                // Bit 3 x1xx - Result of Label Presence Detection
                bool PresenceDetectionStatusBit = ((statusVal & 0x08) == 0x08);

                // Bit 2 xx1x - Read Operation Flag
                bool ReadOperationStatusBit = ((statusVal & 0x04) == 0x04);

                // Bit 1 xxx1 - Write Operation Flag
                bool WriteOperationStatusBit = ((statusVal & 0x02) == 0x02);

                // Bit 0 xxxx - Result of Read/Write Operation
                bool ReadWriteOperationStatusBit = ((statusVal & 0x01) == 0x01);

                //
                // Update the tag's memory with current status.
                //
                this.UpdateRFIdStatus();

                //
                // Now let up-stream code know about the current state of the device.
                //
                this.OnRFIdTransceiverStateChange(new RFIdTransceiverChangedEventArgs(
                    this.hasLabel,
                    PresenceDetectionStatusBit,
                    ReadOperationStatusBit,
                    WriteOperationStatusBit,
                    ReadWriteOperationStatusBit
                    ));
            }
        }

        /// <summary>
        /// Do actions necessary when the RFID transceiver state has changed.
        /// </summary>
        /// <param name="e">The state change data.</param>
        private void OnRFIdTransceiverStateChange(RFIdTransceiverChangedEventArgs e)
        {
            // Call any handlers specified.
            if (this.RFIdTransceiverStateChanged != null)
            {
                this.RFIdTransceiverStateChanged(this, e);
            }
        }
        #endregion

        #endregion
    }
}
