/*
 * Drives a scanner ramp controller behind a CAN node by reading and writing manufacturer-specific
 * object-dictionary entries, each addressed by a static CanIndex built once in the static
 * constructor. Most public methods are thin wrappers: setters range-check and then write one
 * entry, and getters read one entry at the width that entry uses. A few operations write a request
 * entry and then read a result entry. The selected ramp slot is cached per instance so that
 * selecting the same slot again skips the bus write, and MakeDeviceStateCurrent reloads that cache
 * from the device.
 */
using System;
using System.Linq;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;


namespace Ellalin.Metrology.Can.EllalinCan.Bridge
{
    [ActivationFactory("EllalinBridgeDigitalRampNode", false)]
    public class EllalinBridgeDigitalRampNode : CanNode
    {
        #region tokens
        /// <summary>
        /// Descriptive names handed to each CanIndex in the static constructor, where each is
        /// paired with an index and subindex.
        /// </summary>
        const string TokenSelect                        = "PI Scanner Ramp Select";
        const string TokenAmplitude                     = "PI Scanner Set Ramp Amplitude";
        const string TokenVelocity                      = "PI Scanner Set Ramp Velocity";
        const string TokenTableRate                     = "PI Scanner Set Table Rate";
        const string TokenGenerateRamp                  = "PI Scanner Generate Ramp";
        const string TokenStart                         = "PI Scanner Set Single Cycle Output";
        const string TokenBaudRate                      = "PI Scanner Set Baud Rate to 115200";
        const string TokenCalibrateZeroPoint            = "PI Scanner Calibrate Zero Point";
        const string TokenCycleNumOfRampTriggerPoint    = "PI Scanner Read Cycle Number of Ramp Trigger Point";
        const string TokenRampStatus                    = "Digital Scanner State Register";
        const string TokenDdlInit                       = "PI Scanner Perform DDL Initialization";
        const string TokenDdlInitStatus                 = "PI Scanner Get Status of Ramp or DDL Initialization";
        const string TokenRampToNonVolatile             = "PI Scanner Save Ramp To Non-volatile Memory";
        const string TokenMaxError                      = "PI Scanner Read Maximum Error";
        const string TokenNumDdlEntriesToRead           = "PI Scanner Request DDL Table";
        const string TokenNumDdlEntriesToWrite          = "PI Scanner Set Number of DDL entries to write";
        const string TokenReadDdlTable                  = "PI Scanner Read DDL table";
        const string TokenWriteDdlTable                 = "PI Scanner Write to DDL table";
        const string TokenDdlTableToNonVolatile         = "PI Scanner Save DDL Tables to Non-Volatile Memory";
        const string TokenDdlTableFromNonVolatile       = "PI Scanner Load DDL Tables from Non-Volatile Memory";
        const string TokenSerialInt                     = "PI Scanner Read Serial Integer";
        const string TokenRampLength                    = "PI Scanner Read Ramp Length";
        const string TokenAmplitudeAtCycleCount         = "PI Scanner Ramp Abort";
        const string TokenAbort                         = "PI Scanner Query Amplitude At A Cylce Count";
        const string TokenSendChar                      = "PI Scanner Send Ascii Character";
        const string TokenSerialFloat                   = "PI Scanner Read Serial Float";
        const string TokenRampDdlStatus                 = "PI Scanner Read DDL Status";
        const string TokenClearRampDdl                  = "PI Scanner Clear DDL Table";
        const string TokenSinFrequency                  = "PI Scanner Sine Frequency";
        const string TokenSinAmplitude                  = "PI Scanner Sine Amplitude";
        const string TokenSinOffset                     = "PI Scanner Sine Offset";
        const string TokenSinDdlIterations              = "PI Scanner Sine DDL Iterations";
        const string TokenScannerOffset                 = "PI Scanner Set Bipolar Offset";
        #endregion tokens

        #region value constants
        /// <summary>
        /// Inclusive limits checked by the setters before anything is written; e.g.
        /// SetRampAmplitude accepts 0 through 150 and SetRampVelocity accepts -179 through 179, so
        /// a negative velocity is allowed while a negative amplitude throws.
        /// </summary>
        private const int ValueMinRampSlot              = 0;
        private const int ValueMinRampAmplitude         = 0;
        private const int ValueMaxRampAmplitude         = 150;
        private const int ValueMinRampVelocity          = -179;
        private const int ValueMaxRampVelocity          = 179;
        private const int ValueMinTableRate             = 1;
        private const int ValueMaxTableRate             = 4;
        private const byte ValueStartRamp               = 1;
        private const int ValueDefualt                  = 0;
        private const byte ValueAbortRamp               = 0;
        #endregion value constants

        #region sanitychecks
        /// <summary>
        /// Firmware revision floor used by CanQueryAmplitudeAndVelocity: revision 7.3, or any major
        /// revision above 7, qualifies.
        /// </summary>
        private const int SanityCheckMinMajorRevisionNumber = 7;
        private const int SanityCheckMinMinorRevisionNumber = 3;
        /// <summary>
        /// Tolerance passed to NumberComparer.ValueEqualsAbs when AreRampSettingsValid compares
        /// device readings with the expected amplitude and velocity.
        /// </summary>
        private const double RampValidationDelta = 0.01;
        #endregion sanitychecks

        #region private read-only member variables
        /// <summary>
        /// Static, so the dictionary addresses are built once and shared by every node instance;
        /// they are assigned only in the static constructor.
        /// </summary>
        private static readonly CanIndex CanIndexSelect;
        private static readonly CanIndex CanIndexAmplitude;
        private static readonly CanIndex CanIndexVelocity;
        private static readonly CanIndex CanIndexTableRate;
        private static readonly CanIndex CanIndexGenerateRamp;
        private static readonly CanIndex CanIndexStart;
        private static readonly CanIndex CanIndexBaudRate;
        private static readonly CanIndex CanIndexCalibrateZeroPoint;
        private static readonly CanIndex CanIndexCycleNumOfRampTriggerPoint;
        private static readonly CanIndex CanIndexRampStatus;
        private static readonly CanIndex CanIndexDdlInit;
        private static readonly CanIndex CanIndexDdlInitStatus;
        private static readonly CanIndex CanIndexRampToNonVolatile;
        private static readonly CanIndex CanIndexMaxError;
        private static readonly CanIndex CanIndexNumDdlEntriesToRead;
        private static readonly CanIndex CanIndexNumDdlEntriesToWrite;
        private static readonly CanIndex CanIndexReadDdlTable;
        private static readonly CanIndex CanIndexWriteDdlTable;
        private static readonly CanIndex CanIndexDdlTableToNonVolatile;
        private static readonly CanIndex CanIndexDdlTableFromNonVolatile;
        private static readonly CanIndex CanIndexSerialInt;
        private static readonly CanIndex CanIndexRampLength;
        private static readonly CanIndex CanIndexAbort;
        private static readonly CanIndex CanIndexAmplitudeAtCycleCount;
        private static readonly CanIndex CanIndexSendChar;
        private static readonly CanIndex CanIndexSerialFloat;
        private static readonly CanIndex CanIndexRampDdlStatus;
        private static readonly CanIndex CanIndexClearRampDdl;
        private static readonly CanIndex CanIndexScannerPosition;
        private static readonly CanIndex CanIndexSinFrequency;
        private static readonly CanIndex CanIndexSinAmplitude;
        private static readonly CanIndex CanIndexSinOffset;
        private static readonly CanIndex CanIndexSinDdlIterations;
        #endregion private read-only member variables


        #region private member variables

        /// <summary>
        /// Last slot this instance wrote or read back. It is -1 until MakeDeviceStateCurrent or
        /// SetSelectedRampSlot sets it, and -1 lies outside the accepted slot range, so it never
        /// matches a requested slot.
        /// </summary>
        private int selectedRampSlot = -1;

        #endregion private member variables

        [CLSCompliant(false)]
        public EllalinBridgeDigitalRampNode(IDS301Device dev)
            : base(dev)
        {
        }

        /// <summary>
        /// Runs once for the type before first use. Most ramp entries share index 0x2021 with
        /// subindexes 0x01 through 0x1c, the ramp status sits at 0x2020 subindex 0, and the sine
        /// parameters sit at 0x2022 subindexes 0x01 through 0x04.
        /// </summary>
        static EllalinBridgeDigitalRampNode()
        {
            #region CanIndex setup
            CanIndexSelect                      = new CanIndex(0x2021, 0x01, true, TokenSelect );            
            CanIndexAmplitude                   = new CanIndex(0x2021, 0x02, true, TokenAmplitude );         
            CanIndexVelocity                    = new CanIndex(0x2021, 0x03, true, TokenVelocity);          
            CanIndexTableRate                   = new CanIndex(0x2021, 0x04, true, TokenTableRate);        
            CanIndexGenerateRamp                = new CanIndex(0x2021, 0x05, true, TokenGenerateRamp );    
            CanIndexStart                       = new CanIndex(0x2021, 0x06, true, TokenStart);            
            CanIndexBaudRate                    = new CanIndex(0x2021, 0x07, true, TokenBaudRate );       
            CanIndexCalibrateZeroPoint          = new CanIndex(0x2021, 0x08, true, TokenCalibrateZeroPoint );
            CanIndexCycleNumOfRampTriggerPoint  = new CanIndex(0x2021, 0x09, true, TokenCycleNumOfRampTriggerPoint);
            CanIndexRampStatus                  = new CanIndex(0x2020, 0x00, true, TokenRampStatus);    
            CanIndexDdlInit                     = new CanIndex(0x2021, 0x0a, true, TokenDdlInit);                
            CanIndexDdlInitStatus               = new CanIndex(0x2021, 0x0b, true, TokenDdlInitStatus );         
            CanIndexRampToNonVolatile           = new CanIndex(0x2021, 0x0c, true, TokenRampToNonVolatile);      
            CanIndexMaxError                    = new CanIndex(0x2021, 0x0d, true, TokenMaxError);               
            CanIndexNumDdlEntriesToRead         = new CanIndex(0x2021, 0x0e, true, TokenNumDdlEntriesToRead);    
            CanIndexNumDdlEntriesToWrite        = new CanIndex(0x2021, 0x0f, true, TokenNumDdlEntriesToWrite);   
            CanIndexReadDdlTable                = new CanIndex(0x2021, 0x10, true, TokenReadDdlTable);           
            CanIndexWriteDdlTable               = new CanIndex(0x2021, 0x11, true, TokenWriteDdlTable);          
            CanIndexDdlTableToNonVolatile       = new CanIndex(0x2021, 0x12, true, TokenDdlTableToNonVolatile);  
            CanIndexDdlTableFromNonVolatile     = new CanIndex(0x2021, 0x13, true, TokenDdlTableFromNonVolatile);
            CanIndexSerialInt                   = new CanIndex(0x2021, 0x14, true, TokenSerialInt);              
            CanIndexRampLength                  = new CanIndex(0x2021, 0x15, true, TokenRampLength);             
            CanIndexAbort                       = new CanIndex(0x2021, 0x16, true, TokenAbort);                  
            CanIndexAmplitudeAtCycleCount       = new CanIndex(0x2021, 0x17, true, TokenAmplitudeAtCycleCount); 
            CanIndexSendChar                    = new CanIndex(0x2021, 0x18, true, TokenSendChar);              
            CanIndexSerialFloat                 = new CanIndex(0x2021, 0x19, true, TokenSerialFloat);           
            CanIndexRampDdlStatus               = new CanIndex(0x2021, 0x1a, true, TokenRampDdlStatus);         
            CanIndexClearRampDdl                = new CanIndex(0x2021, 0x1b, true, TokenClearRampDdl);

            // This field is built with the bipolar-offset token; SetScannerOffset writes through
            // it.
            CanIndexScannerPosition             = new CanIndex(0x2021, 0x1c, true, TokenScannerOffset);         


            CanIndexSinFrequency                = new CanIndex(0x2022, 0x01, true, TokenSinFrequency);
            CanIndexSinAmplitude                = new CanIndex(0x2022, 0x02, true, TokenSinAmplitude);
            CanIndexSinOffset                   = new CanIndex(0x2022, 0x03, true, TokenSinOffset);
            CanIndexSinDdlIterations            = new CanIndex(0x2022, 0x04, true, TokenSinDdlIterations); 
            #endregion CanIndex setup
        }

        #region private member functions

        /// <summary>
        /// The base initialization runs before the slot is read from the device. If that read
        /// throws, SetHardwareDeviceState is never reached and this method does not mark the node
        /// Operational.
        /// </summary>
        protected override void InitializeImplementation()
        {

            base.InitializeImplementation();

            MakeDeviceStateCurrent();
            SetHardwareDeviceState(HardwareDeviceState.Operational);
        }  

        /// <summary>
        /// Checks each listed entry through the base VerifyCommunicationVarObject helper, one call
        /// per CanIndex.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            VerifyCommunicationVarObject(CanIndexSelect);
            VerifyCommunicationVarObject(CanIndexAmplitude);
            VerifyCommunicationVarObject(CanIndexVelocity);
            VerifyCommunicationVarObject(CanIndexTableRate);
            VerifyCommunicationVarObject(CanIndexGenerateRamp);
            VerifyCommunicationVarObject(CanIndexStart);
            VerifyCommunicationVarObject(CanIndexBaudRate);
            VerifyCommunicationVarObject(CanIndexCalibrateZeroPoint);
            VerifyCommunicationVarObject(CanIndexCycleNumOfRampTriggerPoint);
            VerifyCommunicationVarObject(CanIndexRampStatus);
            VerifyCommunicationVarObject(CanIndexDdlInit);
            VerifyCommunicationVarObject(CanIndexDdlInitStatus);
            VerifyCommunicationVarObject(CanIndexRampToNonVolatile);
            VerifyCommunicationVarObject(CanIndexMaxError);
            VerifyCommunicationVarObject(CanIndexNumDdlEntriesToRead);
            VerifyCommunicationVarObject(CanIndexNumDdlEntriesToWrite);
            VerifyCommunicationVarObject(CanIndexReadDdlTable);
            VerifyCommunicationVarObject(CanIndexWriteDdlTable);
            VerifyCommunicationVarObject(CanIndexDdlTableToNonVolatile);
            VerifyCommunicationVarObject(CanIndexDdlTableFromNonVolatile);
            VerifyCommunicationVarObject(CanIndexSerialInt);
        }

        #endregion private member functions

        #region public methods
        /// <summary>
        /// Inclusive upper bound used by SetSelectedRampSlot, 15 by default, so slots 0 through 15
        /// are accepted. The setter stores any value without checking it.
        /// </summary>
        public int MaxRamps
        {
            get { return valueMaxRampSlot; }
            set { valueMaxRampSlot = value; }
        }

        /// <summary>
        /// Sets the first-selection flag before reading the slot, so the next SetSelectedRampSlot
        /// writes to the device even when it asks for the slot just read. E.g. after reading 3,
        /// SetSelectedRampSlot(3) still sends the write, and a second SetSelectedRampSlot(3) is
        /// skipped.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            initialRampSlotSelection = true;
            selectedRampSlot = GetSelectedRampSlot();
        }

        /// <summary>
        /// Registers only enabled transmit PDO maps, each as a Pdo built from the map's COB-ID and
        /// 0; disabled maps are passed over.
        /// </summary>
        protected override void RegisterPdoEvents()
        {
            foreach (PdoMap pm in this.Dictionary.TransmitPdoMaps)
            {
                if (pm.IsEnabled == true)
                {
                    RegisterPdoWithDataProcessorFramework(new Pdo(pm.CobId, 0));
                }
            }
        }

        /// <summary>
        /// Cache for CanQueryAmplitudeAndVelocity; the revision is evaluated once per instance and
        /// never read again.
        /// </summary>
        private bool checkedVersion = false;
        private bool canQueryAmplitudeAndVelocity = false;
        /// <summary>
        /// Reads the identity revision from the communication profile on first access. Examples:
        /// 7.2 gives false (major equals 7, minor below 3), 6.9 gives false (major below 7), and
        /// 7.3 and 8.0 give true.
        /// </summary>
        public bool CanQueryAmplitudeAndVelocity
        {
            get
            {
                if (!checkedVersion)
                {
                    bool can = true;
                    if (this.CommunicationProfile.Identity.MajorRevisionNumber == SanityCheckMinMajorRevisionNumber
                     && this.CommunicationProfile.Identity.MinorRevisionNumber < SanityCheckMinMinorRevisionNumber)
                    {
                        can = false;
                    }
                    if (this.CommunicationProfile.Identity.MajorRevisionNumber < SanityCheckMinMajorRevisionNumber)
                    {
                        can = false;
                    }
                    canQueryAmplitudeAndVelocity = can;

                    checkedVersion = true;
                }
                return canQueryAmplitudeAndVelocity;
            }
        }

        #region Fluff
        /// <summary>
        /// Keeps a reference to the delegate that RegisterCanEmcyEvent receives for this NodeId.
        /// </summary>
        private EventHandler<CanEmcyReceivedEventArgs> canEmcyEvent;
        protected override void RegisterCanEmcyEvents()
        {
            // OnRecvCanEmergency has an empty body, so emergency messages for this node are
            // received and ignored.
            canEmcyEvent = new EventHandler<CanEmcyReceivedEventArgs>(OnRecvCanEmergency);
            DS301Device.RegisterCanEmcyEvent(NodeId, canEmcyEvent);
        }
        #endregion Fluff

        // RAMP TABLE SLOT
        private bool initialRampSlotSelection = true;
        /// <summary>
        /// Backs MaxRamps. The flag above it makes the next SetSelectedRampSlot write even when the
        /// slot is unchanged.
        /// </summary>
        private int valueMaxRampSlot = 15;    
        /// <summary>
        /// Returns false without any bus traffic when the firmware cannot report amplitude and
        /// velocity. Otherwise it selects the slot, reads both values as magnitudes and compares
        /// each with the expected value using RampValidationDelta. A mismatch gets one re-read
        /// before a ConstraintException is thrown whose message carries the device's amplitude and
        /// velocity. True is returned only when both checks pass.
        /// </summary>
        public bool AreRampSettingsValid(int rampIndex, float rampAmplitude, float rampVelocity)
        {
            if (this.CanQueryAmplitudeAndVelocity)
            {
                // Selecting the slot first makes the following amplitude and velocity reads refer
                // to rampIndex; an out-of-range index throws ArgumentException here, before any
                // read.
                SetSelectedRampSlot(rampIndex);

                double deviceAmp = Math.Abs(GetRampAmplitude());
                double deviceVel = Math.Abs(GetRampVelocity());
                if (!NumberComparer.ValueEqualsAbs(deviceAmp, rampAmplitude, RampValidationDelta))
                {
                    deviceAmp = GetRampAmplitude(); // try again
                    if (!NumberComparer.ValueEqualsAbs(deviceAmp, rampAmplitude, RampValidationDelta))
                    {
                        var msg = String.Format("Device indicates [{0}um, {1}um/s]", deviceAmp, deviceVel);
                        throw new System.Data.ConstraintException(msg);
                    }
                }
                if (!NumberComparer.ValueEqualsAbs(deviceVel, rampVelocity, RampValidationDelta))
                {
                    deviceVel = GetRampVelocity(); // try again
                    if (!NumberComparer.ValueEqualsAbs(deviceVel, rampVelocity, RampValidationDelta))
                    {
                        var msg = String.Format("Device indicates [{0}um, {1}um/s]", deviceAmp, deviceVel);
                        throw new System.Data.ConstraintException(msg);
                    }
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Reads the slot as a byte from the device; this does not update the cached
        /// selectedRampSlot, which only MakeDeviceStateCurrent and SetSelectedRampSlot change.
        /// </summary>
        public int GetSelectedRampSlot()
        {
            return GetDeviceDictionaryByte(CanIndexSelect);
        }
        /// <summary>
        /// Throws ArgumentException for slots outside 0 through MaxRamps before touching the device
        /// or the cache.
        /// </summary>
        public void SetSelectedRampSlot(int slot)
        {
            if ((slot >= ValueMinRampSlot) && ( slot <= valueMaxRampSlot))
            {
                if (( slot != selectedRampSlot) || (initialRampSlotSelection == true))
                {
                    selectedRampSlot = slot;
                    // The cache is updated before the write. If the write throws, selectedRampSlot
                    // already holds the new slot, but initialRampSlotSelection is still true, so
                    // the next call writes again. Convert.ToByte throws OverflowException for
                    // slots above 255, which can only happen if MaxRamps is raised past 255.
                    SetDeviceDictionaryValue(CanIndexSelect, Convert.ToByte(slot));
                    initialRampSlotSelection = false;
                }
            }
            else
            {
                string msg = String.Format("Slot is invalid; must be an integer between {0} and {1}.",
                  ValueMinRampSlot, valueMaxRampSlot);
                throw new ArgumentException(msg, "slot");
            }
        }

        // RAMP AMPLITUDE
        public float GetRampAmplitude()
        {
            return GetDeviceDictionarySingle(CanIndexAmplitude);
        }
        /// <summary>
        /// Accepts 0 through 150 inclusive and writes the float unchanged; out-of-range values, and
        /// NaN, fail the comparison and throw ArgumentException.
        /// </summary>
        public void SetRampAmplitude(float amplitude)
        {
            if (amplitude >= ValueMinRampAmplitude && amplitude <= ValueMaxRampAmplitude)
            {
                SetDeviceDictionaryValue(CanIndexAmplitude, amplitude);
            }
            else
            {
                string msg = String.Format("Amplitude is invalid; must be between {0} and {1}.",
                 ValueMinRampAmplitude, ValueMaxRampAmplitude);
                throw new ArgumentException(msg, "amplitude");
            }
        }

        // RAMP VELOCITY
        public float GetRampVelocity()
        {
            return GetDeviceDictionarySingle(CanIndexVelocity);
        }
        /// <summary>
        /// Accepts -179 through 179 inclusive; NaN fails both comparisons and throws
        /// ArgumentException.
        /// </summary>
        public void SetRampVelocity(float velocity)
        {
            if (velocity >= ValueMinRampVelocity && velocity <= ValueMaxRampVelocity)
            {
                SetDeviceDictionaryValue(CanIndexVelocity, velocity);
            }
            else
            {
                string msg = String.Format("Velocity is invalid; must be between {0} and {1}.",
                ValueMinRampVelocity, ValueMaxRampVelocity);
                throw new ArgumentException(msg, "velocity");
            }
        }

        // RAMP RATE
        public int GetRampTableRate()
        {
            return GetDeviceDictionaryByte(CanIndexTableRate);
        }
        /// <summary>
        /// Accepts 1 through 4 and writes the value as a byte; e.g. 0 or 5 throws ArgumentException
        /// before any write.
        /// </summary>
        public void SetRampTableRate(int rate)
        {
            if (rate >= ValueMinTableRate && rate <= ValueMaxTableRate)
            {
                SetDeviceDictionaryValue(CanIndexTableRate, Convert.ToByte(rate));
            }
            else
            {
                string msg = String.Format("Table rate is invalid; must be between {0} and {1}.",
                ValueMinTableRate, ValueMaxTableRate)
;
                throw new ArgumentException(msg, "rate");
            }
        }
        
        /// <summary>
        /// Performs a byte read of the generate-ramp entry and returns the value read; no write is
        /// made.
        /// </summary>
        public int GenerateRamp()
        {
            return GetDeviceDictionaryByte(CanIndexGenerateRamp);
        }

        /// <summary>
        /// Writes ValueStartRamp, which is 1, to the single-cycle-output entry.
        /// </summary>
        public void StartCurrentRamp()
        {
            SetDeviceDictionaryValue(CanIndexStart, ValueStartRamp);
        }

        /// <summary>
        /// Writes ValueDefualt, which is 0, to the baud-rate entry; the caller passes no rate.
        /// </summary>
        public void SetScannerBaudRate()
        {
            SetDeviceDictionaryValue(CanIndexBaudRate, ValueDefualt);
        }

        public void CalibrateZeroPoint()
        {
            SetDeviceDictionaryValue(CanIndexCalibrateZeroPoint, ValueDefualt);
        }

        /// <summary>
        /// Reads a 16-bit unsigned value widened to int, so results range from 0 through 65535.
        /// </summary>
        public int GetCycleNumberOfRampTriggerPoint()
        {
          return GetDeviceDictionaryUInt16(CanIndexCycleNumOfRampTriggerPoint);
        }

        /// <summary>
        /// Writes a byte 0 to the DDL-initialization entry; RampInitializationOrRunComplete reads
        /// the matching status entry.
        /// </summary>
        public void StartDdlInitialization()
        {
            SetDeviceDictionaryValue(CanIndexDdlInit, (byte)0);
        }

        /// <summary>
        /// A status of 0 reads as complete; any non-zero status returns false.
        /// </summary>
        public bool RampInitializationOrRunComplete()
        {
            if (GetDeviceDictionaryUInt16(CanIndexDdlInitStatus) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes an int 0, while StartDdlInitialization writes a byte 0; the argument's type
        /// decides which SetDeviceDictionaryValue overload is used.
        /// </summary>
        public void SaveRampToNonVolatileMemory()
        {
            SetDeviceDictionaryValue(CanIndexRampToNonVolatile, 0);
        }

        public float GetMaximumError()
        {
            return GetDeviceDictionarySingle(CanIndexMaxError);
        }

        public int GetNumberOfDdlEntriesToRead()
        {
            return GetDeviceDictionaryUInt16(CanIndexNumDdlEntriesToRead);
        }
        /// <summary>
        /// The getter and setter share the request-DDL-table entry; the count is written as UInt16.
        /// </summary>
        [CLSCompliant(false)]
        public void SetNumberOfDdlEntriesToRead(UInt16 numEntries)
        {
            SetDeviceDictionaryValue(CanIndexNumDdlEntriesToRead, numEntries);
        }

        public int GetNumberOfDdlEntriesToWrite()
        {
            return GetDeviceDictionaryUInt16(CanIndexNumDdlEntriesToWrite);
        }

        [CLSCompliant(false)]
        public void SetNumberOfDdlEntriesToWrite(UInt16 numEntries)
        {
            SetDeviceDictionaryValue(CanIndexNumDdlEntriesToWrite, numEntries);
        }

        // Also it is suggested in sample code to read serial integer after 
        // performing these actions.
        public int SaveDdlTablesToNonVolatileMemory()
        {
            // After the write, Thread.Sleep blocks the calling thread for 20 seconds before the
            // serial integer is read, so this call takes at least that long and stalls whatever
            // thread runs it.
            SetDeviceDictionaryValue(CanIndexDdlTableToNonVolatile, ValueDefualt);
            // this will hang here for a while 
            System.Threading.Thread.Sleep(20000);
            return ReadSerialInteger();
        }

        public int LoadDdlTablesFromNonVolatileMemory()
        {
            SetDeviceDictionaryValue(CanIndexDdlTableFromNonVolatile, (byte)0);
            // Waits 1 second, not the 20 seconds the save waits, before reading the serial-integer
            // result.
            System.Threading.Thread.Sleep(1000);
            return ReadSerialInteger();
        }

        /// <summary>
        /// Result entry read after the DDL save and load commands, returned as an unsigned 16-bit
        /// value widened to int.
        /// </summary>
        public int ReadSerialInteger()
        {
            return GetDeviceDictionaryUInt16(CanIndexSerialInt);
        }

        public int GetCurrentRampLength()
        {
            return GetDeviceDictionaryUInt16(CanIndexRampLength);
        }

        /// <summary>
        /// Writes ValueAbortRamp, which is 0, to the entry held in CanIndexAbort.
        /// </summary>
        public void AbortCurrentRamp()
        {
            SetDeviceDictionaryValue(CanIndexAbort, ValueAbortRamp);                    
        }

        [CLSCompliant(false)]
        public float GetAmplitudeAtCycleCount(UInt16 cycleCount)
        {
            // Write then read: the cycle count is written first and the answer is then taken from
            // the serial-float entry. These two steps must stay in this order, and no other call
            // may use that entry in between.
            SetDeviceDictionaryValue(CanIndexAmplitudeAtCycleCount, cycleCount);
            return ReadSerialFloat();
        }

        [CLSCompliant(false)]
        public float SendCharDataExpected(SByte asciiCharacter)
        {
            // Convert.ToByte throws OverflowException for negative characters, so only 0 through
            // 127 reach the device; the reply is read from the serial-float entry after the write.
            SetDeviceDictionaryValue(CanIndexSendChar, Convert.ToByte(asciiCharacter));
            return ReadSerialFloat();
        }

        [CLSCompliant(false)]
        public void SendCharNoDataExpected(SByte asciiCharacter)
        {
            // Makes the same write as SendCharDataExpected without the follow-up read.
            SetDeviceDictionaryValue(CanIndexSendChar, Convert.ToByte(asciiCharacter));            
        }

        public float ReadSerialFloat()
        {
            // Read by GetAmplitudeAtCycleCount and SendCharDataExpected after their writes; called
            // alone, it returns whatever value the entry currently holds.
            return GetDeviceDictionarySingle(CanIndexSerialFloat);
        }

        /// <summary>
        /// A non-zero status means the selected ramp has DDL data; a status of 0 returns false.
        /// </summary>
        public bool SelectedRampHasDdlData()
        {           
            if (GetDeviceDictionaryUInt16(CanIndexRampDdlStatus) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes an int 0 to the clear entry for the selected ramp's table.
        /// </summary>
        public void ClearSelectedRampDdlTable()
        {
            SetDeviceDictionaryValue(CanIndexClearRampDdl, 0);
        }

        // SINUSOIDAL RAMP

        // ramp amplitude
        public float GetSinRampAmplitude()
        {
            return GetDeviceDictionarySingle(CanIndexSinAmplitude);
        }

        /// <summary>
        /// Unlike the linear ramp setters, the sine setters write the value with no range check.
        /// </summary>
        public void SetSinRampAmplitude(float amplitude)
        {
            SetDeviceDictionaryValue(CanIndexSinAmplitude, amplitude);
        }

        // sin frequency
        public float GetSinRampFrequency()
        {
            return GetDeviceDictionarySingle(CanIndexSinFrequency);
        }
        public void SetSinRampFrequency(float frequency)
        {
            SetDeviceDictionaryValue(CanIndexSinFrequency, frequency);
        }

        // sin offset
        public float GetSinRampOffset()
        {
            return GetDeviceDictionarySingle(CanIndexSinOffset);
        }
        public void SetSinRampOffset(float offset)
        {
            SetDeviceDictionaryValue(CanIndexSinOffset, offset);
        }

        // sin ddl iterations
        public float GetSinRampDdlIterations()
        {
            // The UInt16 read is returned as a float to match the float parameter of
            // SetSinRampDdlIterations.
            return GetDeviceDictionaryUInt16(CanIndexSinDdlIterations);
        }

        public void SetSinRampDdlIterations(float iterations)
        {
            // The cast drops the fraction before the value is written as UInt16; e.g. 12.7 becomes
            // 12.
            SetDeviceDictionaryValue(CanIndexSinDdlIterations, (UInt16)iterations);
        }

        public void SetScannerOffset(float offset)
        {
            // Writes through CanIndexScannerPosition, which was built with the bipolar-offset
            // token; there is no range check.
            SetDeviceDictionaryValue(CanIndexScannerPosition, offset);
        }

        #region EMERGENCY

        // This is here only because I can't create an anonymous delegate in the area where it should go
        // (copied from the screw driver source code).
        //
        private void OnRecvCanEmergency(object sender, CanEmcyReceivedEventArgs e)
        {

        }

        #endregion EMERGENCY

        #endregion public methods
    }
}
