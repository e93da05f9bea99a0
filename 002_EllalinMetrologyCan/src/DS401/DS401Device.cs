/*
 * Drives a DS401 input/output module over CAN as a CanNode. At initialization it stores the
 * profile's dictionary objects under their base indexes, reads each channel count, derives feature
 * flags per data width, and then requests the transmit PDOs. Each public read or write checks the
 * IOFunctions flags and the channel count, maps the channel to a sub-element's communication
 * object, and reads or writes the device dictionary through base-class helpers. Received PDOs for
 * 8-bit digital inputs and 16-bit analog inputs are routed through data processors into change
 * events. The 8-bit digital inputs are also cached in an array behind a 1-based indexer, which
 * does a direct read first when the channel is not PDO-mapped. Counts, features and the cache are
 * valid only after MakeDeviceStateCurrent has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.DS401
{
    /// <summary>
    /// Implements the DS401 device profile.
    /// </summary>
    [Ellalin.Metrology.Common.Factory.ActivationFactoryAttribute("DS401Device", false)]
    public class DS401Device : CanNode
    {
        /// <summary>The maximum of input or output channels.</summary>
        public const int MaximumNumberOfInputOrOutputChannels = 254;

        /// <summary>The digital input global interrupt profile index.</summary>
        public const int DigitalInputGlobalInterruptProfileIndex = 0x6005;

        /// <summary>The digital input 8 profile index.</summary>
        public const int DigitalInput8ProfileIndex = 0x6000;

        /// <summary>The digital input polarity 8 profile index.</summary>
        public const int DigitalInputPolarity8ProfileIndex = 0x6002;

        /// <summary>The digital input filter constant 8 profile index.</summary>
        public const int DigitalInputFilterConstant8ProfileIndex = 0x6003;

        /// <summary>The digital input interrupt mask any 8 profile index.</summary>
        public const int DigitalInputInterruptMaskAny8ProfileIndex = 0x6006;

        /// <summary>The digital input interrupt mask low to high 8 profile index.</summary>
        public const int DigitalInputInterruptMaskLowToHigh8ProfileIndex = 0x6007;

        /// <summary>The digital input interrupt mask high to low 8 profile index.</summary>
        public const int DigitalInputInterruptMaskHighToLow8ProfileIndex = 0x6008;

        /// <summary>The digital input 16 profile index.</summary>
        public const int DigitalInput16ProfileIndex = 0x6100;

        /// <summary>The digital input polarity 16 profile index.</summary>
        public const int DigitalInputPolarity16ProfileIndex = 0x6102;

        /// <summary>The digital input filter constant 16 profile index.</summary>
        public const int DigitalInputFilterConstant16ProfileIndex = 0x6103;

        /// <summary>The digital input interrupt mask any 16 profile index.</summary>
        public const int DigitalInputInterruptMaskAny16ProfileIndex = 0x6106;

        /// <summary>The digital input interrupt mask low to high 16 profile index.</summary>
        public const int DigitalInputInterruptMaskLowToHigh16ProfileIndex = 0x6107;

        /// <summary>The digital input interrupt mask high to low 16 profile index.</summary>
        public const int DigitalInputInterruptMaskHighToLow16ProfileIndex = 0x6108;

        /// <summary>The digital input 32 profile index.</summary>
        public const int DigitalInput32ProfileIndex = 0x6120;

        /// <summary>The digital input polarity 32 profile index.</summary>
        public const int DigitalInputPolarity32ProfileIndex = 0x6122;

        /// <summary>The digital input filter constant 32 profile index.</summary>
        public const int DigitalInputFilterConstant32ProfileIndex = 0x6123;

        /// <summary>The digital input interrupt mask any 32 profile index.</summary>
        public const int DigitalInputInterruptMaskAny32ProfileIndex = 0x6126;

        /// <summary>The digital input interrupt mask low to high 32 profile index.</summary>
        public const int DigitalInputInterruptMaskLowToHigh32ProfileIndex = 0x6127;

        /// <summary>The digital input interrupt mask high to low 32 profile index.</summary>
        public const int DigitalInputInterruptMaskHighToLow32ProfileIndex = 0x6128;

        /// <summary>The digital output 8 profile index.</summary>
        public const int DigitalOutput8ProfileIndex = 0x6200;

        /// <summary>The digital output polarity 8 profile index.</summary>
        public const int DigitalOutputPolarity8ProfileIndex = 0x6202;

        /// <summary>The digital output error mode 8 profile index.</summary>
        public const int DigitalOutputErrorMode8ProfileIndex = 0x6206;

        /// <summary>The digital output error value 8 profile index.</summary>
        public const int DigitalOutputErrorValue8ProfileIndex = 0x6207;

        /// <summary>The digital output 16 profile index.</summary>
        public const int DigitalOutput16ProfileIndex = 0x6300;

        /// <summary>The digital output polarity 16 profile index.</summary>
        public const int DigitalOutputPolarity16ProfileIndex = 0x6302;

        /// <summary>The digital output error mode 16 profile index.</summary>
        public const int DigitalOutputErrorMode16ProfileIndex = 0x6306;

        /// <summary>The digital output error value 16 profile index.</summary>
        public const int DigitalOutputErrorValue16ProfileIndex = 0x6307;

        /// <summary>The digital output 32 profile index.</summary>
        public const int DigitalOutput32ProfileIndex = 0x6320;

        /// <summary>The digital output polarity 32 profile index.</summary>
        public const int DigitalOutputPolarity32ProfileIndex = 0x6322;

        /// <summary>The digital output error mode 32 profile index.</summary>
        public const int DigitalOutputErrorMode32ProfileIndex = 0x6326;

        /// <summary>The digital output error value 32 profile index.</summary>
        public const int DigitalOutputErrorValue32ProfileIndex = 0x6327;

        /// <summary>The analog input 8 profile index.</summary>
        public const int AnalogInput8ProfileIndex = 0x6400;

        /// <summary>The analog input 16 profile index.</summary>
        public const int AnalogInput16ProfileIndex = 0x6401;

        /// <summary>The analog input 32 profile index.</summary>
        public const int AnalogInput32ProfileIndex = 0x6402;

        /// <summary>The analog input float profile index.</summary>
        public const int AnalogInputFloatProfileIndex = 0x6403;

        /// <summary>The analog input interrupt trigger selection profile index.</summary>
        public const int AnalogInputInterruptTriggerSelectionProfileIndex = 0x6421;

        /// <summary>The analog input interrupt source profile index.</summary>
        public const int AnalogInputInterruptSourceProfileIndex = 0x6422;

        /// <summary>The analog input global interrupt profile index.</summary>
        public const int AnalogInputGlobalInterruptProfileIndex = 0x6423;

        /// <summary>The analog input interrupt upper limit integer profile index.</summary>
        public const int AnalogInputInterruptUpperLimitIntegerProfileIndex = 0x6424;

        /// <summary>The analog input interrupt lower limit integer profile index.</summary>
        public const int AnalogInputInterruptLowerLimitIntegerProfileIndex = 0x6425;

        /// <summary>The analog input interrupt delta integer profile index.</summary>
        public const int AnalogInputInterruptDeltaIntegerProfileIndex = 0x6426;

        /// <summary>The analog input interrupt negative delta integer profile index.</summary>
        public const int AnalogInputInterruptNegativeDeltaIntegerProfileIndex = 0x6427;

        /// <summary>The analog input interrupt positive delta integer profile index.</summary>
        public const int AnalogInputInterruptPositiveDeltaIntegerProfileIndex = 0x6428;

        /// <summary>The analog input interrupt upper limit float profile index.</summary>
        public const int AnalogInputInterruptUpperLimitFloatProfileIndex = 0x6429;

        /// <summary>The analog input interrupt lower limit float profile index.</summary>
        public const int AnalogInputInterruptLowerLimitFloatProfileIndex = 0x642A;

        /// <summary>The analog input interrupt delta float profile index.</summary>
        public const int AnalogInputInterruptDeltaFloatProfileIndex = 0x642B;

        /// <summary>The analog input interrupt negative delta float profile index.</summary>
        public const int AnalogInputInterruptNegativeDeltaFloatProfileIndex = 0x642C;

        /// <summary>The analog input interrupt positive delta float profile index.</summary>
        public const int AnalogInputInterruptPositiveDeltaFloatProfileIndex = 0x642D;

        /// <summary>The analog input offset float profile index.</summary>
        public const int AnalogInputOffsetFloatProfileIndex = 0x642E;

        /// <summary>The analog input scaling float profile index.</summary>
        public const int AnalogInputScalingFloatProfileIndex = 0x642F;

        /// <summary>The analog input si unit profile index.</summary>
        public const int AnalogInputSIUnitProfileIndex = 0x6430;

        /// <summary>The analog input offset integer profile index.</summary>
        public const int AnalogInputOffsetIntegerProfileIndex = 0x6431;

        /// <summary>The analog input scaling integer profile index.</summary>
        public const int AnalogInputScalingIntegerProfileIndex = 0x6432;

        /// <summary>The analog output 8 profile index.</summary>
        public const int AnalogOutput8ProfileIndex = 0x6410;

        /// <summary>The analog output 16 profile index.</summary>
        public const int AnalogOutput16ProfileIndex = 0x6411;

        /// <summary>The analog output 32 profile index.</summary>
        public const int AnalogOutput32ProfileIndex = 0x6412;

        /// <summary>The analog output float profile index.</summary>
        public const int AnalogOutputFloatProfileIndex = 0x6413;

        /// <summary>The analog output offset float profile index.</summary>
        public const int AnalogOutputOffsetFloatProfileIndex = 0x6441;

        /// <summary>The analog output scaling float profile index.</summary>
        public const int AnalogOutputScalingFloatProfileIndex = 0x6442;

        /// <summary>The analog output error mode profile index.</summary>
        public const int AnalogOutputErrorModeProfileIndex = 0x6443;

        /// <summary>The analog output error value int profile index.</summary>
        public const int AnalogOutputErrorValueIntProfileIndex = 0x6444;

        /// <summary>The analog output error value float profile index.</summary>
        public const int AnalogOutputErrorValueFloatProfileIndex = 0x6445;

        /// <summary>The analog output offset integer profile index.</summary>
        public const int AnalogOutputOffsetIntegerProfileIndex = 0x6446;

        /// <summary>The analog output scaling integer profile index.</summary>
        public const int AnalogOutputScalingIntegerProfileIndex = 0x6447;

        /// <summary>The analog output si unit profile index.</summary>
        public const int AnalogOutputSIUnitProfileIndex = 0x6450;

        /// <summary>
        /// Holds IOFunctions.None until InitializeImplementation casts the device type's profile
        /// information into it. Every channel read and write, the indexer access handler,
        /// MakeDeviceStateCurrent and VerifyDeviceConfiguration test it one flag at a time.
        /// </summary>
        IOFunctions ioFunctions;
        /// <summary>
        /// Digital channel counts per data width. MakeDeviceStateCurrent parses each from
        /// sub-element 0 of the matching profile array, and ClearStateVariables sets them to 0. A
        /// count stays 0 when its I/O function flag is absent or its profile entry is not an
        /// ArrayObject. The read and write methods reject any channel larger than the count.
        /// </summary>
        int numberOfDigitalInputs8;
        int numberOfDigitalInputs16;
        int numberOfDigitalInputs32;
        int numberOfDigitalOutputs8;
        int numberOfDigitalOutputs16;
        int numberOfDigitalOutputs32;
        /// <summary>
        /// Analog counts follow the same rule. The float arrays at 0x6403 and 0x6413 have their own
        /// counts, which do not depend on the integer ones.
        /// </summary>
        int numberOfAnalogInputs8;
        int numberOfAnalogInputs16;
        int numberOfAnalogInputs32;
        int numberOfAnalogInputsFloat;
        int numberOfAnalogOutputs8;
        int numberOfAnalogOutputs16;
        int numberOfAnalogOutputs32;
        int numberOfAnalogOutputsFloat;
        /// <summary>
        /// Feature flags per access width. MakeDeviceStateCurrent fills these with Add, and
        /// ClearStateVariables empties them. The Features properties index them directly, so
        /// reading one before MakeDeviceStateCurrent has run throws KeyNotFoundException.
        /// </summary>
        Dictionary<DigitalIOAccessType, DigitalInputFeatures> digitalInputFeatures; 
        Dictionary<DigitalIOAccessType, DigitalOutputFeatures> digitalOutputFeatures;
        Dictionary<AnalogIOAccessType, AnalogInputFeatures> analogInputFeatures;
        Dictionary<AnalogIOAccessType, AnalogOutputFeatures> analogOutputFeatures;
        /// <summary>
        /// Stores, under each profile constant (the base index without module offset), the
        /// dictionary object found at that index plus MultipleDeviceProfileIndexOffset. Every
        /// accessor and feature probe looks objects up by the plain constant, so callers never deal
        /// with the offset. With offset 0x800, the key 0x6000 holds the object at 0x6800.
        /// </summary>
        Dictionary<int, DictionaryObject> profileObjects;
        /// <summary>
        /// Last known value of each 8-bit digital input; slot n - 1 holds channel n.
        /// MakeDeviceStateCurrent replaces it with an array sized to NumberOfDigitalInputs8, and
        /// ClearStateVariables replaces it with an empty one.
        /// </summary>
        byte[] currentDigitalInputs8;
        /// <summary>
        /// Public 1-based view over currentDigitalInputs8. Each time the cache array is replaced,
        /// it must be rebound with SetArray, or the indexer would go on reading the old array.
        /// </summary>
        DS401ArrayIndexer<byte> digitalInputs8ArrayIndexer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DS401Device" /> class.
        /// </summary>
        /// <param name="comDev">The internal communication device driver.</param>
        [CLSCompliant(false)]
        public DS401Device(IDS301Device comDev)
            : base(comDev)
        {
            // All collections are created here rather than during initialization, because
            // ClearStateVariables and MakeDeviceStateCurrent clear and refill them in place and
            // expect them to exist.
            ioFunctions = IOFunctions.None;
            digitalInputFeatures = new Dictionary<DigitalIOAccessType, DigitalInputFeatures>();
            digitalOutputFeatures = new Dictionary<DigitalIOAccessType, DigitalOutputFeatures>();
            analogInputFeatures = new Dictionary<AnalogIOAccessType, AnalogInputFeatures>();
            analogOutputFeatures = new Dictionary<AnalogIOAccessType, AnalogOutputFeatures>();
            profileObjects = new Dictionary<int, DictionaryObject>();
            // The cache stays empty until the input count is known, so any read through the
            // indexer before MakeDeviceStateCurrent throws.
            currentDigitalInputs8 = new byte[0];
            digitalInputs8ArrayIndexer = new DS401ArrayIndexer<byte>(currentDigitalInputs8);
            // The handler is attached once for the lifetime of the instance. SetArray later swaps
            // only the backing array, so this subscription survives every state refresh.
            digitalInputs8ArrayIndexer.AccessingIndexer += new EventHandler<AccessIndexerEventArgs>(digitalInputs8ArrayIndexer_AccessingIndexer);
        }

        /// <summary>
        /// Occurs when a digital input 8 value changes.
        /// </summary>
        public event EventHandler<DigitalInput8ChangedEventArgs> DigitalInput8Changed;

        /// <summary>
        /// Occurs when an analog input 16 value is received.
        /// </summary>
        public event EventHandler<AnalogInput16ChangedEventArgs> AnalogInput16Changed;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void InitializeImplementation()
        {
            // ioFunctions is assigned before the base initialization runs, so any check made from
            // here on sees the device's real I/O functions. The profile information value is cast
            // straight into the flag enum, with no validation.
            ioFunctions = (IOFunctions)CommunicationProfile.DeviceType.ProfileInformation;
            base.InitializeImplementation();

            // Order matters. profileObjects must be filled before the PDO processors are built and
            // before MakeDeviceStateCurrent probes features and counts, because all of them look
            // objects up by profile constant. SetCommunicationObjects uses Dictionary.Add, so a
            // second initialization of the same instance throws on the first repeated key.
            SetCommunicationObjects();
            // Processors are created before the state refresh, so the transmit PDOs that
            // MakeDeviceStateCurrent requests already have handlers to update the cache and raise
            // events.
            InitializeTransmitPdoProcessing();

            this.MakeDeviceStateCurrent();
            // Reached only if MakeDeviceStateCurrent returns normally. When its PDO wait fails,
            // its ApplicationException propagates and the Initialized state is never set.
            SetHardwareDeviceState(Instrument.Interfaces.Component.HardwareDeviceState.Initialized); 
        }

        /// <summary>
        /// Writes the digital input global interrupt enable.
        /// </summary>
        /// <param name="enableGlobalInterrupt">if set to <c>true</c> [enable global interrupt].</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void DigitalInputSetGlobalInterruptEnable(bool enableGlobalInterrupt) 
        {
            // Tests the 8-bit digital input feature set. GetSupportedDigitalInput8Features adds
            // GlobalInterrupt when both the 0x6000 array and the 0x6005 object are non-null.
            // DigitalInputFeatures8 throws KeyNotFoundException if MakeDeviceStateCurrent has not
            // filled the dictionary yet.
            if ((DigitalInputFeatures8 & DigitalInputFeatures.GlobalInterrupt) ==
                DigitalInputFeatures.GlobalInterrupt)
            {
                // The global interrupt object is one object for the whole device, found by its
                // profile constant whatever the module offset.
                DictionaryObject dictionaryObject = profileObjects[DigitalInputGlobalInterruptProfileIndex];
                // Addressed by dictionary index alone, with no sub-index, unlike the per-channel
                // arrays that go through GetCommunicationObjectByIndex.
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The flag is encoded as a single byte: true becomes 1 and false becomes 0.
                byte enableValue = (byte)(enableGlobalInterrupt ? 1 : 0);
                SetDeviceDictionaryValue(communicationVarObject, enableValue);
            }
            else
            {
                // NodeId is formatted as uppercase hex, so node 26 appears as 0x1A in the message.
                string message = String.Format("The DS401 device (0x{0}) does not support the digital global interrupt enable feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Reads the digital input global interrupt enable.
        /// </summary>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        /// <returns>On or Off</returns>
        public bool DigitalInputReadGlobalInterruptEnable() 
        {
            if ((DigitalInputFeatures8 & DigitalInputFeatures.GlobalInterrupt) ==
                DigitalInputFeatures.GlobalInterrupt)
            {
                // Uses the same object and feature test as the setter, so a value written there is
                // read back from the same entry.
                DictionaryObject dictionaryObject = profileObjects[DigitalInputGlobalInterruptProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Any non-zero byte counts as enabled; a device value of 2 returns true, and only
                // 0 returns false.
                byte enableValue = GetDeviceDictionaryByte(communicationVarObject);
                if (enableValue != 0)
                {
                    return true;
                }
                return false;
            }
            else
            {
                // Same message as the setter, so a caller cannot tell from the text whether the
                // read or the write was refused.
                string message = String.Format("The DS401 device (0x{0}) does not support the digital global interrupt enable feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        ///<summary>
        ///Reads the digital input.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns>The digital input channel value.</returns>
        [CLSCompliant(false)]
        public byte DigitalInputRead8(byte channel)
        {
            // The function flag is tested before the channel, so a device without digital inputs
            // reports the unsupported feature rather than a range error, even though its count
            // would also be 0.
            if ((IOFunctions & IOFunctions.DigitalInput) != IOFunctions.DigitalInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support digital inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // Only a channel above the cached count is rejected. With NumberOfDigitalInputs8 = 4,
            // channel 4 passes and channel 5 throws. The count comes from MakeDeviceStateCurrent,
            // so it is 0 until that has run.
            if (NumberOfDigitalInputs8 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital input channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[DigitalInput8ProfileIndex];
            // The stored entry may be null, or an object other than an array, in a configuration
            // without 0x6000. The as-cast turns both into null, so the method throws a range error
            // instead of an invalid cast or a null reference.
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital input channel index is not supported by the device configuration.");
            }
            // Sub-element 0 holds the count that MakeDeviceStateCurrent reads, so channel n is
            // taken from position n. Its index and sub-index then locate the communication object
            // that carries the device value.
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // The value is fetched from the device dictionary through the base helper, not from
            // currentDigitalInputs8.
            byte input = GetDeviceDictionaryByte(communicationVarObject);
            // Passing the fresh value through OnDigitalInput8Changed updates the cache and raises
            // DigitalInput8Changed when the value differs, so a polled read and a received PDO
            // notify subscribers the same way. The cache index is channel - 1, so the cache must
            // already have been sized by MakeDeviceStateCurrent.
            OnDigitalInput8Changed(new DigitalInput8ChangedEventArgs(channel, input));
            return input;
        }

        ///<summary>
        ///Reads the digital input.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns>The digital input channel value.</returns>
        [CLSCompliant(false)]
        public UInt16 DigitalInputRead16(byte channel)
        {
            // Same gate as the 8-bit read. There is one DigitalInput flag for all widths; only the
            // count checked next differs.
            if ((IOFunctions & IOFunctions.DigitalInput) != IOFunctions.DigitalInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support digital inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // Checked against the 16-bit count, which is 0 unless 0x6100 was present as an array
            // when MakeDeviceStateCurrent ran.
            if (NumberOfDigitalInputs16 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital input channel index is too large.");
            }

            // Looks up the 16-bit input array by its base constant; the module offset was already
            // applied when profileObjects was filled.
            DictionaryObject dictionaryObject = profileObjects[DigitalInput16ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital input channel index is not supported by the device configuration.");
            }
            // Position n in SubElements is channel n, since position 0 holds the count.
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Unlike the 8-bit read, this value is neither cached nor raised as an event.
            UInt16 input = GetDeviceDictionaryUInt16(communicationVarObject);
            return input;
        }

        ///<summary>
        ///Reads the digital input.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns>The digital input channel value.</returns>
        [CLSCompliant(false)]
        public UInt32 DigitalInputRead32(byte channel)
        {
            // Gated by the same DigitalInput flag as the 8-bit and 16-bit reads.
            if ((IOFunctions & IOFunctions.DigitalInput) != IOFunctions.DigitalInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support digital inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6120, parsed into numberOfDigitalInputs32.
            if (NumberOfDigitalInputs32 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital input channel index is too large.");
            }

            // A configuration lacking the 0x6120 array fails the as-cast below and is reported as
            // an unsupported channel.
            DictionaryObject dictionaryObject = profileObjects[DigitalInput32ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital input channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Returned as read, without caching or a change event.
            UInt32 input = GetDeviceDictionaryUInt32(communicationVarObject);
            return input;
        }

        ///<summary>
        ///Reads the digital output.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public byte DigitalOutputRead8(byte channel)
        {
            // Output reads need the DigitalOutput flag, so a device with inputs only throws
            // DeviceProfileFeatureNotSupportedException here.
            if ((IOFunctions & IOFunctions.DigitalOutput) != IOFunctions.DigitalOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the digital outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // Rejects channels above NumberOfDigitalOutputs8. DigitalOutputWriteBit and
            // DigitalOutputReadBit rely on this check for the byte numbers they compute from bit
            // numbers.
            if (NumberOfDigitalOutputs8 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is too large.");
            }

            // Each sub-element of 0x6200 holds one byte of outputs. The value returned is whatever
            // the device dictionary holds for that byte when the read happens.
            DictionaryObject dictionaryObject = profileObjects[DigitalOutput8ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read through the base helper on every call; the class keeps no local copy of output
            // state.
            byte output = GetDeviceDictionaryByte(communicationVarObject);
            return output;
        }

        ///<summary>
        ///Writes the digital output.
        ///</summary>
        ///<param name="channel"></param>
        ///<param name="value"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        [CLSCompliant(false)]
        public void DigitalOutputWrite8(byte channel, byte value)
        {
            // Validation matches DigitalOutputRead8, so a write is attempted only on a channel the
            // read path would also accept.
            if ((IOFunctions & IOFunctions.DigitalOutput) != IOFunctions.DigitalOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the digital outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            if (NumberOfDigitalOutputs8 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is too large."); 
            }

            // If the configuration has no array at 0x6200, the as-cast fails and the channel is
            // reported as unsupported by the configuration.
            DictionaryObject dictionaryObject = profileObjects[DigitalOutput8ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // The value is written as given; the method neither reads it back nor checks that the
            // device took it.
            SetDeviceDictionaryValue(communicationVarObject, value);
        }

        ///<summary>
        ///Reads the digital output.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public UInt16 DigitalOutputRead16(byte channel)
        {
            // 16-bit outputs share the DigitalOutput flag with the 8-bit and 32-bit forms; only
            // the count and the array differ.
            if ((IOFunctions & IOFunctions.DigitalOutput) != IOFunctions.DigitalOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the digital outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6300.
            if (NumberOfDigitalOutputs16 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is too large."); 
            }

            DictionaryObject dictionaryObject = profileObjects[DigitalOutput16ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is not supported by the device configuration."); 
            }
            // Channel n is position n in SubElements, after the count held at position 0.
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Returned as read; no cache is kept for output values.
            UInt16 output = GetDeviceDictionaryUInt16(communicationVarObject);
            return output;
        }

        ///<summary>
        ///Writes the digital output.
        ///</summary>
        ///<param name="channel"></param>
        ///<param name="value"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        [CLSCompliant(false)]
        public void DigitalOutputWrite16(byte channel, UInt16 value)
        {
            // Same checks as the 16-bit read, in the same order: function flag, channel count,
            // then array presence.
            if ((IOFunctions & IOFunctions.DigitalOutput) != IOFunctions.DigitalOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the digital outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            if (NumberOfDigitalOutputs16 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is too large."); 
            }

            DictionaryObject dictionaryObject = profileObjects[DigitalOutput16ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is not supported by the device configuration."); 
            }
            // The sub-element's index and sub-index locate the communication object that receives
            // the UInt16.
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            SetDeviceDictionaryValue(communicationVarObject, value);
        }

        ///<summary>
        ///Reads the digital output.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public UInt32 DigitalOutputRead32(byte channel)
        {
            // 32-bit outputs are gated by the same DigitalOutput flag.
            if ((IOFunctions & IOFunctions.DigitalOutput) != IOFunctions.DigitalOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the digital outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6320, parsed as a byte, so no more than 255
            // channels can pass.
            if (NumberOfDigitalOutputs32 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is too large."); 
            }

            DictionaryObject dictionaryObject = profileObjects[DigitalOutput32ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read fresh from the device dictionary on each call.
            UInt32 output = GetDeviceDictionaryUInt32(communicationVarObject);
            return output;
        }

        ///<summary>
        ///Writes the digital output.
        ///</summary>
        ///<param name="channel"></param>
        ///<param name="value"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        [CLSCompliant(false)]
        public void DigitalOutputWrite32(byte channel, UInt32 value)
        {
            // Same gate and checks as DigitalOutputRead32, so reading and writing a 32-bit channel
            // accept the same channel numbers.
            if ((IOFunctions & IOFunctions.DigitalOutput) != IOFunctions.DigitalOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the digital outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            if (NumberOfDigitalOutputs32 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is too large."); 
            }

            DictionaryObject dictionaryObject = profileObjects[DigitalOutput32ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified digital output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Writes the UInt32 to the resolved sub-entry without reading it back.
            SetDeviceDictionaryValue(communicationVarObject, value);
        }

        ///<summary>
        ///Reads the analog input.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public SByte AnalogInputRead8(byte channel)
        {
            // Analog reads require the AnalogInput flag from the device type's profile
            // information.
            if ((IOFunctions & IOFunctions.AnalogInput) != IOFunctions.AnalogInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support analog inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6400, parsed as a byte in
            // MakeDeviceStateCurrent.
            if (NumberOfAnalogInputs8 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is too large.");
            }

            // The 8-bit analog input array is looked up by its base constant; a missing or
            // non-array entry fails the cast below.
            DictionaryObject dictionaryObject = profileObjects[AnalogInput8ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // 8-bit analog values are read as signed bytes, unlike the unsigned 8-bit digital
            // values.
            SByte input = GetDeviceDictionarySByte(communicationVarObject);
            return input;
        }

        ///<summary>
        ///Reads the analog input.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public Int16 AnalogInputRead16(byte channel)
        {
            if ((IOFunctions & IOFunctions.AnalogInput) != IOFunctions.AnalogInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support analog inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6401, set only when the AnalogInput flag is
            // present.
            if (NumberOfAnalogInputs16 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogInput16ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read as a signed 16-bit value.
            Int16 input = GetDeviceDictionaryInt16(communicationVarObject);
            // Unlike the other analog reads, a polled 16-bit value is raised through
            // OnAnalogInput16Changed, and that raises the event on every read, not only on a
            // change.
            OnAnalogInput16Changed(new AnalogInput16ChangedEventArgs(channel, input));
            return input;
        }

        ///<summary>
        ///Reads the analog input.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public Int32 AnalogInputRead32(byte channel)
        {
            if ((IOFunctions & IOFunctions.AnalogInput) != IOFunctions.AnalogInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support analog inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6402.
            if (NumberOfAnalogInputs32 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogInput32ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read as a signed 32-bit value and returned without caching.
            Int32 input = GetDeviceDictionaryInt32(communicationVarObject);
            return input;
        }

        ///<summary>
        ///Reads the analog input.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public Single AnalogInputReadFloat(byte channel)
        {
            if ((IOFunctions & IOFunctions.AnalogInput) != IOFunctions.AnalogInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support analog inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // Float inputs have their own count from 0x6403, separate from the integer counts, so
            // a device may offer float channels without integer ones.
            if (NumberOfAnalogInputsFloat < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogInputFloatProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog input channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read as a single-precision float from the resolved sub-entry.
            Single input = GetDeviceDictionarySingle(communicationVarObject);
            return input;
        }

        /// <summary>
        /// Analogs the input set offset float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogInputSetOffsetFloat(byte channel, float offset)
        {
            // Tested against the feature set stored for the Float access type.
            // GetSupportedAnalogInputFloatFeatures includes OffsetFloat only when both the 0x6403
            // array and the 0x642E object are non-null.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.OffsetFloat) ==
                AnalogInputFeatures.OffsetFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputOffsetFloatProfileIndex];
                // Addressed by dictionary index alone, without a sub-index.
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The float is written as given; no range check is applied.
                SetDeviceDictionaryValue(communicationVarObject, offset);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog offset float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message); 
            }
        }

        /// <summary>
        /// Analogs the input read offset float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public float AnalogInputReadOffsetFloat(byte channel)
        {
            // Same feature test as the setter, so a configuration without 0x642E refuses both
            // directions.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.OffsetFloat) ==
                AnalogInputFeatures.OffsetFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputOffsetFloatProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a single-precision float from the same entry the setter writes.
                float offset = GetDeviceDictionarySingle(communicationVarObject);
                return offset;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog offset float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message); 
            }
        }

        /// <summary>
        /// Analogs the input set offset integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogInputSetOffsetInteger(byte channel, int offset)
        {
            // OffsetInteger is taken from the Float access type's set. When 0x6403 is present,
            // that set carries every analog input feature object found, including the integer
            // offset at 0x6431.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.OffsetInteger) ==
                AnalogInputFeatures.OffsetInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputOffsetIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The int is written to the entry found by index alone.
                SetDeviceDictionaryValue(communicationVarObject, offset);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog offset integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message); 
            }
        }

        /// <summary>
        /// Analogs the input read offset integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public int AnalogInputReadOffsetInteger(byte channel)
        {
            // Same test as the integer offset setter, against the Float access type's set.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.OffsetInteger) ==
                AnalogInputFeatures.OffsetInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputOffsetIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a signed 32-bit value.
                int offset = GetDeviceDictionaryInt32(communicationVarObject);
                return offset;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog offset integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message); 
            }
        }

        /// <summary>
        /// Analogs the input set scaling float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="scaling">The scaling.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogInputSetScalingFloat(byte channel, float scaling)
        {
            // ScalingFloat is present in the set when the 0x642F object exists alongside the float
            // input array 0x6403.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.ScalingFloat) ==
                AnalogInputFeatures.ScalingFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputScalingFloatProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Written as given; the device entry receives the float unchanged.
                SetDeviceDictionaryValue(communicationVarObject, scaling);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog scaling float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the input read scaling float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public float AnalogInputReadScalingFloat(byte channel)
        {
            // Same feature test as AnalogInputSetScalingFloat.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.ScalingFloat) ==
                AnalogInputFeatures.ScalingFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputScalingFloatProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a single-precision float from the scaling entry.
                float scaling = GetDeviceDictionarySingle(communicationVarObject);
                return scaling;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog scaling float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the input set scaling integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="scaling">The scaling.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogInputSetScalingInteger(byte channel, int scaling)
        {
            // ScalingInteger comes from the Float access type's set, which includes the 0x6432
            // object whenever 0x6403 exists.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.ScalingInteger) ==
                AnalogInputFeatures.ScalingInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputScalingIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The int is written to the entry found by index alone.
                SetDeviceDictionaryValue(communicationVarObject, scaling);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog scaling integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the input read scaling integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public int AnalogInputReadScalingInteger(byte channel)
        {
            // Same feature test as the integer scaling setter.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.ScalingInteger) ==
                AnalogInputFeatures.ScalingInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputScalingIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a signed 32-bit value from the same entry the setter writes.
                int scaling = GetDeviceDictionaryInt32(communicationVarObject);
                return scaling;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog scaling integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the input set SI unit.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="unit">The unit.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogInputSetSIUnit(byte channel, SIUnit unit)
        {
            // Requires the SIUnit flag, which is set when 0x6430 exists alongside the float input
            // array.
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.SIUnit) ==
                AnalogInputFeatures.SIUnit)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputSIUnitProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // 0xFF masks the low 8 bits of the value currently stored on the device.
                byte readOnlyBits = 0xFF;
                // The current value is read first, so setting a unit costs one read before the
                // write.
                int existingValue = GetDeviceDictionaryInt32(communicationVarObject);
                // An existing value of 0x12345678 gives 0x78, which is copied into the new unit's
                // ReservedBits. The low byte stored on the device is thus kept rather than taken
                // from the caller's unit.
                int bitsToSendToDevice = existingValue & readOnlyBits;
                unit.ReservedBits = (byte)bitsToSendToDevice;
                // The unit's full Value, including the carried-over low byte, is written back as
                // one value.
                SetDeviceDictionaryValue(communicationVarObject, unit.Value);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog input SI Unit feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message); 
            }
        }

        /// <summary>
        /// Reads the analog input SI unit.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public SIUnit AnalogInputReadSIUnit(byte channel)
        {
            if ((AnalogInputFeaturesFloat & AnalogInputFeatures.SIUnit) ==
                AnalogInputFeatures.SIUnit)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogInputSIUnitProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The raw 32-bit value is wrapped in an SIUnit with no further checks.
                int value = GetDeviceDictionaryInt32(communicationVarObject);
                return new SIUnit(value); 
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog input SI Unit feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        ///<summary>
        ///Reads the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public SByte AnalogOutputRead8(byte channel)
        {
            // Analog output reads need the AnalogOutput flag.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6410.
            if (NumberOfAnalogOutputs8 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutput8ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read as a signed byte, matching the signed value AnalogOutputWrite8 accepts.
            SByte output = GetDeviceDictionarySByte(communicationVarObject);
            return output;
        }

        ///<summary>
        ///Writes the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<param name="value"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        [CLSCompliant(false)]
        public void AnalogOutputWrite8(byte channel, SByte value)
        {
            // Same checks as AnalogOutputRead8, so both paths accept the same channels.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The count check runs before the array lookup, so an over-large channel is reported
            // as too large even if the array is missing.
            if (NumberOfAnalogOutputs8 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutput8ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // The signed byte is written to the resolved sub-entry without being read back.
            SetDeviceDictionaryValue(communicationVarObject, value);
        }

        ///<summary>
        ///Reads the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public Int16 AnalogOutputRead16(byte channel)
        {
            // 16-bit analog outputs share the AnalogOutput flag with the other widths.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6411.
            if (NumberOfAnalogOutputs16 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutput16ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read as a signed 16-bit value; no output cache exists.
            Int16 output = GetDeviceDictionaryInt16(communicationVarObject);
            return output;
        }

        ///<summary>
        ///Writes the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<param name="value"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        [CLSCompliant(false)]
        public void AnalogOutputWrite16(byte channel, Int16 value)
        {
            // Same gate and checks as AnalogOutputRead16.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            if (NumberOfAnalogOutputs16 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutput16ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // The Int16 is written as given.
            SetDeviceDictionaryValue(communicationVarObject, value);
        }

        ///<summary>
        ///Reads the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public Int32 AnalogOutputRead32(byte channel)
        {
            // 32-bit analog outputs use the same flag.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // The bound comes from sub-element 0 of 0x6412.
            if (NumberOfAnalogOutputs32 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutput32ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read as a signed 32-bit value.
            Int32 output = GetDeviceDictionaryInt32(communicationVarObject);
            return output;
        }

        ///<summary>
        ///Writes the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<param name="value"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        [CLSCompliant(false)]
        public void AnalogOutputWrite32(byte channel, Int32 value)
        {
            // Same checks as AnalogOutputRead32, in the same order.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            if (NumberOfAnalogOutputs32 < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutput32ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // The Int32 is written to the resolved sub-entry without being read back.
            SetDeviceDictionaryValue(communicationVarObject, value);
        }

        ///<summary>
        ///Reads the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        ///<returns></returns>
        [CLSCompliant(false)]
        public Single AnalogOutputReadFloat(byte channel)
        {
            // Float outputs are gated by the same AnalogOutput flag.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // Float outputs have their own count from 0x6413, independent of the integer output
            // counts.
            if (NumberOfAnalogOutputsFloat < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutputFloatProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration.");
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // Read as a single-precision float.
            Single output = GetDeviceDictionarySingle(communicationVarObject);
            return output;
        }

        ///<summary>
        ///Writes the analog output.
        ///</summary>
        ///<param name="channel"></param>
        ///<param name="value"></param>
        ///<exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        [CLSCompliant(false)]
        public void AnalogOutputWriteFloat(byte channel, Single value)
        {
            // Same checks as AnalogOutputReadFloat.
            if ((IOFunctions & IOFunctions.AnalogOutput) != IOFunctions.AnalogOutput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog outputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            if (NumberOfAnalogOutputsFloat < channel)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[AnalogOutputFloatProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            if (arrayObject == null)
            {
                throw new ArgumentOutOfRangeException("channel", channel, "The specified analog output channel index is not supported by the device configuration."); 
            }
            VarObject varObject = arrayObject.SubElements[channel];
            CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
            // The float is written as given; no range check is applied.
            SetDeviceDictionaryValue(communicationVarObject, value);
        }

        /// <summary>
        /// Analogs the output set offset float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogOutputSetOffsetFloat(byte channel, float offset)
        {
            // Uses the Float access type's output set. GetSupportedAnalogOutputFloatFeatures fills
            // it with every analog output feature object found once 0x6413 is present.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.OffsetFloat) ==
                AnalogOutputFeatures.OffsetFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputOffsetFloatProfileIndex];
                // Addressed by dictionary index alone, without a sub-index.
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The offset is written without being read back.
                SetDeviceDictionaryValue(communicationVarObject, offset);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output offset float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output read offset float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public float AnalogOutputReadOffsetFloat(byte channel)
        {
            // Same test as AnalogOutputSetOffsetFloat.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.OffsetFloat) ==
                AnalogOutputFeatures.OffsetFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputOffsetFloatProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a single-precision float from the same entry the setter writes.
                float offset = GetDeviceDictionarySingle(communicationVarObject);
                return offset;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output offset float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output set offset integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogOutputSetOffsetInteger(byte channel, int offset)
        {
            // OffsetInteger is taken from the Float access type's output set, which includes the
            // 0x6446 object when the float output array exists.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.OffsetInteger) ==
                AnalogOutputFeatures.OffsetInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputOffsetIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The int is written as given.
                SetDeviceDictionaryValue(communicationVarObject, offset);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output offset integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output read offset integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public int AnalogOutputReadOffsetInteger(byte channel)
        {
            // Same test as the integer offset setter.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.OffsetInteger) ==
                AnalogOutputFeatures.OffsetInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputOffsetIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a signed 32-bit value.
                int offset = GetDeviceDictionaryInt32(communicationVarObject);
                return offset;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output offset integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output set scaling float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="scaling">The scaling.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogOutputSetScalingFloat(byte channel, float scaling)
        {
            // ScalingFloat is present when 0x6442 exists alongside the float output array.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.ScalingFloat) ==
                AnalogOutputFeatures.ScalingFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputScalingFloatProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The scaling is written without being read back.
                SetDeviceDictionaryValue(communicationVarObject, scaling);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output scaling float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output read scaling float.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public float AnalogOutputReadScalingFloat(byte channel)
        {
            // Same test as AnalogOutputSetScalingFloat.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.ScalingFloat) ==
                AnalogOutputFeatures.ScalingFloat)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputScalingFloatProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a single-precision float.
                float scaling = GetDeviceDictionarySingle(communicationVarObject);
                return scaling;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output scaling float feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output set scaling integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="scaling">The scaling.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogOutputSetScalingInteger(byte channel, int scaling)
        {
            // ScalingInteger comes from the Float access type's output set, which includes 0x6447
            // when 0x6413 exists.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.ScalingInteger) ==
                AnalogOutputFeatures.ScalingInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputScalingIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The int is written as given.
                SetDeviceDictionaryValue(communicationVarObject, scaling);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output scaling integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output read scaling integer.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public int AnalogOutputReadScalingInteger(byte channel)
        {
            // Same test as AnalogOutputSetScalingInteger.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.ScalingInteger) ==
                AnalogOutputFeatures.ScalingInteger)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputScalingIntegerProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Read as a signed 32-bit value.
                int scaling = GetDeviceDictionaryInt32(communicationVarObject);
                return scaling;
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output scaling integer feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Analogs the output set SI unit.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="unit">The unit.</param>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public void AnalogOutputSetSIUnit(byte channel, SIUnit unit)
        {
            // Requires the SIUnit output flag, set when 0x6450 exists alongside the float output
            // array.
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.SIUnit) ==
                AnalogOutputFeatures.SIUnit)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputSIUnitProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // Same masking as the input SI unit setter: 0xFF keeps the low 8 bits of the
                // current value.
                byte readOnlyBits = 0xFF;
                // The current value is read before the write so its low byte can be carried over.
                int existingValue = GetDeviceDictionaryInt32(communicationVarObject);
                // An existing value of 0x00AB12CD gives 0xCD, which becomes the new unit's
                // ReservedBits.
                int bitsToSendToDevice = existingValue & readOnlyBits;
                unit.ReservedBits = (byte)bitsToSendToDevice;
                // The combined value is written in one call.
                SetDeviceDictionaryValue(communicationVarObject, unit.Value);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output SI Unit feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Reads the analog output SI unit.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        /// <exception cref="T:Ellalin.Metrology.Can.DS301.DeviceProfileFeatureNotSupportedException"></exception>
        public SIUnit AnalogOutputReadSIUnit(byte channel)
        {
            if ((AnalogOutputFeaturesFloat & AnalogOutputFeatures.SIUnit) ==
                AnalogOutputFeatures.SIUnit)
            {
                DictionaryObject dictionaryObject = profileObjects[AnalogOutputSIUnitProfileIndex];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects[dictionaryObject.Index];
                // The raw value is wrapped in an SIUnit with no further checks.
                int value = GetDeviceDictionaryInt32(communicationVarObject);
                return new SIUnit(value);
            }
            else
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the analog output SI Unit feature.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
        }

        /// <summary>
        /// Updates the device state parameters.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            // Counts are zeroed and feature dictionaries emptied first. The dictionaries are
            // filled with Add below, which would throw on keys left from an earlier call, and a
            // count whose function is absent must read 0.
            this.ClearStateVariables();
            
            // Counts are read only for functions named in IOFunctions. Each width's count is
            // sub-element 0 of its profile array parsed as a byte, so it is at most 255.
            if ((IOFunctions & IOFunctions.DigitalInput) == IOFunctions.DigitalInput)
            {
                // After SetCommunicationObjects every profile constant is a key, so this lookup
                // itself does not throw. The as-cast yields null when the stored object is null or
                // not an array, and the count then stays 0.
                ArrayObject arrayObject = profileObjects[DigitalInput8ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    // The count is parsed from sub-element 0's ParameterValue, not fetched with a
                    // GetDeviceDictionary call.
                    numberOfDigitalInputs8 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                // Same pattern for the 16-bit inputs: the count at 0x6100 sub-element 0, or 0 when
                // absent.
                arrayObject = profileObjects[DigitalInput16ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfDigitalInputs16 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[DigitalInput32ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfDigitalInputs32 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }
            }

            // Output counts follow the same pattern under the DigitalOutput flag.
            if ((IOFunctions & IOFunctions.DigitalOutput) == IOFunctions.DigitalOutput)
            {
                ArrayObject arrayObject = profileObjects[DigitalOutput8ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfDigitalOutputs8 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[DigitalOutput16ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfDigitalOutputs16 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[DigitalOutput32ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfDigitalOutputs32 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }
            }

            // Analog input counts for all four widths, including the float array, are read only
            // under the AnalogInput flag.
            if ((IOFunctions & IOFunctions.AnalogInput) == IOFunctions.AnalogInput)
            {
                ArrayObject arrayObject = profileObjects[AnalogInput8ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogInputs8 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[AnalogInput16ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogInputs16 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[AnalogInput32ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogInputs32 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[AnalogInputFloatProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogInputsFloat = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }
            }

            // Analog output counts are read only under the AnalogOutput flag, with the float array
            // counted separately.
            if ((IOFunctions & IOFunctions.AnalogOutput) == IOFunctions.AnalogOutput)
            {
                ArrayObject arrayObject = profileObjects[AnalogOutput8ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogOutputs8 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[AnalogOutput16ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogOutputs16 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[AnalogOutput32ProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogOutputs32 = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }

                arrayObject = profileObjects[AnalogOutputFloatProfileIndex] as ArrayObject;
                if (arrayObject != null)
                {
                    numberOfAnalogOutputsFloat = DictionaryEntryConverter.ParseByte(arrayObject.SubElements[0].ParameterValue);
                }
            }

            // Feature sets are computed for every width whatever IOFunctions says; they depend
            // only on which profile objects are non-null.
            digitalInputFeatures.Add(DigitalIOAccessType.Unsigned8, GetSupportedDigitalInput8Features());
            digitalInputFeatures.Add(DigitalIOAccessType.Unsigned16, GetSupportedDigitalInput16Features());
            digitalInputFeatures.Add(DigitalIOAccessType.Unsigned32, GetSupportedDigitalInput32Features());
            digitalOutputFeatures.Add(DigitalIOAccessType.Unsigned8, GetSupportedDigitalOutput8Features());
            digitalOutputFeatures.Add(DigitalIOAccessType.Unsigned16, GetSupportedDigitalOutput16Features());
            digitalOutputFeatures.Add(DigitalIOAccessType.Unsigned32, GetSupportedDigitalOutput32Features());
            // Analog features go through the access-type switch, which calls one probe per width.
            // Each probe includes the shared feature objects only when that width's value array
            // exists.
            analogInputFeatures.Add(AnalogIOAccessType.Integer8, this.GetSupportedAnalogInputFeatures(AnalogIOAccessType.Integer8));
            analogInputFeatures.Add(AnalogIOAccessType.Integer16, this.GetSupportedAnalogInputFeatures(AnalogIOAccessType.Integer16));
            analogInputFeatures.Add(AnalogIOAccessType.Integer32, this.GetSupportedAnalogInputFeatures(AnalogIOAccessType.Integer32));
            analogInputFeatures.Add(AnalogIOAccessType.Float, this.GetSupportedAnalogInputFeatures(AnalogIOAccessType.Float));
            analogOutputFeatures.Add(AnalogIOAccessType.Integer8, this.GetSupportedAnalogOutputFeatures(AnalogIOAccessType.Integer8));
            analogOutputFeatures.Add(AnalogIOAccessType.Integer16, this.GetSupportedAnalogOutputFeatures(AnalogIOAccessType.Integer16));
            analogOutputFeatures.Add(AnalogIOAccessType.Integer32, this.GetSupportedAnalogOutputFeatures(AnalogIOAccessType.Integer32));
            analogOutputFeatures.Add(AnalogIOAccessType.Float, this.GetSupportedAnalogOutputFeatures(AnalogIOAccessType.Float));
            // The cache is resized to the new count and rebound to the indexer, and earlier cached
            // values are dropped. The new array is all zeros, so the next PDO or read for a
            // channel raises DigitalInput8Changed unless its value is 0.
            currentDigitalInputs8 = new byte[NumberOfDigitalInputs8];
            digitalInputs8ArrayIndexer.SetArray(currentDigitalInputs8);

            // Signals are cleared before the request, so the wait that follows is not met by
            // signals left from earlier traffic.
            this.ClearAllDataProcessorSignals();
            this.RequestAllTransmitPDOs();
            // As the requested PDOs arrive, the processors built by
            // InitializeTransmitPdoProcessing update the cache and raise events. A false result
            // aborts with ApplicationException after the counts and features have already been
            // updated.
            bool success = this.WaitAllPdoDataProcessed(1000);
            if (!success)
            {
                throw new ApplicationException("MakeDeviceStateCurrent unable to update status.");
            }
        }

        /// <summary>
        /// Verifies the device configuration.
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
            // For a multiple-device module the offset is the module number times 2048. Module 1
            // gives 2048 (0x800), so the 8-bit digital input array is checked at 0x6000 + 0x800 =
            // 0x6800. The setter limits module numbers to 0 through 7.
            int profileOffset = 0;
            if (this.CommunicationProfile.DeviceType.IsMultipleDeviceModule)
            {
                profileOffset = this.MultipleDeviceProfileModuleNumber * 2048;
            }
            // Only the 8-bit digital input and output arrays are verified, and each only when the
            // device reports that function.
            if ((ioFunctions & IOFunctions.DigitalInput) == IOFunctions.DigitalInput)
            {
                VerifyCommunicationVarObject(DigitalInput8ProfileIndex + profileOffset);
            }
            if ((ioFunctions & IOFunctions.DigitalOutput) == IOFunctions.DigitalOutput)
            {
                VerifyCommunicationVarObject(DigitalOutput8ProfileIndex + profileOffset);
            }
        }

        /// <summary>
        /// Registers the PDO events.
        /// </summary>
        protected override void RegisterPdoEvents()
        {
            // Registers every enabled transmit PDO map with the data processor framework; see
            // RegisterTrasmitPdos.
            RegisterTrasmitPdos();
        }

        /// <summary>
        /// Raises the digital input 8 changed.
        /// </summary>
        /// <param name="e">The <see cref="DigitalInput8ChangedEventArgs"/>.</param>
        protected void OnDigitalInput8Changed(DigitalInput8ChangedEventArgs e)
        {
            // Channel n is stored in slot n - 1, so a value 0x05 for sub-index 3 lands in slot 2.
            // The event fires only when the stored value differs, so repeated identical PDOs or
            // reads stay silent. Channel 0, or a channel past the cache length, throws
            // IndexOutOfRangeException, and before MakeDeviceStateCurrent the cache is empty.
            if (currentDigitalInputs8[e.Channel - 1] != e.Input)
            {
                // The cache is updated before subscribers are notified, so it already holds
                // e.Input when handlers run.
                currentDigitalInputs8[e.Channel - 1] = e.Input;
                if (DigitalInput8Changed != null)
                {
                    DigitalInput8Changed(this, e);
                }
            }
        }

        /// <summary>
        /// Raises the analog input 16 changed.
        /// </summary>
        /// <param name="e">The <see cref="AnalogInput16ChangedEventArgs"/>.</param>
        protected void OnAnalogInput16Changed(AnalogInput16ChangedEventArgs e)
        {
            // There is no cache or comparison here: every polled 16-bit read and every received
            // PDO raises AnalogInput16Changed, even when the value is unchanged.
            if (AnalogInput16Changed != null)
            {
                    AnalogInput16Changed(this, e); 
            }
        }

        /// <summary>
        /// Registers the CAN emcy events.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
            // Overrides the base registration with no action, so this class subscribes to no
            // emergency messages.
            return;
        }

        /// <summary>
        /// Rebuilds the list of transmit PDO processors from the dictionary's TPDO maps. Each
        /// mapped object matching the 8-bit digital input array or the 16-bit analog input array,
        /// at base index plus module offset, gets a processor that routes its data to the matching
        /// receive handler.
        /// </summary>
        void InitializeTransmitPdoProcessing()
        {
            // Clearing first makes the list reflect only the maps present now.
            InnerTransmitPdoDataProcessors.Clear();

            PdoDataProcessor pdoDataProcessor;
            foreach (PdoMap pdoMap in Dictionary.TransmitPdoMaps)
            {
                // The candidate is reset once per map. Within a map it keeps the last processor
                // created, and the Contains test stops that same processor from being added again
                // as the remaining mapped objects are scanned.
                pdoDataProcessor = null;
                // Disabled maps are skipped entirely, matching the filter in RegisterTrasmitPdos.
                if (pdoMap.IsEnabled)
                {
                    PdoVarObjectCollection pdoVarObjectCollection = pdoMap.PdoVarObjects;
                    foreach (var pdoVarObject in pdoVarObjectCollection)
                    {
                        // Mapped objects are matched by index only, with the module offset added;
                        // for offset 0x800 the 8-bit digital input match is 0x6800. Each sub-index
                        // mapped from that array gets its own processor.
                        if (DigitalInput8ProfileIndex + MultipleDeviceProfileIndexOffset == pdoVarObject.MappedObject.Index)
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveDigitalInput8);
                        }
                        // Only 8-bit digital inputs and 16-bit analog inputs get processors; data
                        // mapped from any other profile object is not turned into events.
                        if (AnalogInput16ProfileIndex + MultipleDeviceProfileIndexOffset == pdoVarObject.MappedObject.Index)
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoVarObject, OnReceiveAnalogInput16);
                        }
                        if (pdoDataProcessor != null)
                        {
                            if (!InnerTransmitPdoDataProcessors.Contains(pdoDataProcessor))
                            {
                                InnerTransmitPdoDataProcessors.Add(pdoDataProcessor);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each profile object from the node's dictionary into profileObjects. It looks up
        /// each object at the base index plus MultipleDeviceProfileIndexOffset and stores it under
        /// the base index, so with offset 0x800 the object at 0x6805 is stored under 0x6005. Every
        /// index constant declared above gets an entry, which is why later lookups by these
        /// constants do not throw.
        /// </summary>
        void SetCommunicationObjects()
        {
            DictionaryObject dictObj;
            // The offset is read once, so all entries use the same module offset.
            int profileOffset = MultipleDeviceProfileIndexOffset;
            // Add throws ArgumentException on a repeated key, so this method can run only once per
            // instance; profileObjects is not cleared anywhere in the class.
            dictObj = Dictionary.DictionaryObjects[DigitalInputGlobalInterruptProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputGlobalInterruptProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInput8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInput8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputPolarity8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputPolarity8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputFilterConstant8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputFilterConstant8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskAny8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskAny8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskLowToHigh8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskLowToHigh8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskHighToLow8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskHighToLow8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInput16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInput16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputPolarity16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputPolarity16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputFilterConstant16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputFilterConstant16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskAny16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskAny16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskLowToHigh16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskLowToHigh16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskHighToLow16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskHighToLow16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInput32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInput32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputPolarity32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputPolarity32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputFilterConstant32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputFilterConstant32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskAny32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskAny32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskLowToHigh32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskLowToHigh32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalInputInterruptMaskHighToLow32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalInputInterruptMaskHighToLow32ProfileIndex, dictObj);
            // Digital output objects per width: the value array, then polarity, error mode and
            // error value.
            dictObj = Dictionary.DictionaryObjects[DigitalOutput8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutput8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputPolarity8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputPolarity8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputErrorMode8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputErrorMode8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputErrorValue8ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputErrorValue8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutput16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutput16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputPolarity16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputPolarity16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputErrorMode16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputErrorMode16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputErrorValue16ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputErrorValue16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutput32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutput32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputPolarity32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputPolarity32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputErrorMode32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputErrorMode32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[DigitalOutputErrorValue32ProfileIndex + profileOffset];
            profileObjects.Add(DigitalOutputErrorValue32ProfileIndex, dictObj);
            // Analog input objects: the four value arrays first, then interrupt, limit, delta,
            // offset, scaling and unit objects that the feature probes share across widths.
            dictObj = Dictionary.DictionaryObjects[AnalogInput8ProfileIndex + profileOffset];
            profileObjects.Add(AnalogInput8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInput16ProfileIndex + profileOffset];
            profileObjects.Add(AnalogInput16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInput32ProfileIndex + profileOffset];
            profileObjects.Add(AnalogInput32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptTriggerSelectionProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptTriggerSelectionProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptSourceProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptSourceProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputGlobalInterruptProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputGlobalInterruptProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptUpperLimitIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptUpperLimitIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptLowerLimitIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptLowerLimitIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptDeltaIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptDeltaIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptNegativeDeltaIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptNegativeDeltaIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptPositiveDeltaIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptPositiveDeltaIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptUpperLimitFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptUpperLimitFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptLowerLimitFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptLowerLimitFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptDeltaFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptDeltaFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptNegativeDeltaFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptNegativeDeltaFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputInterruptPositiveDeltaFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputInterruptPositiveDeltaFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputOffsetFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputOffsetFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputScalingFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputScalingFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputSIUnitProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputSIUnitProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputOffsetIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputOffsetIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogInputScalingIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogInputScalingIntegerProfileIndex, dictObj);
            // Analog output objects: the four value arrays, then offset, scaling, error mode,
            // error value and unit objects.
            dictObj = Dictionary.DictionaryObjects[AnalogOutput8ProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutput8ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutput16ProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutput16ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutput32ProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutput32ProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputOffsetFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputOffsetFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputScalingFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputScalingFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputErrorModeProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputErrorModeProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputErrorValueIntProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputErrorValueIntProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputErrorValueFloatProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputErrorValueFloatProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputOffsetIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputOffsetIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputScalingIntegerProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputScalingIntegerProfileIndex, dictObj);
            dictObj = Dictionary.DictionaryObjects[AnalogOutputSIUnitProfileIndex + profileOffset];
            profileObjects.Add(AnalogOutputSIUnitProfileIndex, dictObj);
        }

        /// <summary>
        /// Resets everything MakeDeviceStateCurrent derives: counts to 0, feature dictionaries
        /// emptied, and the digital input cache replaced by an empty array. profileObjects and
        /// ioFunctions are left untouched.
        /// </summary>
        void ClearStateVariables()
        {
            numberOfDigitalInputs8 = 0;
            numberOfDigitalInputs16 = 0;
            numberOfDigitalInputs32 = 0;
            numberOfDigitalOutputs8 = 0;
            numberOfDigitalOutputs16 = 0;
            numberOfDigitalOutputs32 = 0;
            numberOfAnalogInputs8 = 0;
            numberOfAnalogInputs16 = 0;
            numberOfAnalogInputs32 = 0;
            numberOfAnalogInputsFloat = 0;
            numberOfAnalogOutputs8 = 0;
            numberOfAnalogOutputs16 = 0;
            numberOfAnalogOutputs32 = 0;
            numberOfAnalogOutputsFloat = 0;
            digitalInputFeatures.Clear();
            digitalOutputFeatures.Clear();
            analogInputFeatures.Clear();
            analogOutputFeatures.Clear();
            // The indexer must be rebound to the new empty array. Until the cache is resized, any
            // indexer read throws, because the access handler finds a count of 0.
            currentDigitalInputs8 = new byte[0];
            digitalInputs8ArrayIndexer.SetArray(currentDigitalInputs8);
        }

        /// <summary>
        /// Registers the trasmit pd os.
        /// </summary>
        void RegisterTrasmitPdos()
        {
            // Each enabled map is registered by its COB-ID as a Pdo with 0 as the second argument;
            // disabled maps are skipped.
            foreach (PdoMap pdoMap in this.Dictionary.TransmitPdoMaps)
            {
                if (pdoMap.IsEnabled)
                {
                    this.RegisterPdoWithDataProcessorFramework(new Pdo(pdoMap.CobId, 0));
                }
            }
        }

        /// <summary>
        /// Handles received 8-bit digital input data. It extracts this mapped object's bytes from
        /// the PDO payload and, when any are returned, passes the first byte with the mapped
        /// sub-index as channel to OnDigitalInput8Changed. A null extraction result is ignored.
        /// </summary>
        void OnReceiveDigitalInput8(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // The mapped sub-index serves as the channel number, so sub-index 1 updates cache
                // slot 0.
                OnDigitalInput8Changed(new DigitalInput8ChangedEventArgs(e.Object.MappedObject.SubIndex, data[0]));
            }
        }
        /// <summary>
        /// Handles received 16-bit analog input data and forwards it as a change event with the
        /// mapped sub-index as channel; a null extraction result is ignored.
        /// </summary>
        void OnReceiveAnalogInput16(object sender, DataProcessorEventArgs e)
        {
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // BitConverter.ToInt16 reads the first two bytes in the host's byte order; on a
                // little-endian host {0x34, 0x12} becomes 0x1234 (4660). An extracted array
                // shorter than two bytes makes ToInt16 throw ArgumentException.
                OnAnalogInput16Changed(new AnalogInput16ChangedEventArgs(e.Object.MappedObject.SubIndex, BitConverter.ToInt16(data, 0)));
            }
        }

        /// <summary>
        /// Builds the 8-bit digital input feature flags from which profile objects are non-null. If
        /// the 0x6000 entry itself is null, no feature is reported even when related objects exist.
        /// </summary>
        DigitalInputFeatures GetSupportedDigitalInput8Features()
        {
            DigitalInputFeatures features = DigitalInputFeatures.None;
            if (profileObjects[DigitalInput8ProfileIndex] != null)
            {
                if (profileObjects[DigitalInputPolarity8ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.PolarityInput;
                }
                if (profileObjects[DigitalInputFilterConstant8ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.FilterConstant;
                }
                // The global interrupt object 0x6005 is shared by all widths, so each of the three
                // input probes reports GlobalInterrupt from the same entry.
                if (profileObjects[DigitalInputGlobalInterruptProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.GlobalInterrupt;
                }
                if (profileObjects[DigitalInputInterruptMaskAny8ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskAnyChange;
                }
                if (profileObjects[DigitalInputInterruptMaskLowToHigh8ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskLowToHigh;
                }
                if (profileObjects[DigitalInputInterruptMaskHighToLow8ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskHighToLow;
                }
            }
            return features;
        }

        /// <summary>
        /// Same probe for the 16-bit inputs, keyed on 0x6100 and its polarity, filter and mask
        /// objects.
        /// </summary>
        DigitalInputFeatures GetSupportedDigitalInput16Features()
        {
            DigitalInputFeatures features = DigitalInputFeatures.None;
            if (profileObjects[DigitalInput16ProfileIndex] != null)
            {
                if (profileObjects[DigitalInputPolarity16ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.PolarityInput;
                }
                if (profileObjects[DigitalInputFilterConstant16ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.FilterConstant;
                }
                if (profileObjects[DigitalInputGlobalInterruptProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.GlobalInterrupt;
                }
                if (profileObjects[DigitalInputInterruptMaskAny16ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskAnyChange;
                }
                if (profileObjects[DigitalInputInterruptMaskLowToHigh16ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskLowToHigh;
                }
                if (profileObjects[DigitalInputInterruptMaskHighToLow16ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskHighToLow;
                }
            }
            return features;
        }

        /// <summary>
        /// Same probe for the 32-bit inputs, keyed on 0x6120.
        /// </summary>
        DigitalInputFeatures GetSupportedDigitalInput32Features()
        {
            DigitalInputFeatures features = DigitalInputFeatures.None;
            if (profileObjects[DigitalInput32ProfileIndex] != null)
            {
                if (profileObjects[DigitalInputPolarity32ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.PolarityInput;
                }
                if (profileObjects[DigitalInputFilterConstant32ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.FilterConstant;
                }
                if (profileObjects[DigitalInputGlobalInterruptProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.GlobalInterrupt;
                }
                if (profileObjects[DigitalInputInterruptMaskAny32ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskAnyChange;
                }
                if (profileObjects[DigitalInputInterruptMaskLowToHigh32ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskLowToHigh;
                }
                if (profileObjects[DigitalInputInterruptMaskHighToLow32ProfileIndex] != null)
                {
                    features |= DigitalInputFeatures.InterruptMaskHighToLow;
                }
            }
            return features;
        }

        /// <summary>
        /// Builds the 8-bit digital output feature flags: polarity, error mode and error value,
        /// each only when the 0x6200 array exists.
        /// </summary>
        DigitalOutputFeatures GetSupportedDigitalOutput8Features()
        {
            DigitalOutputFeatures features = DigitalOutputFeatures.None;
            if (profileObjects[DigitalOutput8ProfileIndex] != null)
            {
                if (profileObjects[DigitalOutputPolarity8ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.Polarity;
                }
                if (profileObjects[DigitalOutputErrorMode8ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.ErrorModeOutput;
                }
                if (profileObjects[DigitalOutputErrorValue8ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.ErrorModeValue;
                }
            }
            return features;
        }

        /// <summary>
        /// Same probe for the 16-bit outputs, keyed on 0x6300.
        /// </summary>
        DigitalOutputFeatures GetSupportedDigitalOutput16Features()
        {
            DigitalOutputFeatures features = DigitalOutputFeatures.None;
            if (profileObjects[DigitalOutput16ProfileIndex] != null)
            {
                if (profileObjects[DigitalOutputPolarity16ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.Polarity;
                }
                if (profileObjects[DigitalOutputErrorMode16ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.ErrorModeOutput;
                }
                if (profileObjects[DigitalOutputErrorValue16ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.ErrorModeValue;
                }
            }
            return features;
        }

        /// <summary>
        /// Same probe for the 32-bit outputs, keyed on 0x6320.
        /// </summary>
        DigitalOutputFeatures GetSupportedDigitalOutput32Features()
        {
            DigitalOutputFeatures features = DigitalOutputFeatures.None;
            if (profileObjects[DigitalOutput32ProfileIndex] != null)
            {
                if (profileObjects[DigitalOutputPolarity32ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.Polarity;
                }
                if (profileObjects[DigitalOutputErrorMode32ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.ErrorModeOutput;
                }
                if (profileObjects[DigitalOutputErrorValue32ProfileIndex] != null)
                {
                    features |= DigitalOutputFeatures.ErrorModeValue;
                }
            }
            return features;
        }

        /// <summary>
        /// Dispatches to one probe per analog input width. Each probe returns None when its value
        /// array is missing and otherwise the shared feature set.
        /// </summary>
        AnalogInputFeatures GetSupportedAnalogInputFeatures(AnalogIOAccessType accessType)
        {
            switch (accessType)
            {
                case AnalogIOAccessType.Integer8:
                    return GetSupportedAnalogInput8Features();

                case AnalogIOAccessType.Integer16:
                    return GetSupportedAnalogInput16Features();

                case AnalogIOAccessType.Integer32:
                    return GetSupportedAnalogInput32Features();

                case AnalogIOAccessType.Float:
                    return GetSupportedAnalogInputFloatFeatures();

                default:
                    return AnalogInputFeatures.GlobalInterrupt;
            }
        }

        /// <summary>
        /// Collects every analog input feature object present, whatever the width. Limits, deltas,
        /// offsets, scalings and the SI unit are probed here once and shared by the four width
        /// probes. Integer and float variants go into the same set, so the float-width set also
        /// carries integer offset and scaling.
        /// </summary>
        AnalogInputFeatures GetSupportedAnalogInputFeatures()
        {
            AnalogInputFeatures features = AnalogInputFeatures.None;
            if (profileObjects[AnalogInputInterruptTriggerSelectionProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InteruptTriggerSelection;
            }
            if (profileObjects[AnalogInputInterruptSourceProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptSource;
            }
            if (profileObjects[AnalogInputGlobalInterruptProfileIndex] != null)
            {
                features |= AnalogInputFeatures.GlobalInterrupt;
            }
            if (profileObjects[AnalogInputInterruptUpperLimitIntegerProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptUpperLimitInteger;
            }
            if (profileObjects[AnalogInputInterruptLowerLimitIntegerProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptLowerLimitInteger;
            }
            if (profileObjects[AnalogInputInterruptDeltaIntegerProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptDeltaInteger;
            }
            if (profileObjects[AnalogInputInterruptNegativeDeltaIntegerProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptNegativeDeltaInteger;
            }
            if (profileObjects[AnalogInputInterruptPositiveDeltaIntegerProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptPositiveDeltaInteger;
            }
            if (profileObjects[AnalogInputInterruptUpperLimitFloatProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptUpperLimitFloat;
            }
            if (profileObjects[AnalogInputInterruptLowerLimitFloatProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptLowerLimitFloat;
            }
            if (profileObjects[AnalogInputInterruptDeltaFloatProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptDeltaFloat;
            }
            if (profileObjects[AnalogInputInterruptNegativeDeltaFloatProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptNegativeDeltaFloat;
            }
            if (profileObjects[AnalogInputInterruptPositiveDeltaFloatProfileIndex] != null)
            {
                features |= AnalogInputFeatures.InterruptPositiveDeltaFloat;
            }
            if (profileObjects[AnalogInputOffsetFloatProfileIndex] != null)
            {
                features |= AnalogInputFeatures.OffsetFloat;
            }
            if (profileObjects[AnalogInputScalingFloatProfileIndex] != null)
            {
                features |= AnalogInputFeatures.ScalingFloat;
            }
            if (profileObjects[AnalogInputSIUnitProfileIndex] != null)
            {
                features |= AnalogInputFeatures.SIUnit;
            }
            if (profileObjects[AnalogInputOffsetIntegerProfileIndex] != null)
            {
                features |= AnalogInputFeatures.OffsetInteger;
            }
            if (profileObjects[AnalogInputScalingIntegerProfileIndex] != null)
            {
                features |= AnalogInputFeatures.ScalingInteger;
            }
            return features;
        }

        /// <summary>
        /// Returns the shared analog input features only when the 8-bit array 0x6400 exists. If
        /// 0x6400 and 0x642E are both present, the 8-bit set includes OffsetFloat.
        /// </summary>
        AnalogInputFeatures GetSupportedAnalogInput8Features()
        {
            AnalogInputFeatures features = AnalogInputFeatures.None;
            if (profileObjects[AnalogInput8ProfileIndex] != null)
            {
                features |= GetSupportedAnalogInputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Same gate for the 16-bit array 0x6401.
        /// </summary>
        AnalogInputFeatures GetSupportedAnalogInput16Features()
        {
            AnalogInputFeatures features = AnalogInputFeatures.None;
            if (profileObjects[AnalogInput16ProfileIndex] != null)
            {
                features |= GetSupportedAnalogInputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Same gate for the 32-bit array 0x6402.
        /// </summary>
        AnalogInputFeatures GetSupportedAnalogInput32Features()
        {
            AnalogInputFeatures features = AnalogInputFeatures.None;
            if (profileObjects[AnalogInput32ProfileIndex] != null)
            {
                features |= GetSupportedAnalogInputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Same gate for the float array 0x6403. The offset, scaling and SI unit methods test this
        /// set.
        /// </summary>
        AnalogInputFeatures GetSupportedAnalogInputFloatFeatures()
        {
            AnalogInputFeatures features = AnalogInputFeatures.None;
            if (profileObjects[AnalogInputFloatProfileIndex] != null)
            {
                features |= GetSupportedAnalogInputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Dispatches to one probe per analog output width. Each returns None when its value array
        /// is missing.
        /// </summary>
        AnalogOutputFeatures GetSupportedAnalogOutputFeatures(AnalogIOAccessType accessType)
        {
            switch (accessType)
            {
                case AnalogIOAccessType.Integer8:
                    return GetSupportedAnalogOutput8Features();

                case AnalogIOAccessType.Integer16:
                    return GetSupportedAnalogOutput16Features();

                case AnalogIOAccessType.Integer32:
                    return GetSupportedAnalogOutput32Features();

                case AnalogIOAccessType.Float:
                    return GetSupportedAnalogOutputFloatFeatures();

                default:
                    return AnalogOutputFeatures.None;
            }
        }

        /// <summary>
        /// Collects every analog output feature object present, shared by all output widths;
        /// offsets, scalings, error mode, error values and SI unit are each probed once.
        /// </summary>
        AnalogOutputFeatures GetSupportedAnalogOutputFeatures()
        {
            AnalogOutputFeatures features = AnalogOutputFeatures.None;
            if (profileObjects[AnalogOutputOffsetFloatProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.OffsetFloat;
            }
            if (profileObjects[AnalogOutputScalingFloatProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.ScalingFloat;
            }
            if (profileObjects[AnalogOutputErrorModeProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.ErrorMode;
            }
            if (profileObjects[AnalogOutputErrorValueIntProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.ErrorValueInteger;
            }
            if (profileObjects[AnalogOutputErrorValueFloatProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.ErrorValueFloat;
            }
            if (profileObjects[AnalogOutputOffsetIntegerProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.OffsetInteger;
            }
            if (profileObjects[AnalogOutputScalingIntegerProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.ScalingInteger;
            }
            if (profileObjects[AnalogOutputSIUnitProfileIndex] != null)
            {
                features |= AnalogOutputFeatures.SIUnit;
            }
            return features;
        }

        /// <summary>
        /// Returns the shared output features only when the 8-bit output array 0x6410 exists.
        /// </summary>
        AnalogOutputFeatures GetSupportedAnalogOutput8Features()
        {
            AnalogOutputFeatures features = AnalogOutputFeatures.None;
            if (profileObjects[AnalogOutput8ProfileIndex] != null)
            {
                features |= GetSupportedAnalogOutputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Same gate for the 16-bit output array 0x6411.
        /// </summary>
        AnalogOutputFeatures GetSupportedAnalogOutput16Features()
        {
            AnalogOutputFeatures features = AnalogOutputFeatures.None;
            if (profileObjects[AnalogOutput16ProfileIndex] != null)
            {
                features |= GetSupportedAnalogOutputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Same gate for the 32-bit output array 0x6412.
        /// </summary>
        AnalogOutputFeatures GetSupportedAnalogOutput32Features()
        {
            AnalogOutputFeatures features = AnalogOutputFeatures.None;
            if (profileObjects[AnalogOutput32ProfileIndex] != null)
            {
                features |= GetSupportedAnalogOutputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Same gate for the float output array 0x6413. The analog output offset, scaling and SI
        /// unit methods test this set.
        /// </summary>
        AnalogOutputFeatures GetSupportedAnalogOutputFloatFeatures()
        {
            AnalogOutputFeatures features = AnalogOutputFeatures.None;
            if (profileObjects[AnalogOutputFloatProfileIndex] != null)
            {
                features |= GetSupportedAnalogOutputFeatures();
            }
            return features;
        }

        /// <summary>
        /// Runs before every read through DigitalInputs8. For a channel not mapped into a transmit
        /// PDO, it reads the input from the device so the indexer returns a fresh value; PDO-mapped
        /// channels are left to the cache.
        /// </summary>
        void digitalInputs8ArrayIndexer_AccessingIndexer(object sender, AccessIndexerEventArgs e)
        {
            // Convert.ToByte throws OverflowException for an index below 0 or above 255, before
            // any other check runs.
            byte index = System.Convert.ToByte(e.Index);
            // The same checks as DigitalInputRead8 run first, so an invalid index throws here and
            // the indexer never reaches its array access.
            if ((IOFunctions & IOFunctions.DigitalInput) != IOFunctions.DigitalInput)
            {
                string message = String.Format("The DS401 device (0x{0}) does not support the digital inputs.", NodeId.ToString("X"));
                throw new DeviceProfileFeatureNotSupportedException(message);
            }
            // With 4 inputs, index 5 throws here and index 4 passes.
            if (NumberOfDigitalInputs8 < index)
            {
                throw new ArgumentOutOfRangeException("e", index, "The specified digital input channel index is too large.");
            }

            DictionaryObject dictionaryObject = profileObjects[DigitalInput8ProfileIndex];
            ArrayObject arrayObject = dictionaryObject as ArrayObject;
            // A missing array skips the refresh silently; the indexer then returns whatever is
            // cached.
            if (arrayObject != null)
            {
                VarObject varObject = arrayObject.SubElements[index];
                CommunicationVarObject communicationVarObject = Dictionary.CommunicationVarObjects.GetCommunicationObjectByIndex(varObject.Index, varObject.SubIndex);
                // PDO-mapped channels are not polled, because OnReceiveDigitalInput8 keeps their
                // slot current. Other channels get a fresh read, whose result reaches the cache
                // through OnDigitalInput8Changed before the indexer reads the slot.
                if (!communicationVarObject.IsTransmitPdoMapped)
                {
                    DigitalInputRead8(index);
                }
            }
        }

        #region Helper functions
        /// <summary>
        /// Digitals the output write bit.
        /// </summary>
        /// <param name="outputNumber">The output number.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void DigitalOutputWriteBit(int outputNumber, bool value)
        {
            // Output numbers are 1-based and packed 8 to a byte: output 10 gives byte (9 / 8) + 1
            // = 2 and mask 1 << (9 % 8) = 0x02. Output numbers above 2040 push the byte number
            // past 255, and the checked cast throws OverflowException.
            byte outputByteNumber = checked((byte)(((outputNumber - 1) / 8) + 1));
            byte outputBitNumber = checked((byte)(1 << ((outputNumber - 1) % 8)));
            // This is a read-modify-write. The byte is read from the device, and
            // DigitalOutputRead8 applies the function and channel checks to the computed byte
            // number.
            byte currentValue = this.DigitalOutputRead8(outputByteNumber);
            if (value)
            {
                // The write is skipped when the bit already has the requested state, so setting an
                // output that is already on sends nothing.
                if ((currentValue & outputBitNumber) == 0)
                {
                    this.DigitalOutputWrite8(outputByteNumber, checked((byte)(currentValue | outputBitNumber)));
                }
            }
            else
            {
                // Clearing is likewise skipped when the bit is already 0.
                if ((currentValue & outputBitNumber) != 0)
                {
                    // ~ promotes the byte mask to int, so ~0x02 is -3 (0xFFFFFFFD). ANDing it with
                    // a value in 0..255 stays in 0..255, so the checked cast does not throw; a
                    // current byte of 0x07 writes 0x05.
                    this.DigitalOutputWrite8(outputByteNumber, checked((byte)(currentValue & (~outputBitNumber))));
                }
            }   
        }

        /// <summary>
        /// Digitals the output read bit.
        /// </summary>
        /// <param name="outputNumber">The output number.</param>
        /// <returns></returns>
        public bool DigitalOutputReadBit(int outputNumber)
        {
            // Same mapping as DigitalOutputWriteBit: output 1 is bit 0 of byte 1, output 8 is mask
            // 0x80 of byte 1, and output 9 is bit 0 of byte 2.
            byte outputByteNumber = checked((byte)(((outputNumber - 1) / 8) + 1));
            byte outputBitNumber = checked((byte)(1 << ((outputNumber - 1) % 8)));
            byte currentValue = this.DigitalOutputRead8(outputByteNumber);
            // Only the masked bit decides the result; the other bits of the byte are ignored.
            if ((currentValue & outputBitNumber) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Digitals the input read bit.
        /// </summary>
        /// <param name="inputNumber">The input number.</param>
        /// <returns></returns>
        public bool DigitalInputReadBit(int inputNumber)
        {
            // Input 17 maps to byte 3 with mask 0x01, since (16 / 8) + 1 = 3 and 1 << (16 % 8) =
            // 1.
            byte inputByteNumber = checked((byte)(((inputNumber - 1) / 8) + 1));
            byte inputBitNumber = checked((byte)(1 << ((inputNumber - 1) % 8)));
            // Goes through DigitalInputRead8, so a bit read also updates the cache for the whole
            // byte and may raise DigitalInput8Changed.
            byte currentValue = this.DigitalInputRead8(inputByteNumber);
            if ((currentValue & inputBitNumber) == 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Gets or sets the multiple device profile module number.
        /// </summary>
        public override int MultipleDeviceProfileModuleNumber
        {
            get { return InnerMultipleDeviceProfileModuleNumber; }
            set
            {
                // Accepts 0 through 7. With the 2048 step used in VerifyDeviceConfiguration,
                // module 7 gives offset 14336 (0x3800).
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", value, "device profile module number is less than zero.");
                }
                if (value >= 8)
                {
                    throw new ArgumentOutOfRangeException("value", value, "device profile module number is greater than the maximum allowed.");
                }
                InnerMultipleDeviceProfileModuleNumber = value;
            }
        }

        /// <summary>
        /// Gets the I/O functions supported by the device.
        /// </summary>
        public IOFunctions IOFunctions
        {
            get { return ioFunctions; }
        }

        /// <summary>
        /// Gets the digital input 8 features.
        /// </summary>
        public DigitalInputFeatures DigitalInputFeatures8
        {
            // Throws KeyNotFoundException until MakeDeviceStateCurrent has added the entry. The
            // digital input methods above read this property before touching the device.
            get { return digitalInputFeatures[DigitalIOAccessType.Unsigned8]; }
        }

        /// <summary>
        /// Gets the number of digital inputs 8.
        /// </summary>
        public int NumberOfDigitalInputs8
        {
            // Set by MakeDeviceStateCurrent; 0 before then, or when the device reports no digital
            // inputs.
            get { return numberOfDigitalInputs8; }
        }

        /// <summary>
        /// Gets the digital inputs 8 indexer.
        /// </summary>
        public DS401ArrayIndexer<byte> DigitalInputs8
        {
            // Reading through this indexer can trigger a device read; see the access handler.
            get { return digitalInputs8ArrayIndexer; }
        }

        /// <summary>
        /// Gets the digital input 16 features.
        /// </summary>
        public DigitalInputFeatures DigitalInputFeatures16
        {
            get { return digitalInputFeatures[DigitalIOAccessType.Unsigned16]; }
        }

        /// <summary>
        /// Gets the number of digital inputs 16.
        /// </summary>
        public int NumberOfDigitalInputs16
        {
            get { return numberOfDigitalInputs16; }
        }

        /// <summary>
        /// Gets the digital input 32 features.
        /// </summary>
        public DigitalInputFeatures DigitalInputFeatures32
        {
            get { return digitalInputFeatures[DigitalIOAccessType.Unsigned32]; }
        }

        /// <summary>
        /// Gets the number of digital inputs 32.
        /// </summary>
        public int NumberOfDigitalInputs32
        {
            get { return numberOfDigitalInputs32; }
        }

        /// <summary>
        /// Gets the digital output 8 features.
        /// </summary>
        public DigitalOutputFeatures DigitalOutputFeatures8
        {
            get { return digitalOutputFeatures[DigitalIOAccessType.Unsigned8]; }
        }

        /// <summary>
        /// Gets the number of digital outputs 8.
        /// </summary>
        public int NumberOfDigitalOutputs8
        {
            get { return numberOfDigitalOutputs8; }
        }

        /// <summary>
        /// Gets the digital output 16 features.
        /// </summary>
        public DigitalOutputFeatures DigitalOutputFeatures16
        {
            get { return digitalOutputFeatures[DigitalIOAccessType.Unsigned16]; }
        }

        /// <summary>
        /// Gets the number of digital outputs 16.
        /// </summary>
        public int NumberOfDigitalOutputs16
        {
            get { return numberOfDigitalOutputs16; }
        }

        /// <summary>
        /// Gets the digital output 32 features.
        /// </summary>
        public DigitalOutputFeatures DigitalOutputFeatures32
        {
            get { return digitalOutputFeatures[DigitalIOAccessType.Unsigned32]; }
        }

        /// <summary>
        /// Gets the number of digital outputs 32.
        /// </summary>
        public int NumberOfDigitalOutputs32
        {
            get { return numberOfDigitalOutputs32; }
        }

        /// <summary>
        /// Gets the analog input 8 features.
        /// </summary>
        public AnalogInputFeatures AnalogInputFeatures8
        {
            get { return analogInputFeatures[AnalogIOAccessType.Integer8]; }
        }

        /// <summary>
        /// Gets the number of analog inputs 8.
        /// </summary>
        public int NumberOfAnalogInputs8
        {
            get { return numberOfAnalogInputs8; }
        }

        /// <summary>
        /// Gets the analog input 16 features.
        /// </summary>
        public AnalogInputFeatures AnalogInputFeatures16
        {
            get { return analogInputFeatures[AnalogIOAccessType.Integer16]; }
        }

        /// <summary>
        /// Gets the number of analog inputs 16.
        /// </summary>
        public int NumberOfAnalogInputs16
        {
            get { return numberOfAnalogInputs16; }
        }

        /// <summary>
        /// Gets the analog input 32 features.
        /// </summary>
        public AnalogInputFeatures AnalogInputFeatures32
        {
            get { return analogInputFeatures[AnalogIOAccessType.Integer32]; }
        }

        /// <summary>
        /// Gets the number of analog inputs 32.
        /// </summary>
        public int NumberOfAnalogInputs32
        {
            get { return numberOfAnalogInputs32; }
        }

        /// <summary>
        /// Gets the analog input float features.
        /// </summary>
        public AnalogInputFeatures AnalogInputFeaturesFloat
        {
            // The offset, scaling and SI unit methods for analog inputs all test this set,
            // whatever the data width of the channel.
            get { return analogInputFeatures[AnalogIOAccessType.Float]; }
        }

        /// <summary>
        /// Gets the number of analog inputs float.
        /// </summary>
        public int NumberOfAnalogInputsFloat
        {
            get { return numberOfAnalogInputsFloat; }
        }

        /// <summary>
        /// Gets the analog output 8 features.
        /// </summary>
        public AnalogOutputFeatures AnalogOutputFeatures8
        {
            get { return analogOutputFeatures[AnalogIOAccessType.Integer8]; }
        }

        /// <summary>
        /// Gets the number of analog outputs 8.
        /// </summary>
        public int NumberOfAnalogOutputs8
        {
            get { return numberOfAnalogOutputs8; }
        }

        /// <summary>
        /// Gets the analog output 16 features.
        /// </summary>
        public AnalogOutputFeatures AnalogOutputFeatures16
        {
            get { return analogOutputFeatures[AnalogIOAccessType.Integer16]; }
        }

        /// <summary>
        /// Gets the number of analog outputs 16.
        /// </summary>
        public int NumberOfAnalogOutputs16
        {
            get { return numberOfAnalogOutputs16; }
        }

        /// <summary>
        /// Gets the analog output 32 features.
        /// </summary>
        public AnalogOutputFeatures AnalogOutputFeatures32
        {
            get { return analogOutputFeatures[AnalogIOAccessType.Integer32]; }
        }

        /// <summary>
        /// Gets the number of analog outputs 32.
        /// </summary>
        public int NumberOfAnalogOutputs32
        {
            get { return numberOfAnalogOutputs32; }
        }

        /// <summary>
        /// Gets the analog output float features.
        /// </summary>
        public AnalogOutputFeatures AnalogOutputFeaturesFloat
        {
            // The analog output offset, scaling and SI unit methods all test this set.
            get { return analogOutputFeatures[AnalogIOAccessType.Float]; }
        }

        /// <summary>
        /// Gets the number of analog outputs float.
        /// </summary>
        public int NumberOfAnalogOutputsFloat
        {
            get { return numberOfAnalogOutputsFloat; }
        }

        /// <summary>
        /// Carries the 1-based index passed to DS401ArrayIndexer, so the owning device can refresh
        /// that channel before the value is returned.
        /// </summary>
        internal class AccessIndexerEventArgs : EventArgs
        {
            int index;
            public AccessIndexerEventArgs(int index)
            {
                this.index = index;
            }
            public int Index
            {
                get { return this.index; }
            }
        }

        /// <summary>
        /// Read-only, 1-based list view that raises AccessingIndexer before each read through its
        /// own indexer, then returns the element at index - 1. SetArray lets the owner swap the
        /// backing list without replacing the indexer object that callers hold.
        /// </summary>
        public class DS401ArrayIndexer<T> : ReadOnlyListIndexer<T>
        {
            public DS401ArrayIndexer(IList<T> array) : base(array) { }

            /// <summary>
            /// Internal, so only this assembly can hook the refresh; the device attaches its
            /// handler in its constructor.
            /// </summary>
            internal event EventHandler<AccessIndexerEventArgs> AccessingIndexer;

            void OnAccessingIndexer(AccessIndexerEventArgs e)
            {
                if (this.AccessingIndexer != null)
                {
                    this.AccessingIndexer(this, e);
                }
            }

            /// <summary>
            /// Replaces the backing list in place, so existing references to the indexer see the
            /// new data.
            /// </summary>
            internal void SetArray(IList<T> array)
            {
                Items = array;
            }

            /// <summary>
            /// Declared with new, so it hides rather than overrides the base indexer. A read
            /// through a ReadOnlyListIndexer&lt;T&gt; reference uses the base indexer and raises no
            /// AccessingIndexer event.
            /// </summary>
            public new T this[int index]
            {
                get
                {
                    // The event fires first. A handler that throws stops the read, and a handler
                    // that refreshes the cache makes this read return the fresh value.
                    OnAccessingIndexer(new AccessIndexerEventArgs(index));
                    // Index 1 reads element 0; checked makes int.MinValue throw OverflowException
                    // instead of wrapping.
                    return Items[checked(index - 1)];
                }
            }
        }
    }
}
