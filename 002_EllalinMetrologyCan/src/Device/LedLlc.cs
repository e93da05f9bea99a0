/*
 * Drives an LED controller node on a CANopen (DS301) bus by reading and writing entries of its
 * object dictionary through the CanNode helper methods. Initialization runs base setup and builds
 * TPDO data processors for average current, peak current and forward voltage. It then caches the
 * control-mode byte and the intensity, PWM-frequency and pulse-width limits before marking the
 * device Ready. Mode properties read that cached register and write back through SetModeRegister,
 * which updates the device and the cache together. Incoming TPDO values are decoded as 16-bit
 * integers and raised as the AverageCurrentChanged, PeakCurrentChanged and ForwardVoltageChanged
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device
{
    [ActivationFactory("LedLlc", false)]
    public class LedLlc : Can.DS301.CanNode
    {
        #region Variables and Constants

        public const int CandelabraProductCode = 645010201;
        /// <summary>
        /// Identity product code that gates four things: reading the pulse-width limits in
        /// MakeDeviceStateCurrent, the four extra checks in VerifyDeviceConfiguration,
        /// IsPulseIntegrationSupported and IsPulseWidthSupported.
        /// </summary>
        public const int CandelabraIIProductCode = 645010701;

        /// <summary>
        /// Each CanIndex pairs an object-dictionary index and subindex with a display name. The
        /// same static instances are used for device reads and writes, for configuration checks and
        /// for matching PDO mappings.
        /// </summary>
        private static CanIndex LedIntensityRegisterIndex = new CanIndex(0x2001, 0x00, true,
                                                                        LedIntensityDisplayName);
        private static CanIndex LedModeRegisterIndex = new CanIndex(0x2000, 0x00, true,
                                                                    LedModeDisplayName);
        private static CanIndex LedMaxAvgCurrentLimitRegisterIndex = new CanIndex(0x2002, 0x00,
                                                                                  false,
                                                                                  LedMaxAvgCurrentLimitDisplayName);
        private static CanIndex LedMaxPeakCurrentLimitRegisterIndex = new CanIndex(0x2003, 0x00,
                                                                                   false,
                                                                                   LedMaxPeakCurrentLimitDisplayName);
        private static CanIndex LedMaxForwardVoltageLimitRegisterIndex = new CanIndex(0x2004, 0x00,
                                                                                      false,
                                                                                      LedMaxForwardVoltageLimitDisplayName);
        private static CanIndex LedPwmLockPhaseRegisterIndex = new CanIndex(0x2005, 0x00,
                                                                            true,
                                                                            LedPwmLockPhaseDisplayName);
        private static CanIndex LedPwmFrequencyRegisterIndex = new CanIndex(0x2006, 0x00,
                                                                            true,
                                                                            LedPwmFrequencyDisplayName);
        /// <summary>
        /// Average current, peak current, forward voltage and external Vin are subindexes 1 to 4 of
        /// the one object at 0x6401. The first three are also matched against TPDO mappings by both
        /// index and subindex.
        /// </summary>
        private static CanIndex LedAvgCurrentRegisterIndex = new CanIndex(0x6401, 0x01,
                                                                          false, LedAvgCurrentDisplayName);
        private static CanIndex LedPeakCurrentRegisterIndex = new CanIndex(0x6401, 0x02,
                                                                           false, LedPeakCurrentDisplayName);
        private static CanIndex LedForwardVoltageRegisterIndex = new CanIndex(0x6401, 0x03,
                                                                              false, LedForwardVoltageDisplayName);
        private static CanIndex LedExtVinVoltageRegisterIndex = new CanIndex(0x6401, 0x04,
                                                                             false, LedExtVinVoltageDisplayName);
        private static CanIndex LedSyncFrequencyRegisterIndex = new CanIndex(0x2007, 0x00,
                                                                             true, LedSyncFrequencyDisplayName);
        private static CanIndex LedVsyncFrequencyRegisterIndex = new CanIndex(0x2008, 0x00,
                                                                              false, LedVsyncFrequencyDisplayName);
        private static CanIndex LedPulseIntegrationRegisterIndex = new CanIndex(0x2009, 0x00,
                                                                                false,
                                                                                LedPulseIntegrationDisplayName);
        private static CanIndex LedPulseWidthRegisterIndex = new CanIndex(0x2010, 0x00,
                                                                          false,
                                                                          LedPulseWidthDisplayName);

        /// <summary>
        /// These are const, so their values are fixed at compile time and are already available to
        /// the static CanIndex initializers above, even though they are declared after them.
        /// </summary>
        private const string LedIntensityDisplayName = "Intensity Register";
        private const string LedModeDisplayName = "Control Mode";
        private const string LedMaxAvgCurrentLimitDisplayName = "Maximum LED Average Current";
        private const string LedMaxPeakCurrentLimitDisplayName = "Maximum LED Peak Current";
        private const string LedMaxForwardVoltageLimitDisplayName = "Maximum LED Forward Voltage";
        private const string LedPwmLockPhaseDisplayName = "LED Phase";
        private const string LedPwmFrequencyDisplayName = "LED Frequency";
        private const string LedAvgCurrentDisplayName = "Average Current";
        private const string LedPeakCurrentDisplayName = "Peak Current";
        private const string LedForwardVoltageDisplayName = "Forward Voltage";
        private const string LedExtVinVoltageDisplayName = "External Vin Input";
        private const string LedSyncFrequencyDisplayName = "Sync Frequency";
        private const string LedVsyncFrequencyDisplayName = "Vsync Frequency";
        private const string LedPulseIntegrationDisplayName = "Pulse Integration Count";
        private const string LedPulseWidthDisplayName = "Pulse Width";

        /// <summary>
        /// These defaults are passed to DictionaryEntryConverter alongside the dictionary's
        /// LowLimit and HighLimit text. The intensity maximum is the full UInt16 range, 65535,
        /// which matches the 16-bit intensity entry.
        /// </summary>
        private const int DefaultMinIntensity = 0;
        private const int DefaultMaxIntensity = UInt16.MaxValue;

        private const int DefaultMinPwmFrequency = 0;
        private const int DefaultMaxPwmFrequency = 100000; //100kHz

        private const double DefaultMinPulseWidth = 0.0;
        private const double DefaultMaxPulseWidth = 16.78;

        /// <summary>
        /// Cached copy of the device's control-mode byte. Every mode getter reads it, and every
        /// mode setter writes through SetModeRegister, which assigns a fresh instance. It therefore
        /// has to be loaded by MakeDeviceStateCurrent before those properties are used.
        /// </summary>
        private LedControlRegister modeRegister;
        private int minIntensityValue;
        private int maxIntensityValue;
        private int minPwmFrequency;
        private int maxPwmFrequency;
        /// <summary>
        /// The pulse-width limits stay at 0.0 unless the node reports CandelabraIIProductCode,
        /// because only that case reads them from the dictionary.
        /// </summary>
        private double minPulseWidth;
        private double maxPulseWidth;
        private static readonly ILog log = LogManager.GetLogger(typeof(LedLlc));

        #endregion //Variables and Constants

        #region Construction and Startup

        [CLSCompliant(false)]
        public LedLlc(IDS301Device dev) : base(dev)
        {
            // Rejects a null device with ArgumentNullException.
            if (dev == null)
            {
                throw new ArgumentNullException("dev", "DS301Device is NullReferenceException");
            }
        }

        protected override void InitializeImplementation()
        {
            // Order matters: base setup runs first, then the TPDO processors are built so readings
            // can be dispatched, then the cached mode and limits are loaded. The device is marked
            // Ready only after all of that.
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();//Processing for led device to received fetched readings.
            MakeDeviceStateCurrent(); //check status of device
            SetHardwareDeviceState(HardwareDeviceState.Ready);
        }

        //in SDO/non-pdo version this is how we update individual states.
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }
            // Reads the mode byte through GetModeRegister and rebuilds the cache, so the property
            // getters reflect the value last read from the device.
            modeRegister = new LedControlRegister(GetModeRegister());
            UInt16 UInt16result;
            // The intensity limits come from the LowLimit and HighLimit text of the dictionary
            // entry, parsed as UInt16 with DefaultMinIntensity and DefaultMaxIntensity supplied as
            // the default arguments.
            VarObject v = this.Dictionary.VarObjects.GetVarObjectByIndex(LedIntensityRegisterIndex);
            DictionaryEntryConverter.TryParseUInt16(v.LowLimit, out UInt16result, DefaultMinIntensity);
            minIntensityValue = UInt16result;
            DictionaryEntryConverter.TryParseUInt16(v.HighLimit, out UInt16result, DefaultMaxIntensity);
            maxIntensityValue = UInt16result;

            v = this.Dictionary.VarObjects.GetVarObjectByIndex(LedPwmFrequencyRegisterIndex);
            UInt32 UInt32result;
            // The PWM frequency limits are parsed as UInt32 and narrowed with Convert.ToInt32,
            // which throws OverflowException for any value above Int32.MaxValue.
            DictionaryEntryConverter.TryParseUInt32(v.LowLimit, out UInt32result, DefaultMinPwmFrequency);
            minPwmFrequency = Convert.ToInt32(UInt32result);
            DictionaryEntryConverter.TryParseUInt32(v.HighLimit, out UInt32result, DefaultMaxPwmFrequency);
            maxPwmFrequency = Convert.ToInt32(UInt32result);

            // Only a CandelabraIIProductCode node has its pulse-width limits read. The float
            // results are widened to double when stored.
            if (this.CommunicationProfile.Identity.ProductCode == CandelabraIIProductCode)
            {
                v = this.Dictionary.VarObjects.GetVarObjectByIndex(LedPulseWidthRegisterIndex);
                float result;
                DictionaryEntryConverter.TryParseSingle(v.LowLimit, out result, Convert.ToSingle(DefaultMinPulseWidth));
                minPulseWidth = result;
                DictionaryEntryConverter.TryParseSingle(v.HighLimit, out result, Convert.ToSingle(DefaultMaxPulseWidth));
                maxPulseWidth = result;
            }
        }
        #endregion //Construction and Startup

        #region Properties

        public bool IsEnabled
        {
            get
            {
                return modeRegister.IsEnabled;
            }
            set
            {
                // Writes happen only when the requested value differs from the cached one. The
                // static helper receives the cached raw register and returns the full value to
                // write. Every mode setter below follows this same compare-then-write pattern, so
                // a setter that matches the cache sends nothing to the device.
                if (!Object.Equals(modeRegister.IsEnabled, value))
                {
                    int register = LedControlRegister.SetEnabled(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public LedModeOfOperation ModeOfOperation
        {
            get
            {
                return modeRegister.ModeOfOperation;
            }
            set
            {
                if (!Object.Equals(modeRegister.ModeOfOperation, value))
                {
                    int register = LedControlRegister.SetModeOfOperation(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public bool IsPwmPhaseLocked
        {
            get
            {
                return modeRegister.IsPwmPhaseLocked;
            }
            set
            {
                if (!Object.Equals(modeRegister.IsPwmPhaseLocked, value))
                {
                    int register = LedControlRegister.SetPhaseLocked(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public LedPhaseLockSignal PhaseLockSignal
        {
            get
            {
                return modeRegister.PhaseLockSignal;
            }
            set
            {
                if (!Object.Equals(modeRegister.PhaseLockSignal, value))
                {
                    int register = LedControlRegister.SetPhaseLockSignal(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public PhaseLockEdge PhaseLockEdge
        {
            get
            {
                return modeRegister.PhaseLockEdge;
            }
            set
            {
                if (!Object.Equals(modeRegister.PhaseLockEdge, value))
                {
                    int register = LedControlRegister.SetPhaseLockEdge(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public bool IsExternalVinControlEnabled
        {
            get
            {
                return modeRegister.IsExternalVinControlEnabled;
            }
            set
            {
                if (!Object.Equals(modeRegister.IsExternalVinControlEnabled, value))
                {
                    int register = LedControlRegister.SetExternalVinControlEnabled(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public bool IsPulseIntegrated
        {
            get
            {
                return modeRegister.IsPulseIntegrated;
            }
            set
            {
                if (!Object.Equals(modeRegister.IsPulseIntegrated, value))
                {
                    int register = LedControlRegister.SetPulseIntegrationEnabled(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public bool IsPulseIntegrationSupported
        {
            get
            {
                // Support is decided by the identity product code alone, not by anything read from
                // the mode register.
                if (this.CommunicationProfile.Identity.ProductCode == CandelabraIIProductCode)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsPulseWidthMode
        {
            get
            {
                return modeRegister.IsPulseWidthModeEnabled;
            }
            set
            {
                if (!Object.Equals(modeRegister.IsPulseWidthModeEnabled, value))
                {
                    int register = LedControlRegister.SetPulseWidthModeEnabled(modeRegister.Register, value);
                    SetModeRegister(register);
                }
            }
        }

        public bool IsPulseWidthSupported
        {
            get
            {
                // Uses the same product-code test as IsPulseIntegrationSupported, so the two flags
                // are always equal.
                if (this.CommunicationProfile.Identity.ProductCode == CandelabraIIProductCode)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Exposes the cached register object itself. A new instance is assigned on every
        /// SetModeRegister call, so a reference held by a caller can go stale after a setter runs.
        /// </summary>
        public LedControlRegister ControlRegister { get { return modeRegister; } }

        public double MinPulseWidth
        {
            get { return minPulseWidth; }
        }

        public double MaxPulseWidth
        {
            get { return maxPulseWidth; }
        }

        public int MinPwmFrequency
        {
            get { return minPwmFrequency; }
        }

        public int MaxPwmFrequency
        {
            get { return maxPwmFrequency; }
        }

        public int MinIntensityValue
        {
            get { return minIntensityValue; }
        }

        public int MaxIntensityValue
        {
            get { return maxIntensityValue; }
        }

        #endregion //Properties

        #region Public Methods

        public float GetLightLevelPercent()
        {
            // Maps the raw level linearly onto 0 to 100. For example, with limits 0 and 65535, a
            // level of 32768 gives 32768 / 65535 * 100 ≈ 50.0008. If the two limits are equal, the
            // float division by zero yields NaN or infinity instead of throwing.
            int level = GetLightLevel();
            return ((level - MinIntensityValue) / (float)(MaxIntensityValue - MinIntensityValue)) * 100;
        }

        public void SetLightLevelPercent(float percent)
        {
            // Both ends are inclusive, so 0 and 100 are accepted and anything outside that range
            // throws before the device is touched.
            if (percent < 0 || percent > 100)
            {
                throw new ArgumentOutOfRangeException("percent", percent, "Light level percent is not between 0 and 100.");
            }

            // This is the inverse of GetLightLevelPercent, with rounding. For example, with limits
            // 0 and 65535, 50 percent gives 0.5 * 65535 = 32767.5. Math.Round's default to-even
            // rule turns that into 32768, which reads back as about 50.0008 percent.
            int level = MinIntensityValue + (int)Math.Round(percent / 100 * (MaxIntensityValue - MinIntensityValue));
            SetLightLevel(level);
        }

        public int GetLightLevel()
        {
            // Each call queries the intensity entry through the base dictionary helper; this class
            // keeps no cached level.
            return GetDeviceDictionaryUInt16(LedIntensityRegisterIndex);
        }

        public void SetLightLevel(int level)
        {
            // Convert.ToUInt16 throws OverflowException for a level below 0 or above 65535, so
            // such a value is never written.
            UInt16 parameter = Convert.ToUInt16(level);
            SetDeviceDictionaryValue(LedIntensityRegisterIndex, parameter);
        }

        [CLSCompliant(false)]
        public UInt32 GetPwmPhase()
        {
            // The phase entry is read as UInt16 and widened to the UInt32 return type, so the
            // result never exceeds 65535.
            return GetDeviceDictionaryUInt16(LedPwmLockPhaseRegisterIndex);
        }

        [CLSCompliant(false)]
        public UInt32 GetPwmFrequency()
        {
            return GetDeviceDictionaryUInt32(LedPwmFrequencyRegisterIndex);
        }

        [CLSCompliant(false)]
        public void SetPwmPhase(UInt32 pwmLockPhase)
        {
            // The phase is written as 16 bits. In an unchecked context the cast keeps only the low
            // 16 bits, so 70000 would be written as 4464.
            SetDeviceDictionaryValue(LedPwmLockPhaseRegisterIndex, (UInt16)pwmLockPhase);
        }

        [CLSCompliant(false)]
        public void SetPwmFrequency(UInt32 frequency)
        {
            SetDeviceDictionaryValue(LedPwmFrequencyRegisterIndex, frequency);
        }

        /// <summary>
        /// Retrieve the maximum average current limit.
        /// </summary>
        /// <returns>Max average led current limit (in mA)</returns>
        [CLSCompliant(false)]
        public UInt32 GetMaxAverageCurrentLimit()
        {
            // Every limit and measurement getter in this group reads a 16-bit entry and widens it
            // to UInt32.
            return GetDeviceDictionaryUInt16(LedMaxAvgCurrentLimitRegisterIndex);
        }

        /// <summary>
        /// Retrieve the Maximum Peak Current Limit.
        /// </summary>
        /// <returns>Max peak led current limit (in mA)</returns>
        [CLSCompliant(false)]
        public UInt32 GetMaxPeakCurrentLimit()
        {
            return GetDeviceDictionaryUInt16(LedMaxPeakCurrentLimitRegisterIndex);
        }

        /// <summary>
        /// Maximum Forward Voltage Limit.
        /// </summary>
        /// <returns>Max Forward Voltage Limit (in mV)</returns>
        [CLSCompliant(false)]
        public UInt32 GetMaxForwardVoltageLimit()
        {
            return GetDeviceDictionaryUInt16(LedMaxForwardVoltageLimitRegisterIndex);
        }

        /// <summary>
        /// Peak Current (in mA)
        /// </summary>
        /// <returns>Peak Current (in mA)</returns>
        [CLSCompliant(false)]
        public UInt32 GetPeakCurrent()
        {
            return GetDeviceDictionaryUInt16(LedPeakCurrentRegisterIndex);
        }

        /// <summary>
        /// Average Current (in mA)
        /// </summary>
        /// <returns>Average Current (in mA)</returns>
        [CLSCompliant(false)]
        public UInt32 GetAverageCurrent()
        {
            return GetDeviceDictionaryUInt16(LedAvgCurrentRegisterIndex);
        }
        /// <summary>
        /// Forward Voltage (in mV)
        /// </summary>
        /// <returns>Forward Voltage (in mV)</returns>
        [CLSCompliant(false)]
        public UInt32 GetForwardVoltage()
        {
            return GetDeviceDictionaryUInt16(LedForwardVoltageRegisterIndex);
        }
        /// <summary>
        /// External Vin (in mV)
        /// </summary>
        /// <returns>External Vin (in mV)</returns>
        [CLSCompliant(false)]
        public UInt32 GetExtVinVoltage()
        {
            return GetDeviceDictionaryUInt16(LedExtVinVoltageRegisterIndex);
        }

        /// <summary>
        /// Max Average Current Limit (in mA)
        /// </summary>
        /// <param name="maxAverageCurrent">Max Average Current Limit (in mA)</param>
        public void SetMaxAverageCurrentLimit(int maxAverageCurrent)
        {
            // The (UInt16) cast, unlike Convert.ToUInt16 in SetLightLevel, raises no
            // OverflowException in an unchecked context. A limit of 70000 would be written as
            // 4464.
            SetDeviceDictionaryValue(LedMaxAvgCurrentLimitRegisterIndex, (UInt16)maxAverageCurrent);
        }

        /// <summary>
        /// Max Peak Current Limit (In mA)
        /// </summary>
        /// <param name="maxPeakCurrent">Max Peak Current Limit (In mA)</param>
        public void SetMaxPeakCurrentLimit(int maxPeakCurrent)
        {
            SetDeviceDictionaryValue(LedMaxPeakCurrentLimitRegisterIndex, (UInt16)maxPeakCurrent);
        }

        /// <summary>
        /// Max Forward Voltage Limit (in mV)
        /// </summary>
        /// <param name="maxForwardVoltage">Max Forward Voltage Limit (in mV)</param>
        public void SetMaxForwardVoltageLimit(int maxForwardVoltage)
        {
            SetDeviceDictionaryValue(LedMaxForwardVoltageLimitRegisterIndex, (UInt16)maxForwardVoltage);
        }

        public double GetExternalSyncFrequency()
        {
            // The sync and Vsync frequency entries are read as single-precision floats and widened
            // to double for the return value.
            return GetDeviceDictionarySingle(LedSyncFrequencyRegisterIndex);
        }

        public double GetVsyncFrequency()
        {
            return GetDeviceDictionarySingle(LedVsyncFrequencyRegisterIndex);
        }

        [CLSCompliant(false)]
        public UInt32 GetPulseIntegrationCount()
        {
            return GetDeviceDictionaryUInt16(LedPulseIntegrationRegisterIndex);
        }

        public float GetPulseWidth()
        {
            return GetDeviceDictionarySingle(LedPulseWidthRegisterIndex);
        }

        public void SetPulseWidth(float width)
        {
            // The width is written exactly as given. MinPulseWidth and MaxPulseWidth are only
            // exposed for callers to compare against.
            SetDeviceDictionaryValue(LedPulseWidthRegisterIndex, width);
        }

        #endregion //Public Methods

        #region Virtual Protected Methods

        protected override void VerifyDeviceConfiguration()
        {
            // Checks the eleven entries every model uses, then adds four more only for
            // CandelabraIIProductCode nodes.
            VerifyCommunicationVarObject(LedIntensityRegisterIndex);
            VerifyCommunicationVarObject(LedModeRegisterIndex);
            VerifyCommunicationVarObject(LedMaxAvgCurrentLimitRegisterIndex);
            VerifyCommunicationVarObject(LedMaxPeakCurrentLimitRegisterIndex);
            VerifyCommunicationVarObject(LedMaxForwardVoltageLimitRegisterIndex);
            VerifyCommunicationVarObject(LedPwmLockPhaseRegisterIndex);
            VerifyCommunicationVarObject(LedPwmFrequencyRegisterIndex);
            VerifyCommunicationVarObject(LedAvgCurrentRegisterIndex);
            VerifyCommunicationVarObject(LedPeakCurrentRegisterIndex);
            VerifyCommunicationVarObject(LedForwardVoltageRegisterIndex);
            VerifyCommunicationVarObject(LedExtVinVoltageRegisterIndex);

            if (this.CommunicationProfile.Identity.ProductCode == CandelabraIIProductCode)
            {
                VerifyCommunicationVarObject(LedSyncFrequencyRegisterIndex);
                VerifyCommunicationVarObject(LedVsyncFrequencyRegisterIndex);
                VerifyCommunicationVarObject(LedPulseIntegrationRegisterIndex);
                VerifyCommunicationVarObject(LedPulseWidthRegisterIndex);
            }
        }

        #endregion //Virtual Protected Methods

        #region Register Events

        /// <summary>
        /// Left empty. TPDO readings are instead dispatched by the processors built in
        /// InitializeTransmitPdoProcessing.
        /// </summary>
        protected override void RegisterPdoEvents()
        {
        }

        public event EventHandler<AnalogInput16ChangedEventArgs> AverageCurrentChanged;

        /// <summary>
        /// Logs at debug level, then raises AverageCurrentChanged only when at least one handler is
        /// attached, so an event with no subscribers is silently dropped.
        /// </summary>
        protected void OnAverageCurrentChanged(AnalogInput16ChangedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnAverageCurrentChanged - current: {1}", NodeId.ToString("X"), e.Input);
                log.Debug(message);
            }

            if (AverageCurrentChanged != null)
            {
                AverageCurrentChanged(this, e);
            }
        }

        public event EventHandler<AnalogInput16ChangedEventArgs> PeakCurrentChanged;

        /// <summary>
        /// Follows the same log-then-raise pattern as OnAverageCurrentChanged, for
        /// PeakCurrentChanged.
        /// </summary>
        protected void OnPeakCurrentChanged(AnalogInput16ChangedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnPeakCurrentChanged - current: {1}", NodeId.ToString("X"), e.Input);
                log.Debug(message);
            }

            if (PeakCurrentChanged != null)
            {
                PeakCurrentChanged(this, e);
            }
        }

        public event EventHandler<AnalogInput16ChangedEventArgs> ForwardVoltageChanged;

        /// <summary>
        /// Follows the same log-then-raise pattern as OnAverageCurrentChanged, for
        /// ForwardVoltageChanged.
        /// </summary>
        protected void OnForwardVoltageChanged(AnalogInput16ChangedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnForwardVoltageChanged - voltage: {1}", NodeId.ToString("X"), e.Input);
                log.Debug(message);
            }

            if (ForwardVoltageChanged != null)
            {
                ForwardVoltageChanged(this, e);
            }
        }

        /// <summary>
        /// Left empty, so this class registers no emergency-message handlers of its own.
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {

        }

        /// <summary>
        /// Initializes the data processors which process incoming TPDO data from the led.
        /// </summary>
        private void InitializeTransmitPdoProcessing()
        {
            //clear any old activity.
            InnerTransmitPdoDataProcessors.Clear();

            // Only enabled TPDO maps are scanned. Within each map, every mapped object is compared
            // by index and subindex against the three measured entries.
            foreach (PdoMap map in Dictionary.TransmitPdoMaps)
            {
                // The processor variable is reset only once per map. An object that matches
                // nothing therefore leaves the previous match in place, and the Contains check
                // below keeps that processor from being added twice.
                PdoDataProcessor processor = null;
                if (map.IsEnabled == true)
                {
                    PdoVarObjectCollection varObjects = map.PdoVarObjects;
                    foreach (PdoVarObject pdoMappedVarObject in varObjects)
                    {
                        if (LedAvgCurrentRegisterIndex.Index == pdoMappedVarObject.MappedObject.Index
                            && LedAvgCurrentRegisterIndex.SubIndex == pdoMappedVarObject.MappedObject.SubIndex)
                        {
                            // Each processor binds one mapped object to the handler that decodes
                            // its bytes and raises the matching event.
                            processor = new PdoDataProcessor(pdoMappedVarObject, OnReceiveAverageCurrent);
                        }
                        else if (LedPeakCurrentRegisterIndex.Index == pdoMappedVarObject.MappedObject.Index
                            && LedPeakCurrentRegisterIndex.SubIndex == pdoMappedVarObject.MappedObject.SubIndex)
                        {
                            processor = new PdoDataProcessor(pdoMappedVarObject, OnReceivePeakCurrent);
                        }
                        else if (LedForwardVoltageRegisterIndex.Index == pdoMappedVarObject.MappedObject.Index
                            && LedForwardVoltageRegisterIndex.SubIndex == pdoMappedVarObject.MappedObject.SubIndex)
                        {
                            processor = new PdoDataProcessor(pdoMappedVarObject, OnReceiveForwardVoltage);
                        }

                        if (processor != null && !InnerTransmitPdoDataProcessors.Contains(processor))
                        {
                            InnerTransmitPdoDataProcessors.Add(processor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Register PDOs to receive and show where data should be place when it is received.
        /// </summary>
        private void RegisterTrasmitPdos()
        {
            // Registers one Pdo per enabled TPDO map, identified by the map's COB-ID, with the
            // data processor framework.
            foreach (PdoMap map in Dictionary.TransmitPdoMaps)
            {
                if (map.IsEnabled == true)
                {
                    RegisterPdoWithDataProcessorFramework(new Pdo(map.CobId, 0));
                }
            }
        }

        /// <summary>
        /// Called when data is received for an led average current.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Event with received data.</param>
        private void OnReceiveAverageCurrent(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnReceiveAverageCurrent", NodeId.ToString("X"));
                log.Debug(message);
            }

            // ExtractDataFromPdo pulls this mapped object's bytes out of the received payload. A
            // null result means no event is raised.
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // The first two bytes are read as a signed Int16 in the machine's byte order; for
                // example, bytes E8 03 give 1000 on a little-endian host. The mapped subindex, 1
                // for average current, travels with the value in the event data.
                OnAverageCurrentChanged(new AnalogInput16ChangedEventArgs(e.Object.MappedObject.SubIndex,
                        BitConverter.ToInt16(data, 0)));
            }
        }

        /// <summary>
        /// Called when data is received for an led peak current.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Event with received data.</param>
        private void OnReceivePeakCurrent(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnReceivePeakCurrent", NodeId.ToString("X"));
                log.Debug(message);
            }

            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // Decoded the same way as the average current, with subindex 2 passed in the event
                // data.
                OnPeakCurrentChanged(new AnalogInput16ChangedEventArgs(e.Object.MappedObject.SubIndex,
                        BitConverter.ToInt16(data, 0)));
            }
        }

        /// <summary>
        /// Called when data is received for an led forward voltage.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Event with received data.</param>
        private void OnReceiveForwardVoltage(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnReceiveForwardVoltage", NodeId.ToString("X"));
                log.Debug(message);
            }

            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // Decoded the same way as the average current, with subindex 3 passed in the event
                // data.
                OnForwardVoltageChanged(new AnalogInput16ChangedEventArgs(e.Object.MappedObject.SubIndex,
                        BitConverter.ToInt16(data, 0)));
            }
        }
        #endregion //Register Events

        #region Private Methods

        private int GetModeRegister()
        {
            // The mode register is a single byte in the dictionary and is returned as int for the
            // LedControlRegister constructor.
            return GetDeviceDictionaryByte(LedModeRegisterIndex);
        }

        private void SetModeRegister(int register)
        {
            // Convert.ToByte throws OverflowException for values outside 0 to 255 before anything
            // is written, leaving the cache unchanged. On success the cache is rebuilt from the
            // value just written, not re-read from the device.
            SetDeviceDictionaryValue(LedModeRegisterIndex, Convert.ToByte(register));
            modeRegister = new LedControlRegister(register);
        }

        #endregion //Private Methods
    }
}
