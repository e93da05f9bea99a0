using System;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS401;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Can.Device
{
	/// <summary>
	/// Candelabra I LED illuminator
	/// </summary>
	[ActivationFactory("LedI", false)]
	public class LedIlluminatorI : CanNode
	{
		#region Constructor

		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="dev">object which provide access to Element List</param>
		[CLSCompliant(false)]
		public LedIlluminatorI(IDS301Device dev)
			: base(dev)
		{
            if (dev == null)
            {
                throw new ArgumentNullException("dev", "DS301Device is NullReferenceException");
            }
		}

		#endregion Constructor

		#region Fields

		private static readonly ILog log = LogManager.GetLogger(typeof(LedIlluminatorI));

        /// <summary>
		/// The Product Code for:
		///		SE Form factor
		///		White LED
		///		HW Link = 0
		///		HW Switch = 1
		///		HW Software = 1
		///		HW Version = 0.1
		/// </summary>
        public const int CandelabraIProductCode = 645010201;

        private LedControlRegister modeRegister;
        private int minIntensityValue;
        private int maxIntensityValue;
        private int minPwmFrequency;
        private int maxPwmFrequency;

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

        private static CanIndex LedIntensityRegisterIndex = new CanIndex(0x2001, 0x00, true, LedIntensityDisplayName);
        private static CanIndex LedModeRegisterIndex = new CanIndex(0x2000, 0x00, true, LedModeDisplayName);
        private static CanIndex LedMaxAvgCurrentLimitRegisterIndex = new CanIndex(0x2002, 0x00, false, LedMaxAvgCurrentLimitDisplayName);
        private static CanIndex LedMaxPeakCurrentLimitRegisterIndex = new CanIndex(0x2003, 0x00, false, LedMaxPeakCurrentLimitDisplayName);
        private static CanIndex LedMaxForwardVoltageLimitRegisterIndex = new CanIndex(0x2004, 0x00, false, LedMaxForwardVoltageLimitDisplayName);
        private static CanIndex LedPwmLockPhaseRegisterIndex = new CanIndex(0x2005, 0x00, true, LedPwmLockPhaseDisplayName);
        private static CanIndex LedPwmFrequencyRegisterIndex = new CanIndex(0x2006, 0x00, true, LedPwmFrequencyDisplayName);
        private static CanIndex LedAvgCurrentRegisterIndex = new CanIndex(0x6401, 0x01, false, LedAvgCurrentDisplayName);
        private static CanIndex LedPeakCurrentRegisterIndex = new CanIndex(0x6401, 0x02, false, LedPeakCurrentDisplayName);
        private static CanIndex LedForwardVoltageRegisterIndex = new CanIndex(0x6401, 0x03, false, LedForwardVoltageDisplayName);
        private static CanIndex LedExtVinVoltageRegisterIndex = new CanIndex(0x6401, 0x04, false, LedExtVinVoltageDisplayName);

        private const int DefaultMinIntensity = 0;
        private const int DefaultMaxIntensity = 65535;
        private const int DefaultMinPwmFrequency = 0;
        private const int DefaultMaxPwmFrequency = 100000;
		#endregion

		#region Events

        private EventHandler<AnalogInput16ChangedEventArgs> averageCurrentChanged;
        private EventHandler<AnalogInput16ChangedEventArgs> peakCurrentChanged;
        private EventHandler<AnalogInput16ChangedEventArgs> forwardVoltageChanged;

        /// <summary>
        /// Occurs when the average current LED register is changed.
        /// </summary>
        public event EventHandler<AnalogInput16ChangedEventArgs> AverageCurrentChanged
        {
            add { averageCurrentChanged += value; }
            remove { averageCurrentChanged -= value; }
        }

        /// <summary>
        /// Occurs when the peak current LED register is changed.
        /// </summary>
        public event EventHandler<AnalogInput16ChangedEventArgs> PeakCurrentChanged
        {
            add { peakCurrentChanged += value; }
            remove { peakCurrentChanged -= value; }
        }

        /// <summary>
        /// Occurs when the forward voltage LED register is changed.
        /// </summary>
        public event EventHandler<AnalogInput16ChangedEventArgs> ForwardVoltageChanged
        {
            add { forwardVoltageChanged += value; }
            remove { forwardVoltageChanged -= value; }
        }

		#endregion

		#region Properties

		/// <summary>
		/// On/Off Register enabled property
		/// </summary>
		public bool IsEnabled
		{
            set
            {
                if (!modeRegister.IsEnabled.Equals(value))
                {
                    SetModeRegister(LedControlRegister.SetEnabled(modeRegister.Register, value));
                }
            }

			get
			{
				return modeRegister.IsEnabled;
			}
		}

		/// <summary>
		/// LED Mode Register Operation property
		/// </summary>
		public LedModeOfOperation ModeOfOperation
		{
			set
			{
                if (!modeRegister.ModeOfOperation.Equals(value))
                {
                    SetModeRegister(LedControlRegister.SetModeOfOperation(modeRegister.Register, value));
                }
			}

			get
			{
				return modeRegister.ModeOfOperation;
			}
		}

		/// <summary>
		/// Is Pwm Phase Locked property
		/// </summary>
		public bool IsPwmPhaseLocked
		{
			set
			{
                if (!modeRegister.IsPwmPhaseLocked.Equals(value))
                {
                    SetModeRegister(LedControlRegister.SetPhaseLocked(modeRegister.Register, value));
                }
			}

			get
			{
				return modeRegister.IsPwmPhaseLocked;
			}
		}

		/// <summary>
		/// Phase Lock Signal Register
		/// </summary>
		public LedPhaseLockSignal PhaseLockSignal
		{
			set
			{
                if (!modeRegister.PhaseLockSignal.Equals(value))
                {
                    SetModeRegister(LedControlRegister.SetPhaseLockSignal(modeRegister.Register, value));
                }
			}

			get
			{
				return modeRegister.PhaseLockSignal;
			}
		}

        /// <summary>
        /// Phase Lock Edge Register
        /// </summary>
        public PhaseLockEdge PhaseLockEdge
        {
            set
            {
                if (!modeRegister.PhaseLockEdge.Equals(value))
                {
                    SetModeRegister(LedControlRegister.SetPhaseLockEdge(modeRegister.Register, value));
                }
            }

            get
            {
                return modeRegister.PhaseLockEdge;
            }
        }

		/// <summary>
		/// External Vin Control Enabled property
		/// </summary>
		public bool IsExternalVinControlEnabled
		{
			set
			{
                if (!modeRegister.IsExternalVinControlEnabled.Equals(value))
                {
                    SetModeRegister(LedControlRegister.SetExternalVinControlEnabled(modeRegister.Register, value));
                }
			}

			get
			{
				return modeRegister.IsExternalVinControlEnabled;
			}
		}

		/// <summary>
		/// Is Pulse Integrated property
		/// </summary>
		public bool IsPulseIntegrated
		{
			set
			{
				if (IsPulseIntegrationSupported && !modeRegister.IsPulseIntegrated.Equals(value))
				{
                    SetModeRegister(LedControlRegister.SetPulseIntegrationEnabled(modeRegister.Register, value));
				}
			}

			get
			{
				return modeRegister.IsPulseIntegrated;
			}
		}

		/// <summary>
		/// Is the light pulse integration mode supported.
		/// </summary>
		public virtual bool IsPulseIntegrationSupported
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Pulse width mode of operation.
		/// </summary>
		public bool IsPulseWidthMode
		{
			get
			{
				return modeRegister.IsPulseWidthModeEnabled;
			}

			set
			{
				if (IsPulseWidthSupported && !modeRegister.IsPulseWidthModeEnabled.Equals(value))
				{
                    SetModeRegister(LedControlRegister.SetPulseWidthModeEnabled(modeRegister.Register, value));
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the pulse width mode of operations is supported.
		/// </summary>
		public virtual bool IsPulseWidthSupported
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the LED control register.
		/// </summary>
		public LedControlRegister ControlRegister
		{
			get
			{
				return modeRegister;
			}
		}

        /// <summary>
        /// Gets the minimum PWM frequency in Hz.
        /// </summary>
        public int MinPwmFrequency
        {
            get
            {
                return minPwmFrequency;
            }
        }

        /// <summary>
        /// Gets the maximum PWM frequency in Hz.
        /// </summary>
        public int MaxPwmFrequency
        {
            get
            {
                return maxPwmFrequency;
            }
        }

        /// <summary>
        /// Gets the minimum intensity value.
        /// </summary>
        public int MinIntensityValue
        {
            get
            {
                return minIntensityValue;
            }
        }

        /// <summary>
        /// Gets the maximum intensity value.
        /// </summary>
        public int MaxIntensityValue
        {
            get
            {
                return maxIntensityValue;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// This method is used to initialize the candelabra device object.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();
            InitializeTransmitPdoProcessing();
            MakeDeviceStateCurrent();
            SetHardwareDeviceState(Metrology.Instrument.Interfaces.Component.HardwareDeviceState.Off);
        }

        /// <summary>
        /// This fuction makes the device state current
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            modeRegister = new LedControlRegister(GetModeRegister());

            //// Store maximum and minimum range values in private members
            ushort minIntensity;
            ushort maxIntensity;
            VarObject tempObject = Dictionary.VarObjects.GetVarObjectByIndex(LedIntensityRegisterIndex);
            DictionaryEntryConverter.TryParseUInt16(tempObject.LowLimit, out minIntensity, DefaultMinIntensity);
            minIntensityValue = minIntensity;
            DictionaryEntryConverter.TryParseUInt16(tempObject.HighLimit, out maxIntensity, DefaultMaxIntensity);
            maxIntensityValue = maxIntensity;

            //// PwmFrequency range
            uint minPwmFreq;
            uint maxPwmFreq;
            tempObject = Dictionary.VarObjects.GetVarObjectByIndex(LedPwmFrequencyRegisterIndex);
            DictionaryEntryConverter.TryParseUInt32(tempObject.LowLimit, out minPwmFreq, DefaultMinPwmFrequency);
            minPwmFrequency = Convert.ToInt32(minPwmFreq);
            DictionaryEntryConverter.TryParseUInt32(tempObject.HighLimit, out maxPwmFreq, DefaultMaxPwmFrequency);
            maxPwmFrequency = Convert.ToInt32(maxPwmFreq);
        }
        /// <summary>
        /// Gets the light level percentage.  0 = no light, 100 = maximum sellable light
        /// </summary>
        public float GetLightLevelPercent()
        {
            int lightLevel = GetLightLevel();
            return ((float)(lightLevel - MinIntensityValue) / (MaxIntensityValue - MinIntensityValue)) * 100.0f;
        }

        /// <summary>
        /// Sets the light level percentage.  0-100. 0 = no light, 100 = maximum sellable light
        /// </summary>
        public void SetLightLevelPercent(float percent)
        {
            if (percent < 0 || percent > 100)
            {
                throw new ArgumentOutOfRangeException("percent", percent, "Light level percent is not between 0 and 100.");
            }

            int maxLightLevel = MaxIntensityValue;
            int minLightLevel = MinIntensityValue;
            int newLightLevel = minLightLevel + (int)Math.Round(((percent / 100.0f) * (maxLightLevel - minLightLevel)));
            SetLightLevel(newLightLevel);
        }

		/// <summary>
		/// Is used to get the value of Led light level.
		/// </summary>
		/// <returns>The current LED intensity level.</returns>
        public int GetLightLevel()
        {
            return GetDeviceDictionaryUInt16(LedIntensityRegisterIndex);
        }

		/// <summary>
		/// Sets the LED light intensity level.
		/// </summary>
		/// <param name="level">level LED light intensity level</param>
		public void SetLightLevel(int level)
		{
            ushort newLevel = Convert.ToUInt16(level);
            SetDeviceDictionaryValue(LedIntensityRegisterIndex, newLevel);
		}

		/// <summary>
		/// Is used to get the value for Pwm Phase
		/// </summary>
		/// <returns>The PWM lock phase.</returns>
		[CLSCompliant(false)]
		public UInt32 GetPwmPhase()
		{
            return GetDeviceDictionaryUInt16(LedPwmLockPhaseRegisterIndex);
		}

		/// <summary>
		/// Is used to get value for Pwm Frequency
		/// </summary>
		/// <returns>The PWM frequency.</returns>
		[CLSCompliant(false)]
		public UInt32 GetPwmFrequency()
		{
			return GetDeviceDictionaryUInt32(LedPwmFrequencyRegisterIndex);
		}

		/// <summary>
		/// Is used to set the value for Pwm Phase
		/// </summary>
		/// <param name="pwmLockPhase">The PWM lock phase to set.</param>
		[CLSCompliant(false)]
		public void SetPwmPhase(UInt32 pwmLockPhase)
		{
            SetDeviceDictionaryValue(LedPwmLockPhaseRegisterIndex, (ushort)pwmLockPhase);
		}

		/// <summary>
		/// Is used to set the value for Pwm Frequency
		/// </summary>
		/// <param name="frequency">The PWM frequency to set.</param>
		[CLSCompliant(false)]
		public void SetPwmFrequency(UInt32 frequency)
		{
            SetDeviceDictionaryValue(LedPwmFrequencyRegisterIndex, frequency);
		}

        /// <summary>
        /// Gets the LED max average current limit in amps.  A value of 1000 = 1A
        /// </summary>
        [CLSCompliant(false)]
        public uint GetMaxAverageCurrentLimit()
        {
            return GetDeviceDictionaryUInt16(LedMaxAvgCurrentLimitRegisterIndex);
        }

        /// <summary>
        /// Gets the LED max peak current limit in amps.  A value of 1000 = 1A
        /// </summary>
        [CLSCompliant(false)]
        public uint GetMaxPeakCurrentLimit()
        {
            return GetDeviceDictionaryUInt16(LedMaxPeakCurrentLimitRegisterIndex);
        }

        /// <summary>
        /// Gets the LED max forward voltage limit in volts.  A value of 1000 = 1V
        /// </summary>
        [CLSCompliant(false)]
        public uint GetMaxForwardVoltageLimit()
        {
            return GetDeviceDictionaryUInt16(LedMaxForwardVoltageLimitRegisterIndex);
        }

        /// <summary>
        /// Gets the LED peak current in amps.  A value of 1000 = 1A
        /// </summary>
        [CLSCompliant(false)]
        public uint GetPeakCurrent()
        {
            return GetDeviceDictionaryUInt16(LedPeakCurrentRegisterIndex);
        }

        /// <summary>
        /// Gets the LED average current in amps.  A value of 1000 = 1A
        /// </summary>
        [CLSCompliant(false)]
        public uint GetAverageCurrent()
        {
            return GetDeviceDictionaryUInt16(LedAvgCurrentRegisterIndex);
        }

        /// <summary>
        /// Gets the LED forward voltage in volts.  A value of 1000 = 1V
        /// </summary>
        [CLSCompliant(false)]
        public uint GetForwardVoltage()
        {
            return GetDeviceDictionaryUInt16(LedForwardVoltageRegisterIndex);
        }

        [CLSCompliant(false)]
        public uint GetExtVinVoltage()
        {
            return GetDeviceDictionaryUInt16(LedExtVinVoltageRegisterIndex);
        }

        /// <summary>
        /// Sets the maximum LED average current limit in amps.  A value of 1000 = 1A.
        /// The Maximum Current Limit can be as high as the LED can support.
        /// Typically, the LED will be turned off at a level below this limit
        /// in order to assure that the MES-MCL operates only as designed and
        /// will not go into an emergency shut down.
        /// </summary>
        /// <param name="maxAverageCurrent">Max Average Current Limit</param>
        public void SetMaxAverageCurrentLimit(int maxAverageCurrent)
        {
            SetDeviceDictionaryValue(LedMaxAvgCurrentLimitRegisterIndex, (ushort)maxAverageCurrent);
        }

        /// <summary>
        /// Sets the maximum LED peak current limit in amps.  A value of 1000 = 1A.
        /// The Maximum Current Limit can be as high as the LED can support.
        /// Typically, the LED will be turned off at a level below this limit
        /// in order to assure that the MES-MCL operates only as designed and
        /// will not go into an emergency shut down.
        /// </summary>
        /// <param name="maxPeakCurrent">Max Peak Current Limit</param>
        public void SetMaxPeakCurrentLimit(int maxPeakCurrent)
        {
            SetDeviceDictionaryValue(LedMaxPeakCurrentLimitRegisterIndex, (ushort)maxPeakCurrent);
        }

        /// <summary>
        /// Sets the maximum LED forward Voltage limit in Volts.  A value of 1000 = 1V.
        /// The Maximum Current Limit can be as high as the LED can support.
        /// Typically, the LED will be turned off at a level below this limit
        /// in order to assure that the MES-MCL operates only as designed and
        /// will not go into an emergency shut down.
        /// </summary>
        /// <param name="maxForwardVoltage">Max Forward Voltage Limit</param>
        public void SetMaxForwardVoltageLimit(int maxForwardVoltage)
        {
            SetDeviceDictionaryValue(LedMaxForwardVoltageLimitRegisterIndex, (ushort)maxForwardVoltage);
        }

        /// <summary>
        /// This method ensures that the dictionary objects in the candelabra are able to be
        /// accessible 
        /// </summary>
        protected override void VerifyDeviceConfiguration()
        {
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
        }

        /// <summary>
        /// This method register the candelabra PDO events
        /// </summary>
        protected override void RegisterPdoEvents()
        {
        }

        /// <summary>
        /// Raises the AverageCurrentChanged event.
        /// </summary>
        /// <param name="e">Contains the new average current.</param>
        protected void OnAverageCurrentChanged(AnalogInput16ChangedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                var message = string.Format("ID:{0} OnAverageCurrentChanged - current: {1}", NodeId.ToString("X"), e.Input);
                log.Debug(message);
            }

            if (averageCurrentChanged != null)
            {
                averageCurrentChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the PeakCurrentChanged event.
        /// </summary>
        /// <param name="e">Contains the new peak current.</param>
        protected void OnPeakCurrentChanged(AnalogInput16ChangedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                var message = string.Format("ID:{0} OnPeakCurrentChanged - current: {1}", NodeId.ToString("X"), e.Input);
                log.Debug(message);
            }

            if (peakCurrentChanged != null)
            {
                peakCurrentChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the ForwardVoltageChanged event.
        /// </summary>
        /// <param name="e">Contains the new forward voltage.</param>
        protected void OnForwardVoltageChanged(AnalogInput16ChangedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                var message = string.Format("ID:{0} OnForwardVoltageChanged - voltage: {1}", NodeId.ToString("X"), e.Input);
                log.Debug(message);
            }

            if (forwardVoltageChanged != null)
            {
                forwardVoltageChanged(this, e);
            }
        }

        /// <summary>
        /// This fuction overrides base classes fuction by registering EMCY events
        /// </summary>
        protected override void RegisterCanEmcyEvents()
        {
        }

		#endregion

		#region Private Methods

        /// <summary>
        /// Create the data processors for processing PDO's
        /// </summary>
        private void InitializeTransmitPdoProcessing()
        {
            InnerTransmitPdoDataProcessors.Clear();
            foreach (PdoMap pdoMap in Dictionary.TransmitPdoMaps)
            {
                PdoDataProcessor pdoDataProcessor = null;
                if (pdoMap.IsEnabled)
                {
                    PdoVarObjectCollection pdoVarObjectCollection = pdoMap.PdoVarObjects;
                    foreach (PdoVarObject pdoObject in pdoVarObjectCollection)
                    {
                        //// The index values on which the data is handled
                        if (LedAvgCurrentRegisterIndex.Index == pdoObject.MappedObject.Index && LedAvgCurrentRegisterIndex.SubIndex == pdoObject.MappedObject.SubIndex)
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoObject, OnReceiveAverageCurrent);
                        }
                        else if (LedPeakCurrentRegisterIndex.Index == pdoObject.MappedObject.Index && LedPeakCurrentRegisterIndex.SubIndex == pdoObject.MappedObject.SubIndex)
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoObject, OnReceivePeakCurrent);
                        }
                        else if (LedForwardVoltageRegisterIndex.Index == pdoObject.MappedObject.Index && LedForwardVoltageRegisterIndex.SubIndex == pdoObject.MappedObject.SubIndex)
                        {
                            pdoDataProcessor = new PdoDataProcessor(pdoObject, OnReceiveForwardVoltage);
                        }

                        if (pdoDataProcessor != null && !InnerTransmitPdoDataProcessors.Contains(pdoDataProcessor))
                        {
                            InnerTransmitPdoDataProcessors.Add(pdoDataProcessor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This fuction is called when we receive the message on the average current index
        /// </summary>
        /// <param name="sender">It is the object which raise the event</param>
        /// <param name="e">comtains event data</param>
        private void OnReceiveAverageCurrent(object sender, DataProcessorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                string message = string.Format("ID:{0} OnReceiveAverageCurrent", NodeId.ToString("X"));
                log.Debug(message);
            }

            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                OnAverageCurrentChanged(new AnalogInput16ChangedEventArgs(e.Object.MappedObject.SubIndex, BitConverter.ToInt16(data, 0)));
            }
        }

        /// <summary>
        /// This fuction is called when we receive the message on the peak current index
        /// </summary>
        /// <param name="sender">It is the object which raise the event</param>
        /// <param name="e">comtains event data</param>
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
                OnPeakCurrentChanged(new AnalogInput16ChangedEventArgs(e.Object.MappedObject.SubIndex, BitConverter.ToInt16(data, 0)));
            }
        }

        /// <summary>
        /// This fuction is called when we receive the message on the forward voltage index
        /// </summary>
        /// <param name="sender">It is the object which raise the event</param>
        /// <param name="e">comtains event data</param>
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
                OnForwardVoltageChanged(new AnalogInput16ChangedEventArgs(e.Object.MappedObject.SubIndex, BitConverter.ToInt16(data, 0)));
            }
        }

        /// <summary>
        /// This fuction read the value of Mode Register of candelabra
        /// </summary>
        /// <returns> integer representation of Mode register of candelabra</returns>
        private int GetModeRegister()
        {
            return GetDeviceDictionaryByte(LedModeRegisterIndex);
        }

        /// <summary>
        /// This fuction sets the mode register of candelabra to the requested value
        /// </summary>
        /// <param name="register">integer representation of LED Mode register to set</param>
        private void SetModeRegister(int register)
        {
            SetDeviceDictionaryValue(LedModeRegisterIndex, Convert.ToByte(register));
            modeRegister = new LedControlRegister(register);
        }
        #endregion
  }
}
