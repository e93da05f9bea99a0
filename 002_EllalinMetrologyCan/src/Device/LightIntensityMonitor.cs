/*
 * Drives a CAN light intensity monitor through named object-dictionary parameters: gain, offset,
 * reading count, a start flag, a result table and an I/O port. Gain, offset and reading count are
 * cached in fields so they can be set before initialization. MakeDeviceStateCurrent, called from
 * InitializeImplementation, then writes each non-zero cached value to the device, or loads the
 * device's value into the field when it is zero. After initialization the getters re-read the
 * device and the setters write through. Enabled transmit PDOs are registered with the
 * data-processor framework, and initialization waits for their replies.
 */
namespace Ellalin.Metrology.Can.Device
{
    using System;
    using System.Diagnostics;

    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Can.DS301;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Instrument.Interfaces;
    using Ellalin.Metrology.Instrument.Interfaces.Component;
    
    /// <summary>
    /// Summary description for LightIntensityMonitor.
    /// </summary>
    [ActivationFactory("LightIntensityMonitor")]
    public class LightIntensityMonitor : CanNode
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LightIntensityMonitor));

        private const string limStartReadingParameterName = "Intensity Enable";
        private const string limGainParameterName = "Gain";
        private const string limOffsetParameterName = "Offset";
        private const string limReadingCountParameterName = "Number Of Vsync Entries";
        private const string limReadingValuesParameterName = "Vsync Table";
        private const string limConfigIOParameterName = "Config IO port";
        private const string limIOPortParameterName = "RW IO Port";

        /// <summary>
        /// Zero doubles as "not set". A value of 0 set before initialization is therefore replaced
        /// by the device's value rather than written.
        /// </summary>
        private byte gain;
        private byte offset;
        private byte readingCount;

        [CLSCompliant(false)]
        public LightIntensityMonitor(IDS301Device dev) : base(dev)
        {
        }

        /// <summary>
        /// Base initialization runs first and the cached values are synchronized next. The device
        /// is marked operational only if that synchronization does not throw.
        /// </summary>
        override protected void InitializeImplementation()
        {
            base.InitializeImplementation();

            // The state of the device must be updated to reflect the current state 
            // of the hardware.
            this.MakeDeviceStateCurrent();
            
            SetHardwareDeviceState(HardwareDeviceState.Operational);
       }

        /// <summary>
        /// After return from this function, the device reflects the current state of the hardware.
        /// </summary>
        override public void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            // Start, gain and offset properties set before init? Set default for others
            if (this.gain == 0)
            {
                // While the field is still 0, the device's current gain is adopted. If it is
                // non-zero, for example after SetGain(40) before initialization, the else branch
                // writes 40 to the device.
                this.gain = this.GetDeviceDictionaryByte(limGainParameterName);
            }
            else
            {
                this.SetDeviceDictionaryValue(limGainParameterName, this.gain);
            }

            if (this.offset == 0)
            {
                this.offset = this.GetDeviceDictionaryByte(limOffsetParameterName);
            }
            else
            {
                this.SetDeviceDictionaryValue(limOffsetParameterName, this.offset);
            }

            if (this.readingCount == 0)
            {
                this.readingCount = this.GetDeviceDictionaryByte(limReadingCountParameterName);
            }
            else
            {
                this.SetDeviceDictionaryValue(limReadingCountParameterName, this.readingCount);
            }

            // Make sure old/invalid pdos/events are not handled.
            this.ClearAllDataProcessorSignals();
            
            // Multiple replies to RTRs are possible.
            RequestAllTransmitPDOs();
        
            // Wait for a reply.
            bool success = WaitAllPdoDataProcessed(1000);
            // If the requested PDOs are not all processed within the wait of 1000, this throws
            // with the node id in hex, and InitializeImplementation never sets the operational
            // state.
            if (!success)
            {
                string msg = string.Format("Unable to update status of light intensity monitor({0}).", NodeId.ToString("X"));
                throw new ApplicationException(msg);
            }
        }

        /// <summary>
        /// Gain of sensor data; range from 0 to 255;
        /// </summary>
        /// <returns></returns>
        public byte GetGain()
        {
            // Before initialization the cached field is returned without a dictionary read.
            if (this.IsInitialized)
            {
                this.gain = this.GetDeviceDictionaryByte(limGainParameterName);
            }
            return this.gain;
        }

        /// <summary>
        /// More gain equal more light intensity; range from 0 to 255;
        /// </summary>
        /// <param name="newGain"></param>
        public void SetGain(byte newGain)
        {
            // The field is updated even before initialization, which is how a value reaches
            // MakeDeviceStateCurrent.
            this.gain = newGain;
            if (this.IsInitialized)
            {
                this.SetDeviceDictionaryValue(limGainParameterName, this.gain);
            }
        }

        /// <summary>
        /// Value between -128 and 127
        /// </summary>
        /// <returns></returns>
        public byte GetOffset()
        {
            if (this.IsInitialized)
            {
                this.offset = this.GetDeviceDictionaryByte(limOffsetParameterName);
            }
            return this.offset;
        }

        /// <summary>
        /// Value between -128 and 127
        /// </summary>
        /// <param name="newOffset"></param>
        public void SetOffset(byte newOffset)
        {
            this.offset = newOffset;
            if (this.IsInitialized)
            {
                this.SetDeviceDictionaryValue(limOffsetParameterName, this.offset);
            }
        }

        public byte GetReadingCount()
        {
            if (this.IsInitialized)
            {
                this.readingCount = this.GetDeviceDictionaryByte(limReadingCountParameterName);
            }
            return this.readingCount;
        }

        public void SetReadingCount(byte readings)
        {
            this.readingCount = readings;
            if (this.IsInitialized)
            {
                this.SetDeviceDictionaryValue(limReadingCountParameterName, readings);
            }
        }

        /// <summary>
        /// Start and stop write the flag without an IsInitialized check, unlike the cached setters.
        /// </summary>
        public void StartReading()
        {
            this.SetDeviceDictionaryValue(limStartReadingParameterName, (byte) 1);
        }

        public void StopReading()
        {
            this.SetDeviceDictionaryValue(limStartReadingParameterName, (byte) 0);
        }

        /// <returns>True if device is currently reading</returns>
        public bool IsActive()
        {
            // The && short-circuit means an uninitialized monitor reports false without reading
            // the dictionary.
            return this.IsInitialized && this.GetDeviceDictionaryByte(limStartReadingParameterName) != 0;
        }

        /// <summary>
        /// Reading values.
        /// </summary>
        /// <returns>Reading</returns>
        public byte[] GetResultTable()
        {
            // The result is sized from the cached readingCount at two bytes per reading, without a
            // fresh read. For example, readingCount 40 gives an 80-byte array whose first bytes,
            // up to 62, come from the device and the rest are 0. readingCount 10 gives 20 bytes
            // cut from the device data. When not initialized, the method returns null.
            if (this.IsInitialized)
            {
                // VarTable: lenght 64 byte, but the first two are defining the length of useful part (n).
                int length = 62; 
                byte[] aarr = GetDeviceDictionaryByteArray(limReadingValuesParameterName, length);

                byte[] rarr = new byte[readingCount * 2];

                int i = 0;
                for (; i < Math.Min(aarr.Length, rarr.Length); i++)
                {
                    rarr[i] = aarr[i];
                }

                // Rest of array is filled with 0.
                for (; i < rarr.Length; i++)
                {
                    rarr[i] = 0;
                }                
                
                return rarr;
            }
            return null;
        }

        /// <summary>
        /// Port configuration, writes and reads go straight to the device, with no caching and no
        /// initialization check.
        /// </summary>
        public void ConfigIOPort(byte portSettings)
        {
            this.SetDeviceDictionaryValue(limConfigIOParameterName, portSettings);
        }

        public void WriteIOPort(byte value)
        {
            this.SetDeviceDictionaryValue(limIOPortParameterName, value);
        }

        public byte ReadIOPort()
        {
            return this.GetDeviceDictionaryByte(limIOPortParameterName);
        }

        /// <summary>
        /// Every parameter name this class reads or writes is passed to
        /// VerifyCommunicationVarObject.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            this.VerifyCommunicationVarObject(limStartReadingParameterName);
            this.VerifyCommunicationVarObject(limGainParameterName);
            this.VerifyCommunicationVarObject(limOffsetParameterName);
            this.VerifyCommunicationVarObject(limReadingCountParameterName);
            this.VerifyCommunicationVarObject(limReadingValuesParameterName);
            this.VerifyCommunicationVarObject(limConfigIOParameterName);
            this.VerifyCommunicationVarObject(limIOPortParameterName);
        }

        protected override void RegisterPdoEvents()
        {
            // RegisterReceivePdos() not needed
            RegisterTrasmitPdos();
        }

        protected override void RegisterCanEmcyEvents()
        {
            // No emergency Events to register.
        }

        private void RegisterTrasmitPdos()
        {
            // Disabled maps are skipped. Enabled maps are registered by their CobId property,
            // which is the raw sub-entry value including its upper flag bits.
            foreach (PdoMap map in Dictionary.TransmitPdoMaps)
            {
                if (!map.IsEnabled)
                {
                    continue;
                }

                RegisterPdoWithDataProcessorFramework(new Pdo(map.CobId, 0x0));
            }
        }
    }
}
