/*
 * Drives the second motor of a dual-motor CAN controller as a light-level wheel. A percentage is
 * mapped linearly onto the raw range taken from the dictionary limits of register 0x2028 sub 0 and
 * written to that register, and the caller then blocks until a status-word change reports that the
 * move has finished. Motor 2 status-word notifications drive the MoveStart/MoveComplete and
 * HomeStart/HomeComplete events through edge flags, and the complete handlers finish whichever
 * AsyncResult the Begin methods stored. Transmit PDOs that map the target register feed
 * TargetLightLevel, and every percent conversion uses the limits that MakeDeviceStateCurrent
 * stores.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Device.DualMotor;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device
{
    /// <summary>
    /// Registers the class with the activation factory under the key "NDWheel", so it can be
    /// created from that name.
    /// </summary>
    [ActivationFactory("NDWheel", false)]
    public class NDWheel : DualMotorDriver
    {
        #region Static Members

        private static readonly ILog Log = LogManager.GetLogger(typeof (NDWheel));

        /// <summary>
        /// In milliseconds: the EndSetLightLevel wait and also the total time BeginSetLightLevel
        /// polls for an earlier move to clear.
        /// </summary>
        public const int DefaultMoveTimeout = 20000;
        /// <summary>
        /// In milliseconds: how long EndHome waits for the home to be reported complete.
        /// </summary>
        private const int DefaultHomeTimeout = 15000;
        /// <summary>
        /// The target register holds the raw light level, not a percent. Its dictionary LowLimit
        /// and HighLimit become the intensity range, and PDOs mapping it report the current target.
        /// The parameter names are consts, so they are compile-time values and can be used here
        /// before their declarations.
        /// </summary>
        private static CanIndex LlcTargetPercentRegisterIndex = new CanIndex(0x2028, 0x00, true, ndwLlcTargetPctParameterName2);
        /// <summary>
        /// Read as a signed 16-bit value and stored as its absolute value in MaxTravel.
        /// </summary>
        private static CanIndex LlcMaxTravelRegisterIndex = new CanIndex(0x2029, 0x01, true, ndwLlcMaxTravelParameterName2);

        /// <summary>
        /// Parameter name in the dcf used to retreieve the target light level percent
        /// from the DCF file.
        /// </summary>
        private const string ndwLlcTargetPctParameterName2 = "Motor 2 LLC Target Percent";

        /// <summary>
        /// Parameter name in the dcf used to retreieve the maximum travel position
        /// of the LLC from the DCF file.
        /// </summary>
        private const string ndwLlcMaxTravelParameterName2 = "Motor 2 LLC Travel";

        /// <summary>
        /// The default minimum motor intensity percentage value.
        /// </summary>
        private const int DefaultMinIntensity = 0;

        /// <summary>
        /// The default maximum motor intensity percentage value.
        /// </summary>
        private const int DefaultMaxIntensity = 65535;

        #endregion

        /// <summary>
        /// Defaults to true in the constructor, so a new wheel homes and goes to 50 percent during
        /// initialization unless this is cleared first.
        /// </summary>
        private bool homeOnInitialize;
        /// <summary>
        /// Edge flag: set by the first moving status word and cleared by the first not-moving one,
        /// so each move raises MoveStart and MoveComplete once.
        /// </summary>
        private bool _moveInProgress;
        /// <summary>
        /// Edge flag for homing, with the same role as _moveInProgress.
        /// </summary>
        private bool _homeInProgress;
        /// <summary>
        /// Raw value that maps to 0 percent. It comes from the register's LowLimit in
        /// MakeDeviceStateCurrent and is 0 before that.
        /// </summary>
        private int _minIntensityValue;
        /// <summary>
        /// Raw value that maps to 100 percent. It comes from the register's HighLimit in
        /// MakeDeviceStateCurrent.
        /// </summary>
        private int _maxIntensityValue;
        private int _maxTravel;
        /// <summary>
        /// Last target level received by PDO. Writes through SetLightLevel do not set it directly,
        /// so it only changes when the device reports a new value.
        /// </summary>
        private int _targetLevel;

        /// <summary>
        /// Non-null while a light-level write awaits completion. OnMoveComplete completes it, and
        /// EndSetLightLevel clears it on every path.
        /// </summary>
        private AsyncResult _currentMoveAsyncResult;
        /// <summary>
        /// Non-null while a home awaits completion. OnHomeComplete completes it, and EndHome clears
        /// it.
        /// </summary>
        private AsyncResult _currentHomeAsyncResult;

        [CLSCompliant(false)] public NDWheel(IDS301Device dev) : base(dev)
        {
            homeOnInitialize = true;
        }

        /// <summary>
        /// Base initialization runs first, so the dictionary and communication are set up before
        /// homing sends a control word.
        /// </summary>
        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();

            if (this.HomeOnInitialize)
            {
                // Homing must come first, because BeginSetLightLevel throws NotHomedException
                // unless the home status is HomeCompleted.
                Home();
                // With limits 0 and 65535, 50 percent gives Math.Round(32767.5), which rounds to
                // the even value 32768.
                SetLightLevel(50);
            }
            SetHardwareDeviceState(HardwareDeviceState.AvailableAndOnline);
        }

        #region Properties

        public bool IsEnabled
        {
            get  {  return Motor2StatusWord.IsEnabled;  }
        }

        public bool IsMoving
        {
            get  {  return Motor2StatusWord.IsMoving;  }
        }

        public bool IsHomed
        {
            get  {  return Motor2StatusWord.HomeStatus == MotorHomeStatus.HomeCompleted;  }
        }

        public bool IsHoming
        {
            get  {  return Motor2StatusWord.HomeStatus == MotorHomeStatus.HomeInProcess;  }
        }

        /// <summary>
        /// The getter returns the PDO-reported level. The setter writes and blocks until the move
        /// completes or times out.
        /// </summary>
        public int TargetLightLevel
        {
            get {  return _targetLevel; }
            set
            {
                SetLightLevelInternal(value);
            }
        }

        /// <summary>
        /// Percent view of the same value. For example, 32768 with limits 0..65535 reads back as
        /// about 50.0008.
        /// </summary>
        public double TargetLightLevelPercent
        {
            get { return ConvertPositionToPercent(_targetLevel); }
            set { SetLightLevelInternal(ConvertPercentToPosition(value)); }
        }

        public int MinIntensityValue
        {
            get {  return _minIntensityValue;  }
        }

        public int MaxIntensityValue
        {
            get {  return _maxIntensityValue;  }
        }

        public int MaxTravel
        {
            get {   return _maxTravel; }
        }

        public bool HomeOnInitialize
        {
            get  {  return homeOnInitialize;  }
            set  {  homeOnInitialize = value; }
        }

        #endregion

        /// <summary>
        /// Adds a processor for each enabled transmit PDO entry that maps the target register, so
        /// device reports reach OnReceiveTargetLightLevel.
        /// </summary>
        protected override void InitializeTransmitPdoProcessing()
        {
            base.InitializeTransmitPdoProcessing();

            foreach (PdoMap map in this.Dictionary.TransmitPdoMaps)
            {
                PdoDataProcessor targetLightLevelProcessor = null;
                if (map.IsEnabled)
                {
                    var varObjects = map.PdoVarObjects;
                    foreach (var varObject in varObjects)
                    {
                        // Check to see if this pdo contains the target light level...
                        if (LlcTargetPercentRegisterIndex.Index == varObject.MappedObject.Index
                            && LlcTargetPercentRegisterIndex.SubIndex == varObject.MappedObject.SubIndex)
                        {
                            // A match needs both index and sub-index equal. Entries for other
                            // objects leave the processor null and add nothing.
                            targetLightLevelProcessor = new PdoDataProcessor(varObject,OnReceiveTargetLightLevel);
                        }
                        
                        // The Contains check prevents adding a duplicate processor if this setup
                        // runs more than once.
                        if (targetLightLevelProcessor != null && !this.InnerTransmitPdoDataProcessors.Contains(targetLightLevelProcessor))
                        {
                            this.InnerTransmitPdoDataProcessors.Add(targetLightLevelProcessor);
                        }
                        // Resets the variable for each entry, so one match is not added again for
                        // the entries that follow it.
                        targetLightLevelProcessor = null;
                    }
                }
            }
        }

        protected override void VerifyDeviceConfiguration()
        {
            base.VerifyDeviceConfiguration();

            // Both registers must be present in the configuration, because later reads and writes
            // address them directly.
            this.VerifyCommunicationVarObject(LlcTargetPercentRegisterIndex);
            this.VerifyCommunicationVarObject(LlcMaxTravelRegisterIndex);
        }

        public override void MakeDeviceStateCurrent()
        {
            if (Log.IsTraceEnabled)
            {
                Log.Trace("ID: " + this.NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }
            
            ushort shortVer;
            // The limits come from the dictionary's description of the register, not from reading
            // the device.
            var lightLevelPercentVarObject = this.Dictionary.VarObjects.GetVarObjectByIndex(LlcTargetPercentRegisterIndex);
            // DefaultMinIntensity, which is 0, is passed as the fallback value when the LowLimit
            // text does not parse as a UInt16.
            DictionaryEntryConverter.TryParseUInt16(lightLevelPercentVarObject.LowLimit, out shortVer, DefaultMinIntensity);
            _minIntensityValue = shortVer;

            // Fetch and store the devices maximum light level intensity packcage
            lightLevelPercentVarObject = this.Dictionary.VarObjects.GetVarObjectByIndex(LlcTargetPercentRegisterIndex);
            // DefaultMaxIntensity, which is 65535, is passed as the fallback value for the
            // HighLimit.
            DictionaryEntryConverter.TryParseUInt16(lightLevelPercentVarObject.HighLimit, out shortVer, DefaultMaxIntensity);
            _maxIntensityValue = shortVer;

            // Widening to Int32 before Math.Abs means even -32768 becomes 32768 without overflow.
            _maxTravel = Math.Abs(GetMaxTravelFromDevice());
            
            // The base call runs last, after the limits used by the percent conversions have been
            // stored.
            base.MakeDeviceStateCurrent();
        }

        private void OnReceiveTargetLightLevel(object sender, DataProcessorEventArgs e)
        {
            // Uses the mapped object to extract this value's bytes from the PDO payload. A null
            // result is ignored.
            var data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data != null)
            {
                // The first two extracted bytes are read as an unsigned 16-bit raw level, so
                // values range from 0 to 65535.
                OnTargetLightLevelChanged(new Int32ValueEventArgs(System.BitConverter.ToUInt16(data, 0)));
            }
        }

        /// <summary>
        /// This event is raised when the target light level changes.
        /// </summary>
        public event EventHandler<Int32ValueEventArgs> TargetLightLevelChanged;

        /// <summary>
        /// Raises the <see cref= "TargetLightLevelChanged"/> event.
        /// </summary>
        /// <param name="e"><see cref= "Int32ValueEventArgs"/> object that contains the event data.</param>
        protected virtual void OnTargetLightLevelChanged(Int32ValueEventArgs e)
        {
            // Repeated PDOs carrying an unchanged level neither update the field nor raise the
            // event.
            if (_targetLevel != e.Value)
            {
                if (Log.IsTraceEnabled)
                {
                    var eventMessage = string.Format("ID:{0} OnTargetLightLevelChanged - current: {1}, new: {2}", this.NodeId.ToString("X"), _targetLevel.ToString("X"), e.Value.ToString("X"));
                    Log.Trace(eventMessage);
                }

                _targetLevel = e.Value;
                EventDispatcher.Fire(TargetLightLevelChanged, this, e);
            }
        }

        /// <summary>
        /// The base handler runs first. Then each status word is turned into start or complete
        /// calls, and the edge flags filter out repeats.
        /// </summary>
        protected override void OnMotor2StatusWordChanged(Motor2StatusWordChangedEventArgs e)
        {
            base.OnMotor2StatusWordChanged(e);

            if (e.StatusWord.IsMoving)
            {
                // Every moving status word calls this, but only the first one after a not-moving
                // state raises MoveStart.
                OnMoveStart(EventArgs.Empty);
            }
            else
            {
                // Completing the pending write here is what lets EndSetLightLevel return. If no
                // moving status was seen first, the flag is false and nothing is completed.
                OnMoveComplete(EventArgs.Empty);
            }

            // Only HomeInProcess starts a home. NotHomed triggers neither start nor complete, and
            // every other status counts as completion.
            if (e.StatusWord.HomeStatus == MotorHomeStatus.HomeInProcess)
            {
                OnHomeStart(EventArgs.Empty);
            }
            else if (e.StatusWord.HomeStatus != MotorHomeStatus.NotHomed)
            {
                OnHomeComplete(EventArgs.Empty);
            }
        }

        /// <summary>
        /// This event is raised when the device starts its move operation.
        /// </summary>
        public event EventHandler MoveStart;
        
        /// <summary>
        /// Raises the <see cref= "MoveStart"/> event.
        /// </summary>
        /// <param name="e"><see cref= "EventArgs"/> object that contains the event data.</param>
        protected void OnMoveStart(EventArgs e)
        {
            if (!_moveInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnMoveStart, ID:{0}.", base.NodeId.ToString("X"));
                }
                _moveInProgress = true;
                EventDispatcher.Fire(MoveStart, this, e);
            }
        }

        /// <summary>
        /// This event is raised when the device has completed its move operation.
        /// </summary>
        public event EventHandler MoveComplete;

        /// <summary>
        /// Raises the <see cref= "MoveComplete"/> event.
        /// </summary>
        /// <param name="e"><see cref= "EventArgs"/> object that contains the event data.</param>
        protected void OnMoveComplete(EventArgs e)
        {
            if (_moveInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnMoveComplete, ID:{0}.", base.NodeId.ToString("X"));
                }
                _moveInProgress = false;
                
                if (_currentMoveAsyncResult != null)
                {
                    // The false argument marks completion as asynchronous, coming from a status
                    // notification rather than the calling thread.
                    _currentMoveAsyncResult.SetAsCompleted(null, false);
                }
                EventDispatcher.Fire(MoveComplete, this, e);
            }
        }

        /// <summary>
        /// This event is raised when the device starts its home operation.
        /// </summary>
        public event EventHandler HomeStart;

        /// <summary>
        /// Raises the <see cref= "HomeStart"/> event.
        /// </summary>
        /// <param name="e"><see cref= "EventArgs"/> object that contains the event data.</param>
        protected void OnHomeStart(EventArgs e)
        {
            if (!_homeInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnHomeStart, ID:{0}.", base.NodeId.ToString("X"));
                }
                _homeInProgress = true;
                EventDispatcher.Fire(HomeStart, this, e);
            }
        }

        /// <summary>
        /// This event is raised when the device has completed its home operation.
        /// </summary>
        public event EventHandler HomeComplete;

        /// <summary>
        /// Raises the <see cref= "HomeComplete"/> event.
        /// </summary>
        /// <param name="e"><see cref= "EventArgs"/> object that contains the event data.</param>
        protected void OnHomeComplete(EventArgs e)
        {
            if (_homeInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnHomeComplete, ID:{0}.", base.NodeId.ToString("X"));
                }
                _homeInProgress = false;
                
                if (_currentHomeAsyncResult != null)
                {
                    // Wakes EndHome, which is waiting on this result.
                    _currentHomeAsyncResult.SetAsCompleted(null, false);    
                }
                EventDispatcher.Fire(HomeComplete, this, e);
            }
        }

        private void SetLightLevelInternal(int position)
        {
            // Converts the position to a percent because BeginSetLightLevel takes a percent and
            // converts it back. With limits 0..65535, position 1000 gives about 1.5259 percent,
            // which rounds back to 1000.
            var iar = BeginSetLightLevel(ConvertPositionToPercent(position),null, null);
            EndSetLightLevel(iar);
        }

        private void SetLightLevelRegister(int level)
        {
            // Convert.ToUInt16 throws OverflowException outside 0..65535. Positions built from a
            // percent between 0 and 100 stay within the UInt16 limits.
            var data = Convert.ToUInt16(level);
            SetDeviceDictionaryValue(LlcTargetPercentRegisterIndex, data);
        }

        private UInt16 GetCurrentLightLevelRegister()
        {
            // Reads the register from the device, so BeginSetLightLevel compares against the
            // device's current value.
            return this.GetDeviceDictionaryUInt16(LlcTargetPercentRegisterIndex);
        }

        public void SetLightLevel(double percent)
        {
            SetLightLevelInternal(ConvertPercentToPosition(percent));
        }

        public double GetLightLevel()
        {
            return TargetLightLevelPercent;
        }

        public IAsyncResult BeginSetLightLevel(double percent, AsyncCallback callback, object asyncState)
        {
            // The lock makes concurrent callers enter one at a time. It is held during the wait
            // loop below, so a second caller blocks here until the first finishes.
            lock (this)
            {
                if (percent < 0 || percent > 100)
                {
                    throw new ArgumentOutOfRangeException("percent", percent, "Light level percent is not between 0 and 100.");
                }

                // Setting a level before homing has completed is refused.
                if (Motor2StatusWord.HomeStatus != MotorHomeStatus.HomeCompleted)
                {
                    throw new NotHomedException("Cannot set light level, motor is not homed.");
                }

                if (_currentMoveAsyncResult != null)
                {
                    Log.Debug("NDWheel move already in progress.");
                    // Sleep for up to a maximum timeou period, if the operation doesn't
                    // complete within this time-frame, then throw a timeout exception
                    const int sleepCycles = 50;
                    // 20000 / 50 gives 400 ms per sleep. The loop sleeps only while a write is
                    // still pending, so the wait ends early once EndSetLightLevel clears the
                    // field, which it can do because it does not take the lock.
                    var sleepMs = DefaultMoveTimeout / sleepCycles;
                    for (int i = 0; i < sleepCycles; i++)
                    {
                        if (_currentMoveAsyncResult != null)
                        {
                            Thread.Sleep(sleepMs);
                        }
                    }
                    // If the earlier write is still pending after about 20 seconds, this call
                    // fails instead of replacing it.
                    if (_currentMoveAsyncResult != null)
                    {
                        throw new InvalidOperationException("Cannot adjust light level while another light level operation is pending.");
                    }
                }
                
                var result = new AsyncResult(callback, asyncState);

                int desiredPosition = ConvertPercentToPosition(percent);
                UInt16 currentPosition = GetCurrentLightLevelRegister();
                
                // Only a real change is written and waited for. If the level is already correct,
                // the result completes synchronously and EndSetLightLevel returns at once.
                if (Convert.ToInt32(currentPosition) != desiredPosition)
                {
                    // The result is stored before the register write, so an early status change
                    // can still find and complete it.
                    _currentMoveAsyncResult = result;
                    SetLightLevelRegister(desiredPosition);
                }
                else
                {
                    result.SetAsCompleted(null, true);
                }

                return result;
            }
        }

        public void EndSetLightLevel(IAsyncResult asyncResult)
        {
            var result = (AsyncResult)asyncResult;

            try
            {
                bool completed;
                try
                {
                    // Waits up to DefaultMoveTimeout. The completed flag is false when the wait
                    // timed out.
                    result.EndInvoke(DefaultMoveTimeout, out completed);
                }
                finally
                {
                    // Clearing here, even when EndInvoke throws, lets the next BeginSetLightLevel
                    // proceed and resets the move edge for the next move.
                    _currentMoveAsyncResult = null;
                    _moveInProgress = false;
                }

                if (!completed)
                {
                    var message = string.Format("Timed out waiting for stepper motor (0x{0}) move to complete.", NodeId.ToString("X"));
                    var exception = new MoveTimeoutException(message);
                    // Records the timeout exception on the result before throwing, so the result
                    // also carries the failure.
                    result.SetAsCompleted(exception, false);
                    throw exception;
                }
            }
            finally
            {
                // Guarantees no pending write is left behind, whatever exception escapes.
                _currentMoveAsyncResult = null;
            }
        }

        public int ConvertPercentToPosition(double percent)
        {
            // Linear map with rounding. For example, 25 percent with limits 0..65535 gives
            // Math.Round(16383.75), which is 16384.
            Int32 position = MinIntensityValue + (Int32)Math.Round(percent/100 * (MaxIntensityValue - MinIntensityValue));
            return position;
        }

        public double ConvertPositionToPercent(Int32 position)
        {
            // Inverse map with no rounding. For example, 16384 gives about 25.0004.
            return ((position - MinIntensityValue) / (double)(MaxIntensityValue - MinIntensityValue)) * 100;
        }

        private Int32 GetMaxTravelFromDevice()
        {
            // The device holds max travel as a signed 16-bit value.
            return GetDeviceDictionaryInt16(LlcMaxTravelRegisterIndex);     
        }

        #region Move

        #region Home

        public void Home()
        {
            // Blocks for up to DefaultHomeTimeout, and throws HomeTimeoutException if homing is
            // not reported complete in time.
            var iar = BeginHome(null,null);
            EndHome(iar);
        }

        public IAsyncResult BeginHome(AsyncCallback callback, Object asyncState)
        {
            var result = new AsyncResult(callback, asyncState);

            // Stored before the control word is sent, so the status change that ends the home can
            // find it.
            _currentHomeAsyncResult = result;

            // Home is requested by sending motor 2 a control word built by SetHome. Completion
            // arrives later through OnMotor2StatusWordChanged.
            var controlWord = Motor2ControlWord.SetHome();
            SetMotor2ControlWord(controlWord);

            return result;
        }

        public void EndHome(IAsyncResult asyncResult)
        {
            var result = (AsyncResult) asyncResult;
            try
            {
                bool completed;
                try
                {
                    result.EndInvoke(DefaultHomeTimeout, out completed);
                }
                finally
                {
                    // Cleared even on failure, so a later home starts with a fresh edge flag and
                    // no stale result.
                    _currentHomeAsyncResult = null;
                    _homeInProgress = false;
                }
                if (!completed)
                {
                    var message = string.Format("Timed out waiting for stepper motor (0x{0}) home to complete.", NodeId.ToString("X"));
                    var exception = new HomeTimeoutException(message);
                    result.SetAsCompleted(exception, false);
                    throw exception;
                }
            }
            finally
            {
                _currentHomeAsyncResult = null;
            }
        }

        #endregion

        #endregion
        protected override void Dispose(bool disposeManagedResources)
        {
            try
            {
                var hasLock = false;
                try
                {
                    // Takes the same monitor as BeginSetLightLevel, so disposal waits for a caller
                    // that holds it.
                    Monitor.Enter(this, ref hasLock);
                    if (!IsDisposed)
                    {
                    }
                }
                finally
                {
                    if (hasLock)
                    {
                        Monitor.Exit(this);
                    }
                }
            }
            finally
            {
                // The base disposal runs in a finally block, so it happens even if taking the lock
                // throws.
                base.Dispose(disposeManagedResources);
            }
        }
    }
}
