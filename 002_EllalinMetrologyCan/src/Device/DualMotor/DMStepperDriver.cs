/*
 * Drives a dual-motor CAN device through its Motor2 status and control words, turning device
 * status changes into move and home completion. BeginMove writes a target position and BeginHome
 * writes a home control word. Each stores its AsyncResult in a field before the write so that
 * OnMotor2StatusWordChanged, through OnMoveComplete or OnHomeComplete, can complete it. EndMove
 * and EndHome wait on that result with a timeout and clear the field. The _moveInProgress and
 * _homeInProgress flags let each start or complete event fire once per transition, however often
 * status words arrive. Transmit PDO entries for the home offset and the actual position are wired
 * to handlers that raise change events.
 */
using System;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device.DualMotor
{
    [ActivationFactory("DMStepper", false)]
    public class DMStepperDriver : DualMotorDriver
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DMStepperDriver));
        /// <summary>
        /// This entry is read by HomeOffsetPosition, matched against transmit PDO entries, and
        /// required by VerifyDeviceConfiguration.
        /// </summary>
        private static readonly CanIndex CanIndexMotor2HomeOffsetPosition = new CanIndex(0x2022, 0x06, true, "Motor 2 Home Offset Position");
        private const string  Motor2HomeOffsetPositionDisplayName = "Motor 2 Home Offset Position";

        public const int DefaultHomeTimeout = 20000; //default to wait 20 seconds for a home operation.
        public const int DefaultMoveTimeout = 15000; //default to wait 15 seconds for a move.

        /// <summary>
        /// These flags record the last transition seen, so repeated status words with the same
        /// state do not refire MoveStart, MoveComplete, HomeStart or HomeComplete.
        /// </summary>
        private bool _moveInProgress;
        private bool _homeInProgress;

        /// <summary>
        /// This field is set only when BeginMove actually writes a new target. OnMoveComplete
        /// completes it, and EndMove clears it.
        /// </summary>
        private AsyncResult _currentMoveAsyncResult;
        /// <summary>
        /// This event is set when homing completes or when MakeDeviceStateCurrent finds the device
        /// homed. It is reset by BeginHome, by OnHomeStart, and by MakeDeviceStateCurrent when the
        /// device is not homed.
        /// </summary>
        private readonly ManualResetEvent _homeCompletedEvent;
        private AsyncResult _currentHomeAsyncResult;
        
        #region Events

            public event EventHandler MoveStart;
            public event EventHandler MoveComplete;
            public event EventHandler HomeStart;
            public event EventHandler HomeComplete;
            public event EventHandler HomeOffsetPositionChanged;
            public event EventHandler ActualPositionChanged;

        #endregion

        /// <summary>
        /// The home event starts unsignaled, so it reads as not homed until a status word or
        /// MakeDeviceStateCurrent says otherwise.
        /// </summary>
        [CLSCompliant(false)]
        public DMStepperDriver(IDS301Device dev) : base(dev)
        {            
            _homeCompletedEvent = new ManualResetEvent(false);          
        }

        protected override void InitializeImplementation()
        {
            base.InitializeImplementation();

            // This runs after base initialization.
            SetHardwareDeviceState(HardwareDeviceState.DeviceLevelsFull);
        }

        #region DeviceDriverBase
        /// <summary>
        /// Gets a value indicating whether this device is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get
            {
                return Motor2StatusWord.IsEnabled;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device is moving.
        /// </summary>
        /// <value><c>true</c> if this instance is moving; otherwise, <c>false</c>.</value>
        public bool IsMoving
        {
            get
            {
                return Motor2StatusWord.IsMoving;
            }
        }

        /// <summary>
        /// Determines if this instance is homed.
        /// </summary>
        /// <returns><c>true</c> if this instance is homed; otherwise, <c>false</c>.</returns>
        public bool IsHomed
        {
            get
            {
                // HomeCompleted is the only status that counts as homed. HomeInProcess and
                // NotHomed both give false.
                return (Motor2StatusWord.HomeStatus == MotorHomeStatus.HomeCompleted);
            }
        }
        /// <summary>
        /// Determines if this instance is homing.
        /// </summary>
        /// <returns><c>true</c> if this instance is homing; otherwise, <c>false</c>.</returns>
        public bool IsHoming
        {
            get
            {
                return (Motor2StatusWord.HomeStatus == MotorHomeStatus.HomeInProcess);
            }
        }
        
        public int HomeOffsetPosition
        {
            get
            {
                return GetDeviceDictionaryInt32(CanIndexMotor2HomeOffsetPosition);
            }
        }

        /// <summary>
        /// This syncs the home event with the current status word before the base raises its
        /// events.
        /// </summary>
        public override void MakeDeviceStateCurrent()
        {
            if (Log.IsTraceEnabled)
            {
                Log.Trace("ID: " + NodeId.ToString("X") + " MakeDeviceStateCurrent");
            }

            if (IsHomed)
            {
                _homeCompletedEvent.Set(); // will cause EndHome to return immediately.
            }
            else
            {
                _homeCompletedEvent.Reset(); // will cause EndHome to block until the next home completed event.
            }

            base.MakeDeviceStateCurrent(); // Do this last so that events go out after internal data has been set.
        }


        #endregion


        #region Motor Specific Functionality
        /// <summary>
        /// The call blocks until the move completes or DefaultMoveTimeout passes; on a timeout it
        /// throws MoveTimeoutException.
        /// </summary>
        public void Move(int position)
        {
            var asyncResult = BeginMove(position, null, null);
            EndMove(asyncResult);
        }
        /// <summary>
        /// The actual position is read first so that a move to the current position completes at
        /// once, with no write. For example, at 500 a move to 500 completes synchronously, while a
        /// move to 800 stores the result and writes 800. No status change would ever complete the
        /// first case.
        /// </summary>
        public IAsyncResult BeginMove(int position, AsyncCallback callback, object asyncState)
        {
            AsyncResult asyncResult = new AsyncResult(callback, asyncState);

            int actualPosition = GetActualPosition();

            if (actualPosition != position)
            {
                _currentMoveAsyncResult = asyncResult;
                SetTargetPosition(position);                
            }
            else 
            {
                //already at position, complete the move, since we don't want to wait for a state change
                //that will never come.
                asyncResult.SetAsCompleted(null,true);
            }

            return asyncResult;
        }

        /// <summary>
        /// The cast throws InvalidCastException for a result that did not come from this class's
        /// AsyncResult.
        /// </summary>
        public void EndMove(IAsyncResult asyncResult)
        {
            AsyncResult motorAsyncResult = (AsyncResult)asyncResult;

            try
            {
                bool completed;
                motorAsyncResult.EndInvoke(DefaultMoveTimeout, out completed);
                // On a timeout the result is first marked completed with the exception, so
                // anything else observing it sees the failure, and then the exception is thrown to
                // this caller.
                if (!completed)
                {
                    string msg = string.Format("Timed out waiting for stepper motor (0x{0}) move to complete.", NodeId.ToString("X"));
                    MoveTimeoutException ex = new MoveTimeoutException(msg);
                    motorAsyncResult.SetAsCompleted(ex, false);
                    throw ex;
                }
            }
            finally
            {
                // The finally runs on success, timeout or exception. Once the field is cleared, a
                // late OnMoveComplete finds null and does not complete a result that has already
                // been ended.
                _currentMoveAsyncResult = null;
            }
        }

        public int GetTargetPosition()
        {
            return GetDeviceDictionaryInt32(CanIndexMotor2TargetPosition);
        }
        public int GetActualPosition()
        {
            return GetDeviceDictionaryInt32(CanIndexMotor2ActualPosition);
        }
        #region Motor Methods..
        #region Home
        /// <summary>
        /// Perform synchronous home operation.
        /// </summary>
        /// <exception cref="HomeTimeoutException">Home operation timed out.</exception>
        public void Home()
        {
            var asyncResult = BeginHome(null, null);
            EndHome(asyncResult);
        }

        /// <summary>
        /// Starts the asynchronous home operation.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="asyncState">State of the async.</param>
        public IAsyncResult BeginHome(AsyncCallback callback, object asyncState)
        {            
            // This always sends the home command, even if the device is already homed. The result
            // is stored before the control word is written, so a status change caused by the write
            // can complete it.
            AsyncResult asyncResult = new AsyncResult(callback, asyncState);

            _homeCompletedEvent.Reset();
            _currentHomeAsyncResult = asyncResult;
            Motor2ControlWord ctlword = Motor2ControlWord.SetHome();
            SetMotor2ControlWord(ctlword);
            return asyncResult;
        }

        /// <summary>
        /// Waits for an asynchronous home operation to complete
        /// </summary>
        /// <param name="asyncResult">The motor async result.</param>
        /// <exception cref="HomeTimeoutException">Home operation timed out.</exception>
        public void EndHome(IAsyncResult asyncResult)
        {
            AsyncResult motorAsyncResult = (AsyncResult)asyncResult;
            try
            {
                bool completed;
                try
                {
                    // The inner finally clears the field even if EndInvoke throws, before the
                    // timeout handling runs.
                    motorAsyncResult.EndInvoke(DefaultHomeTimeout, out completed);
                }
                finally
                {
                    _currentHomeAsyncResult = null;
                }

                if (!completed)
                {
                    string msg = string.Format("Timed out waiting for stepper motor (0x{0}) home to complete.", NodeId.ToString("X"));
                    HomeTimeoutException ex = new HomeTimeoutException(msg);
                    motorAsyncResult.SetAsCompleted(ex, false);
                    throw ex;
                }
            }
            finally
            {
                _currentHomeAsyncResult = null;
            }
        }
        #endregion
        #endregion

        #endregion
        #region PDO Processing Overrides
        /// <summary>
        /// Only enabled maps are scanned. Each mapped entry whose index matches the home offset or
        /// actual position gets a PdoDataProcessor bound to its handler. Entries that match neither
        /// are ignored.
        /// </summary>
        protected override void InitializeTransmitPdoProcessing()
        {
            base.InitializeTransmitPdoProcessing();

            foreach (PdoMap map in Dictionary.TransmitPdoMaps)
            {
                PdoDataProcessor tProcessor = null;
                if (map.IsEnabled)
                {
                    PdoVarObjectCollection varObjs = map.PdoVarObjects;

                    foreach (PdoVarObject varObj in varObjs)
                    {
                        if (CanIndexMotor2HomeOffsetPosition.MatchesIndex(varObj.MappedObject.Index, varObj.MappedObject.SubIndex))
                        {
                            tProcessor = new PdoDataProcessor(varObj, OnReceiveMotor2HomeOffsetPosition);
                        }
                        else if (CanIndexMotor2ActualPosition.MatchesIndex(varObj.MappedObject.Index, varObj.MappedObject.SubIndex))
                        {
                            tProcessor = new PdoDataProcessor(varObj, OnReceiveMotor2ActualPosition);
                        } 
                        
                        // Contains is used here so that re-running initialization does not add a
                        // second processor for the same entry.
                        if (tProcessor != null && !InnerTransmitPdoDataProcessors.Contains(tProcessor))
                        {
                            InnerTransmitPdoDataProcessors.Add(tProcessor);
                        }
                        // tProcessor is reset on each pass so that a non-matching entry does not
                        // re-add the previous entry's processor.
                        tProcessor = null;
                    }
                }
            }
        }

        #endregion

        protected override void VerifyDeviceConfiguration()
        {
            base.VerifyDeviceConfiguration();
            // The base checks run first, then the home offset entry is checked in addition.
            VerifyCommunicationVarObject(CanIndexMotor2HomeOffsetPosition);
           
        }

        /// <summary>
        /// The PDO data is not passed on. Listeners read the new value through HomeOffsetPosition.
        /// </summary>
        void OnReceiveMotor2HomeOffsetPosition(object sender, DataProcessorEventArgs e)
        {
            EventDispatcher.Fire(HomeOffsetPositionChanged, this, EventArgs.Empty);            
        }

        /// <summary>
        /// Listeners read the new value through GetActualPosition.
        /// </summary>
        void OnReceiveMotor2ActualPosition(object sender, DataProcessorEventArgs e)
        {
            EventDispatcher.Fire(ActualPositionChanged, this, EventArgs.Empty);            
        }
        /// <summary>
        /// The base handler runs first. IsMoving chooses between the move start and move complete
        /// paths. HomeInProcess starts a home. Any status other than HomeInProcess and NotHomed
        /// completes one, and NotHomed does nothing. For example, a sequence of HomeInProcess then
        /// HomeCompleted fires HomeStart and then HomeComplete.
        /// </summary>
        protected override void OnMotor2StatusWordChanged(Motor2StatusWordChangedEventArgs e)
        {
            base.OnMotor2StatusWordChanged(e);

            Motor2StatusWord finalMotor2StatusWord = e.StatusWord;
            Motor2StatusWord currentMotor2StatusWord = e.StatusWord;

            if (finalMotor2StatusWord.IsMoving)
            {
                OnMoveStart(EventArgs.Empty);
            }
            else
            {
                OnMoveComplete(EventArgs.Empty);                
            }

            if (currentMotor2StatusWord.HomeStatus == MotorHomeStatus.HomeInProcess)
            {
                OnHomeStart(EventArgs.Empty);
            }
            else if (e.StatusWord.HomeStatus != MotorHomeStatus.NotHomed)
            {
                OnHomeComplete(EventArgs.Empty);
            }
        }

        protected void OnMoveStart(EventArgs e)
        {
            // A move fires MoveStart only on the change from not moving to moving.
            if (!_moveInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnMoveStart, ID:{0}.", NodeId.ToString("X"));
                }

                _moveInProgress = true;
                EventDispatcher.Fire(MoveStart, this, e);
            }
        }

        protected void OnMoveComplete(EventArgs e)
        { 
            // Completion needs a prior start. If no status word with IsMoving arrives for a move,
            // the pending result is not completed here, and EndMove waits until its timeout.
            if (_moveInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnMoveComplete, ID:{0}.", NodeId.ToString("X"));
                }

                _moveInProgress = false;

                if (_currentMoveAsyncResult != null)
                {
                    // The move result is completed with no exception and as not synchronous,
                    // before listeners get MoveComplete.
                    _currentMoveAsyncResult.SetAsCompleted(null, false);
                }
                EventDispatcher.Fire(MoveComplete, this, e);
            }
        }

        protected void OnHomeStart(EventArgs e)
        { 
            if (!_homeInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnHomeStart, ID:{0}.", NodeId.ToString("X"));
                }

                _homeInProgress = true;
                // The home event is reset here as well, so a home started by the device itself
                // also clears a stale homed signal.
                _homeCompletedEvent.Reset();

                EventDispatcher.Fire(HomeStart, this, e);
            }
        }

        protected void OnHomeComplete(EventArgs e)
        {
            if (_homeInProgress)
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat("OnHomeComplete, ID:{0}.", NodeId.ToString("X"));
                }

                _homeInProgress = false;
                // The home event is set before the pending result is completed and listeners are
                // notified.
                _homeCompletedEvent.Set(); // signal any waiting threads

                if (_currentHomeAsyncResult != null)
                {
                    _currentHomeAsyncResult.SetAsCompleted(null, false);
                }
                EventDispatcher.Fire(HomeComplete, this, e);
            }
        }

        #region DeviceDriver PropertySettings
        void SetTargetPosition(int position)
        {
            SetDeviceDictionaryValue(CanIndexMotor2TargetPosition, position);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// The work runs under a lock on this instance. The home event is closed only on the first
        /// dispose with managed disposal. The finally makes the base dispose run even if closing
        /// the event throws.
        /// </summary>
        protected override void Dispose(bool disposeManagedResources)
        {
            try
            {
                lock (this)
                {
                    if (Log.IsTraceEnabled)
                    {
                        Log.Trace("Dispose: " + disposeManagedResources);
                    }

                    if (!IsDisposed)
                    {

                        if (Log.IsTraceEnabled)
                        {
                            Log.Trace("Resources not disposed.");
                        }

                        if (disposeManagedResources)
                        {
                            if (Log.IsTraceEnabled)
                            {
                                Log.Trace("Disposing of managed resources.");
                            }

                            _homeCompletedEvent.Close();
                        }
                    }
                    else
                    {
                        if (Log.IsTraceEnabled)
                        {
                            Log.Trace("Resources already disposed.");
                        }
                    }
                }
            }
            finally
            {
                base.Dispose(disposeManagedResources);
            }
        }

        #endregion
    }
}
