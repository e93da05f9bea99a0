using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Motion.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Analysis.Interop;
using AxisStatus = Ellalin.Metrology.Can.Device.Joystick.AxisStatus;
using AxisStatusControlState = Ellalin.Metrology.Can.Device.Joystick.AxisStatusControlState;
using AxisMoveProfile = Ellalin.Metrology.Can.Device.Joystick.AxisMoveProfile;
using JoystickError = Ellalin.Metrology.Can.Device.Joystick.JoystickError;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// The ComotionAxis class is a wrapper around the CoMotion Can classes that allow the 
    /// axis class to be maneuvered in a generic matter by the motion system user. The
    /// ComotionAxis class wraps the CanDrive class.
    /// </summary>
    public class ComotionAxis : AbstractAxis
    {
        #region Private Static Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(ComotionAxis));
        private static readonly int PositionDataProcessor = 0;
        private static readonly int VelocityDataProcessor = 1;
        private static readonly int DataProcessorCount = 2;
        private static readonly int timeoutResetWaitForBusy = 1000;
        private static readonly int timeoutResetWaitForNotBusy = 1000;
        private static readonly int dmiResetDelay = 1000;
        #endregion
        private const uint CopleyVendorId = 0xab;

        #region Private Member Data

        // primary data
        private readonly ComotionAxisConfiguration configuration;
		private readonly DS402Device ds402Device;
        private readonly IList<Joystick> joystickList;
        private Joystick joystick;
        private int joystickAxisIndex;
        private bool zStopSet;

        private readonly bool alwaysReportPositions;
        private bool allowReportPositions;

        // scalars used to convert from device to axis units
        private readonly double motorPositionScalar;
        private readonly double motorVelocityScalar;
        private readonly double motorAccelerationScalar;

        // position and velocity caches
        private double currentPosition;
        private double currentVelocity;

        // PdoDataProcessors added to ds402Device Pdo events
        private readonly Dictionary<int, PdoDataProcessor> dataProcessors;

        // registered can id list, to make registering and unregistering can Pdo events easier
        private readonly uint[] registeredCobIds;

        // processing event flag
        private bool processingStatusChange;

        // position var object
        private VarObject positionVarObject;

        // last target position
        private double lastTargetPosition;

        // error handling
        private ICanErrorTracker errorTracker;
        private IDS402ErrorHandler ds402ErrorHandler;

        // async move and home support
        private readonly List<ComotionStageAsyncResult> moveResults;
        private ComotionStageAsyncResult homeResult;
        private bool abortMove;
        private readonly ManualResetEvent abortMoveDoneEvent;

        // provide our own unaccelerated move support
        private bool velocityMoveDisabledJoystick;

        // status variables to facilitate determining when the move has completed
        private AxisStatus lastStatus;
        private AxisStatusControlState lastState;
        private bool acknowledgeRequired;

        // timer to facilitate checking for a move time out
        private readonly Timer moveStatusTimer;
        private readonly MoveTimerData moveStatusData;
        private class MoveTimerData
        {
            public static readonly int Period = 1000;
            public static readonly int HaltPeriod = 60;
            public static readonly int AbortPeriod = HaltPeriod + 1;

            readonly int haltPeriod;
            readonly int abortPeriod;
            int periodCount;

            public MoveTimerData()
                : this(HaltPeriod, AbortPeriod)
            {
            }

            public MoveTimerData(int haltPeriod, int abortPeriod)
            {
                if (haltPeriod <= 0) throw new ArgumentException("'haltPeriod' must be greater than zero");
                if (abortPeriod <= haltPeriod) throw new ArgumentException("'abortPeriod' must be greater than 'haltPeriod'");

                this.haltPeriod = haltPeriod;
                this.abortPeriod = abortPeriod;
            }

            public bool Halt
            {
                get { return periodCount >= haltPeriod; }
            }

            public bool Abort
            {
                get { return periodCount >= abortPeriod; }
            }

            public void IncrementPeriod()
            {
                ++periodCount;
            }

            public void Reset()
            {
                periodCount = 0;
            }
        }
        private int moveStatusTimeout = 0;

        // we track the move velocity instead of reading it from the drive due to
        // issues where the can drive needs to be set into velocity mode for the
        // velocity value to make sense
        private double moveVelocity;

        // synchronization
        private readonly object syncObject;

        // used in Reset
        private readonly ManualResetEvent busyEvent;
        private readonly ManualResetEvent notBusyEvent;

        // flag to indicate if the axis is homed or not
        private bool currentIsHomed;

        // external closed loop support
        private readonly CanCoder externalEncoder;
        private bool externalEncoderHomed;
        private IExternalClosedLoop externalClosedLoop;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ComotionAxis"/> class.
        /// </summary>
        /// <param name="config"></param>
        /// <exception cref="ArgumentException">Thrown if a <see cref="DS402Device"/> is not specified as a parameter.</exception>
        public ComotionAxis(ComotionAxisConfiguration config)
            : base(config)
        {
            if (config.DS402Device == null)
            {
                throw new ArgumentException("The DS402Device is a null reference");
            }
            if (config.Joysticks == null)
            {
                throw new ArgumentException("The joystick list is a null reference");
            }

            this.syncObject = new object();

            // events
            busyEvent = new ManualResetEvent(false);
            notBusyEvent = new ManualResetEvent(true);

            // primary data
            this.configuration = config;
            this.ds402Device = config.DS402Device;
            this.joystickList = config.Joysticks;
            this.joystickAxisIndex = -1;            
            externalEncoder = config.ExternalEncoder;
            if (externalEncoder != null)
            {
                externalEncoderHomed = !externalEncoder.StatusWord.IsHomingRequired;
            }

            // update scalar values
            motorPositionScalar = config.UnitInformation.MotorPositionScalar;
            motorVelocityScalar = config.UnitInformation.MotorVelocityScalar;
            motorAccelerationScalar = config.UnitInformation.MotorAccelerationScalar;
            
            // async move support
            moveResults = new List<ComotionStageAsyncResult>();

            dataProcessors = new Dictionary<int, PdoDataProcessor>();
            registeredCobIds = new uint[DataProcessorCount];
            moveStatusData = new MoveTimerData();
            moveStatusTimer = new Timer(OnMoveStatusTimer);
            abortMoveDoneEvent = new ManualResetEvent(true);

            // on our own, i.e there is no drive support for it
            MaxAccelerationBehavior = MaxValueBehavior.UserOnly;
            MaxVelocityBehavior = MaxValueBehavior.UserOnly;

            // set the flag
            this.alwaysReportPositions = !config.ReportPositionOnlyWhenMoving;
            this.allowReportPositions = true;
        }

        #endregion

        #region IAxis Implementation, Overrides

        /// <summary>
        /// This property gets or sets the acceleration the axis will use to move to the next 
        /// position. Setting acceleration is only valid when in <see cref="AxisMoveMode.TargetPosition"/>
        /// or <see cref="AxisMoveMode.RelativePosition"/> move modes.
        /// </summary>        
        public override double Acceleration
        {
            get 
            {
                return ds402Device.ProfileAcceleration * motorAccelerationScalar;
            }
            set
            {
                if ((value <= 0) || (value > this.MaxAcceleration))
                {
                    throw new ArgumentOutOfRangeException("value", value, "value is less then or equal to zero or greater then MaxAcceleration");
                }
                var val = (uint)(value / motorAccelerationScalar);
                ds402Device.ProfileAcceleration = val;
                ds402Device.ProfileDeceleration = val;
            }
        }

        /// <summary>
        /// This property gets the actual position. The actual position differs from the 
        /// <see cref="CommandedPosition"/>, if the <see cref="PositionError"/> is not zero.
        /// </summary>
        public override double ActualPosition
        {
            get
            {
                // we cannot use the actualposition because we have the joystick
                // balancing algorythm that prevents the two from matching
                return this.CommandedPosition;
            }
        }

        /// <summary>
        /// This property gets the commanded position.
        /// </summary>
        public override double CommandedPosition
        {
            get
            {
                return this.currentPosition;
            }
        }

        /// <summary>
        /// This property gets the default acceleration.
        /// </summary>
        protected override double DeviceDefaultAcceleration
        {
            get
            {
                return ds402Device.DefaultProfileAcceleration * motorAccelerationScalar;
            }
        }

        /// <summary>
        /// This property gets the default velocity.
        /// </summary>
        protected override double DeviceDefaultVelocity
        {
            get
            {
                return ds402Device.DefaultProfileVelocity * motorVelocityScalar;
            }
        }

        /// <summary>
        /// This property gets the max acceleration.
        /// </summary>
        protected override double DeviceMaxAcceleration
        {
            get
            {
                return ds402Device.MaxProfileAcceleration * motorAccelerationScalar;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// This property gets the max velocity.
        /// </summary>
        protected override double DeviceMaxVelocity
        {
            get
            {
                return ds402Device.MaxProfileVelocity * motorVelocityScalar;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// This property gets a flag to indicate if the device supports the <see cref="AbstractAxis.DeviceMaxAcceleration"/> property
        /// being set.
        /// </summary>
        protected override bool DeviceSupportsSetMaxAcceleration
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This property gets a flag to indicate if the device supports the <see cref="AbstractAxis.DeviceMaxVelocity"/> property
        /// being set.
        /// </summary>
        protected override bool DeviceSupportsSetMaxVelocity
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This property gets the homing method the axis uses to determine where '0' is.
        /// </summary>        
        public override Interfaces.HomingMethod HomingMethod
        {
            get
            {
                return (Interfaces.HomingMethod)(ds402Device.HomingMethod);
            }
        }

        /// <summary>
        /// This property gets an indication of whether the axis is at its lower limit or not.
        /// </summary>
        public override bool IsLowLimit
        {
            get
            {
                bool isSoftLimit = this.Faults.Contains(Interfaces.Fault.CWSoft);
                bool isEndLimit = this.Faults.Contains(Interfaces.Fault.CWEnd);

                return isSoftLimit || isEndLimit;
            }
        }

        /// <summary>
        /// This property gets an indication of whether the axis is homed or not. A <see cref="PositionChangedEventArgs"/> 
        /// event is fired when this property changes.
        /// </summary>
        public override bool IsHomed
        {
            get
            {
                this.UpdateHomeStatus();

                return this.currentIsHomed;
            }
        }

        /// <summary>
        /// This property gets an indication of whether the axis is at its high limit or not.
        /// </summary>
        public override bool IsHighLimit
        {
            get
            {
                bool isSoftLimit = this.Faults.Contains(Interfaces.Fault.CCWSoft);
                bool isEndLimit = this.Faults.Contains(Interfaces.Fault.CCWEnd);

                return isSoftLimit || isEndLimit;
            }
        }

        /// <summary>
        /// This property gets or sets the operation enabled state of the axis.
        /// </summary>
        public override bool OperationEnabled
        {
            get
            {
                return ds402Device.State == DeviceState.OperationEnabled;
            }
            set
            {
                if (value != OperationEnabled)
                {
                    if (joystick.IsDisableAxisSupported)
                    {
                        if (value)
                        {
                            joystick.ResetDriveFault(joystickAxisIndex);
                        }
                        else
                        {
                            joystick.DisableAxis(joystickAxisIndex);
                        }
                    }
                    else
                    {
                        ushort updatedControlword = value ? (ushort)0x000F : (ushort)0x0007;
                        ds402Device.SetControlword(updatedControlword);
                    }
                }
            }
        }

        /// <summary>
        /// This property gets the differance between commanded and actual position.
        /// </summary>
        public override double PositionError
        {
            get
            {
                return ds402Device.PositionError * motorPositionScalar;
            }
        }

        /// <summary>
        /// This property gets or sets velocity the axis will use when <see cref="Acceleration"/>
        /// or <see cref="MoveAtVelocity"/> is called.
        /// </summary>        
        public override double Velocity
        {
            get
            {
                return ds402Device.ProfileVelocity * motorVelocityScalar;
            }
            set
            {
                if ((value <= 0) || (value > this.MaxVelocity))
                {
                    throw new ArgumentOutOfRangeException("value", value, "value is less then or equal to zero or greater then MaxVelocity");
                }
                ds402Device.ProfileVelocity = (uint)(value / motorVelocityScalar);

                moveVelocity = value;
            }
        }
        public override bool SupportsExternalClosedLoop
        {
            get { return externalClosedLoop != null; }
        }
        public override bool ExternalClosedLoopEnabled
        {
            get
            {
                if (externalClosedLoop != null)
                {
                    return externalClosedLoop.IsClosedLoop;
                }
                else
                {
                    return base.ExternalClosedLoopEnabled;
                }
            }
            set
            {
                if (externalClosedLoop != null)
                {
                    externalClosedLoop.IsClosedLoop = value;
                }
            }
        }

        /// <summary>
        /// Applies the move mode.
        /// </summary>
        /// <param name="mode">The mode.</param>
        protected override void ApplyMoveMode(AxisMoveMode mode)
        {
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ComotionAxis"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposeManaged">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposeManaged)
        {
            try
            {
                if (disposeManaged)
                {
                    // dispose events
                    UnregisterErrorTrackerEvents();
                    UnregisterDS402PdoEvents();
                    UnregisterDS402Events();
                    UnregisterJoystickEvents();
                    abortMoveDoneEvent.Close();
                    busyEvent.Close();
                    moveStatusTimer.Dispose();
                    notBusyEvent.Close();
                    IDisposable disposable = externalClosedLoop as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }

                    // unregister joystick events
                    if (joystick != null)
                    {
                        joystick.RemoveResetDriveFaultHandler(joystickAxisIndex, OnReset);
                    }
                }
            }
            finally
            {
                base.Dispose(disposeManaged);
            }
        }

        /// <summary>
        /// Instructs the axis to halt its motion.
        /// </summary>
        public override void Halt()
        {
            lock (syncObject)
            {
                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} - Halt", Label);
                }

                // tell AsyncProcess that a halt has been called, this is reset when AsyncProcess finishes
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Halt - Setting abort flag", Label);
                }
                abortMoveDoneEvent.Reset();
                this.abortMove = true;

                // axis should be made in a stationary position if we can call the joystick because the joystick
                // will tell us when it is stationary.
                if (this.joystick.IsHaltSupported)
                {
                    // check to make sure the joystick has not completed moving on its own
                    AxisStatus status = joystick.GetAxisStatus(joystickAxisIndex);

                    const AxisStatus stationaryMask = (AxisStatus.Busy | AxisStatus.AxisAcknowledge | AxisStatus.Halt);
                    const AxisStatus stationaryState = AxisStatus.Busy | AxisStatus.Halt;
                    for (int i = 0; (i < 20) && ((status & stationaryMask) == stationaryState); ++i)
                    {
                        log.Info("Detected potential race condition with halting the axis while the move is completing. Try again in 25 msec, for at most 500 msec");
                        Thread.Sleep(25);
                        status = joystick.GetAxisStatus(joystickAxisIndex);
                    }
                    this.acknowledgeRequired = (((int)status & 0x2) == 0); // check if we need to acknowledge the halt command
                    if (log.IsTraceEnabled)
                    {
                        log.TraceFormat("Axis {0} - Halt - Passing halt command to joystick. Require acknowledge of halt command: {1}",
                            Label, this.acknowledgeRequired);
                    }
                    this.joystick.HaltAxis(joystickAxisIndex);
                }
                else
                {
                    // otherwise call the drive to stop
                    if (log.IsTraceEnabled)
                    {
                        log.TraceFormat("Axis {0} - Halt - Passing halt command to the axis.", Label);
                    }
                    this.ds402Device.Halt();

                    // the async process method will not be called, so we need to 
                    // set the halt done event if there are no async move in progress
                    lock (((ICollection)moveResults).SyncRoot)
                    {
                        if ((moveResults.Count == 0) && (homeResult == null))
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Axis {0} - Halt - Clearing abort flag", Label);
                            }
                            abortMoveDoneEvent.Set();
                            abortMove = false;
                        }
                    }
                }

                // cleanup
                if (velocityMoveDisabledJoystick)
                {
                    joystick.SetJoystickEnabled(joystickAxisIndex, true);
                    velocityMoveDisabledJoystick = false;
                }
            }

            if (this.abortMove)
            {
                if (!this.abortMoveDoneEvent.WaitOne(1000, false))
                {
                    if (log.IsWarnEnabled)
                    {
                        log.WarnFormat("Axis {0} - Did not receive confirmation that halt command completed after 1 second", Label);
                    }
                }
            }
        }

        /// <summary>
        /// Implements the initialize implementation.
        /// </summary>
        protected override void InitializeImplementation()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - Initialize()", Label);
            }

            // initialize, ignoring errors
            InitializeExternalHardware();

            if (!this.IsInitialized)
            {
                // if the device is not ready to switch on do not continue
                if (ds402Device.State == DeviceState.NotReadyToSwitchOn)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.WarnFormat("Axis {0} - Cannot initialize - DS402 device is in state NotReadyToSwitchOn", Label);
                    }
                    return;
                }

                FindControllingJoystick();

                if (joystick == null)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.WarnFormat("Axis {0} - Cannot initialize - Failed to find the joystick that controls this axis", Label);
                    }
                    return;
                }

                // get the current status and control state 
                this.lastStatus = joystick.GetAxisStatus(joystickAxisIndex);
                this.lastState = (AxisStatusControlState)((int)this.lastStatus & (int)AxisStatusControlState.Mask);

                this.allowReportPositions = (this.lastStatus & AxisStatus.RegisteredHalt) == AxisStatus.RegisteredHalt;

                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} Joystick Mapping - Node ID: 0x{1:X}; Index: {2}", Label, joystick.DS301Device.NodeId, joystickAxisIndex);
                }

                // initialize error handling before we register our event handlers
                InitializeErrorHandling();

                // add event handlers
                RegisterDS402PdoEvents();
                RegisterDS402Events();
                RegisterJoystickEvents();

                // if the axis is the Z axis, check if the stop in Z portion is enabled
                if (this.joystickAxisIndex == 2)
                {
                    // update the local variable
                    this.zStopSet = joystick.CurrentStatus.ZStopSet;
                }

                // check the home offset and update it if it has changed
                double homeOffset = ExtractNumberUnitPairValue(configuration.HomeOffset, PositionConverter, PositionUnit);
                if (!double.IsNaN(homeOffset))
                {
                    HomeOffset = homeOffset;
                }

                // initialize faults
                const AxisStatus stateBitsMask = AxisStatus.Enabled;
                if (((this.lastStatus & stateBitsMask) != stateBitsMask))
                {
                    if (ds402ErrorHandler != null)
                    {
                        ds402ErrorHandler.AddDriveDisabledError();
                    }
                }

                // setup the closed loop control
                if (externalClosedLoop != null)
                {
                    joystick.AddResetDriveFaultHandler(joystickAxisIndex, OnReset);
                }

                // setup the access to the external closed loop
                if (externalEncoder != null)
                {
                    // identify the vendor and create the correct helper object to enable and disable the loop
                    uint vendorId = ds402Device.CommunicationProfile.Identity.VendorId;
                    if (vendorId == CopleyVendorId)
                    {
                        externalClosedLoop = new CopleyExternalClosedLoop(this);
                    }
                    else
                    {
                        throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Unknown vendor ID, cannot handle closed loop using an external encoder");
                    }
                }

                // we're done, set the state  
                this.HardwareDeviceState = HardwareDeviceState.Initialized;

                // setup the cached velocity
                moveVelocity = Velocity;
            }

            // initialize coordinate systems it we own them
            InitializeCoordinateSystems();

            // check for existing errors and maybe clear them, if that fails set the device state
            if (ProcessExistingErrors())
            {
                this.HardwareDeviceState = HardwareDeviceState.ErrorsPresent;
            }
        }

        /// <summary>
        /// Instructs the axis to move in axis units at the current move mode. This function returns immediately
        /// and generates a <see cref="MovedEventArgs"/> callback to indicate move of the axis has completed.
        /// </summary>
        /// <param name="position">The distance to move.</param>
        /// <param name="callback">The callback function.</param>
        /// <exception cref="CanAxisException">Thrown if the axis is not initialized.</exception>
        /// <exception cref="MotionException">Thrown if the axis is already in motion when a move or home command was already issued.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the position argument is out of range according to the axis <see cref="MoveMode"/></exception>
        /// <returns>An <see cref="IAsyncResult"/> object that can be used to monitor the progress of the move.</returns>
        public override IAsyncResult MoveAsync(double position, AsyncCallback callback)
        {
            lock (syncObject)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - MoveAsync(double, AsyncCallback) - position: {1}; move mode: {2}", Label, position, MoveMode);
                }

                if (!this.IsInitialized)
                {
                    throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis " + Label + " is not initialized.");
                }
                if (homeResult != null)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.InfoFormat("Axis {0} - A home search is in progress. Halt or wait for the home to complete before trying again.", Label);
                    }
                    throw new MotionException("The axis is already moving");
                }
                if (this.externalEncoder != null && !CheckStatus(false))
                {
                    throw new CanAxisException(CanAxisExceptionType.InvalidState, "Axis " + Label + " has a problem with the external encoder");
                }

                double distance, destination;
                ComotionStageAsyncResult retValue = GetMoveResult(position, callback, out distance, out destination);

                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} - Moving To Position - position: {1}; distance: {2}", Label, destination, distance);
                }
                var movingToPositionEvtArgs = 
                    new MovingToPositionEventArgs(destination, distance, PositionUnit);
                OnMovingToPosition(movingToPositionEvtArgs);
                if (movingToPositionEvtArgs.Cancel)
                {
                    lock (((ICollection)moveResults).SyncRoot)
                    {
                        moveResults.Remove(retValue);
                    }

                    var movedEvtArgs =
                        new MovedEventArgs(IsHomed ? this.CommandedPosition : double.NaN,
                                           PositionUnit, movingToPositionEvtArgs.Cancel, false);
                    OnMoved(movedEvtArgs);

                    if (movingToPositionEvtArgs.Exception != null)
                    {
                        throw movingToPositionEvtArgs.Exception;
                    }

                    retValue.MoveResult = movedEvtArgs;
                    retValue.SyncProcess(true);
                }
                else
                {
                    // calculate the correct timeout
                    Unit velocityUnits = AxisUnitInfo.GetMatchingVelocityUnit(PositionUnit);
                    double timeout = EstimateMoveTime(distance, PositionUnit) * 2.0;
                    if (timeout < 1.0) timeout = 1.0;
                    log.DebugFormat("Caclulated Axis {0} timeout as {1} sec - Velocity: {2} {3}; Distance: {4} {5}",
                        Label, timeout, moveVelocity, velocityUnits, distance, PositionUnit);
                    moveStatusTimeout += (int)(timeout * 1e3);
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis {0} move status timer - Timeout: {1} sec; Velocity: {2} {3}; Distance: {4} {5}",
                            Label, moveStatusTimeout / (double)1e3, moveVelocity, velocityUnits, distance, PositionUnit);
                    }

                    // start the status checking timer
                    moveStatusData.Reset();
                    moveStatusTimer.Change(moveStatusTimeout, MoveTimerData.Period);

                    // if the external closed loop is enabled, disable it
                    if (externalClosedLoop != null)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Telling external encoder about the move", Label);
                        }
                        externalClosedLoop.Moving();
                    }

                    // otherwise issue the move command
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis {0} - Setting acknowledge required and issuing move command", Label);
                    }
                    lastTargetPosition = destination;
                    this.acknowledgeRequired = true;
                    joystick.MoveAxis(joystickAxisIndex, (int)(position / motorPositionScalar), MoveMode == AxisMoveMode.TargetPosition);
                }
                return retValue;
            }
        }

        /// <summary>
        /// Instructs the axis to move at a specific velocity. The current move mode gets changed to
        /// velocity mode if not so already.
        /// </summary>
        /// <param name="velocity">The velocity to move the axis at.</param>
        /// <exception cref="CanAxisException">Thrown if the axis is not initialized.</exception>
        public override void MoveAtVelocity(double velocity)
        {
            lock (syncObject)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - MoveAtVelocity(double)", Label);
                }

                // throw an exception if the axis is not initialized
                if (!this.IsInitialized)
                {
                    throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis " + Label + " is not initialized.");
                }

                var intVelocity = (int)velocity;
                if (joystick.GetJoystickEnable(joystickAxisIndex) && (intVelocity != 0))
                {
                    joystick.SetJoystickEnabled(joystickAxisIndex, false);
                    velocityMoveDisabledJoystick = true;
                }
                joystick.MoveAxisAtVelocity(joystickAxisIndex, intVelocity);
                if (velocityMoveDisabledJoystick && (intVelocity == 0))
                {
                    joystick.SetJoystickEnabled(joystickAxisIndex, true);
                    velocityMoveDisabledJoystick = false;
                }
            }
        }

        /// <summary>
        /// Instructs the axis to move to its <see cref="AbstractAxis.Home"/> position. This function returns immediately and 
        /// generates a <see cref="MovedEventArgs"/> callback to indicate move of the axis has completed.
        /// </summary>
        /// <param name="callback">An <see cref="AsyncCallback"/> object that is called when the home search is complete.</param>
        /// <exception cref="CanAxisException">Thrown if the axis is not initialized.</exception>
        /// <exception cref="MotionException">This exception is thrown if the axis is already in motion when a move or home command was already issued.</exception>
        /// <returns>An <see cref="IAsyncResult"/> object that can be used to monitor the progress of the home search.</returns>
        public override IAsyncResult MoveToHomeAsync(AsyncCallback callback)
        {
            lock (syncObject)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - MoveToHomeAsync(AsyncCallback)", Label);
                }

                // throw an exception if the axis is not initialized
                if (!this.IsInitialized)
                {
                    throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis " + Label + " is not initialized.");
                }
                if (homeResult != null)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.InfoFormat("Axis {0} - A home search is in progress. Returning result to inital home search", Label);
                    }

                    homeResult.AppendCallback(callback);
                    return homeResult;
                }
                lock (((ICollection)moveResults).SyncRoot)
                {
                    if (moveResults.Count > 0)
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.InfoFormat("Axis {0} - A programmed move is in progress. Halt or wait for all moves to complete before trying again.", Label);
                        }
                        throw new MotionException("The axis is already moving");
                    }
                }
                if (this.externalEncoder != null && !CheckStatus(false))
                {
                    throw new CanAxisException(CanAxisExceptionType.InvalidState, "Axis " + Label + " has a problem with the external encoder");
                }

                ComotionStageAsyncResult result = new ComotionStageAsyncResult(callback, null, 0);

                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} - Moving To Home", Label);
                }
                var movingToHomeEvtArgs = new MovingToHomeEventArgs();
                OnMovingToHome(movingToHomeEvtArgs);
                if (movingToHomeEvtArgs.Cancel)
                {
                    var movedEvtArgs =
                        new MovedEventArgs(IsHomed ? this.CommandedPosition : double.NaN,
                                           this.PositionUnit, movingToHomeEvtArgs.Cancel, false);
                    OnMoved(movedEvtArgs);

                    if (movingToHomeEvtArgs.Exception != null)
                    {
                        throw movingToHomeEvtArgs.Exception;
                    }

                    result.MoveResult = movedEvtArgs;
                    result.SyncProcess(true);
                }
                else
                {
                    // start the status checking timer
                    moveStatusData.Reset();
                    moveStatusTimeout = configuration.HomeStatusTimeout;
                    moveStatusTimer.Change(moveStatusTimeout, MoveTimerData.Period);

                    homeResult = result;

                    if (ds402ErrorHandler != null)
                    {
                        ds402ErrorHandler.HomeSearchActive = true;
                    }


                    // if the external closed loop is enabled, disable it
                    if (externalClosedLoop != null)
                    {
                        externalClosedLoop.Moving();
                    }

                    // issue the home command and set the acknowledge needed flag to indicate that we will receive acknowlege message for this home search
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis {0} - Setting acknowledge required and issuing home command", Label);
                    }
                    lastTargetPosition = 0;
                    this.acknowledgeRequired = true;
                    this.joystick.MoveAxisToHome(joystickAxisIndex);
                }
                return result;
            }
        }

        /// <summary>
        /// Instructs the axis to recover from an exceptional condition.
        /// </summary>
        public override void Reset()
        {
            log.InfoFormat("Axis {0} - Reset", Label);
            if (externalEncoder != null && externalEncoder.StatusWord.IsSystemError)
            {
                externalEncoder.ResetDmi();
                Thread.Sleep(dmiResetDelay);
                if (externalEncoder.StatusWord.IsSystemError)
                {
                    log.InfoFormat("Axis {0} - Reset failed, external encoder still has error", Label);
                    return;
                }
            }

            if (externalClosedLoop != null)
            {
                lock (syncObject)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis {0} - Reset disabling the drive", Label);
                    }
                    joystick.SetAxisMoveProfile(this.joystickAxisIndex, AxisMoveProfile.ResetDrive, true);
                }

                // wait for the busy event followed by not busy event
                WaitForBusy(timeoutResetWaitForBusy, timeoutResetWaitForNotBusy);
            }

            // reset the drive
            lock (syncObject)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Reset resetting the drive", Label);
                }
                joystick.SetAxisMoveProfile(this.joystickAxisIndex, AxisMoveProfile.Normal, true);
            }

            // wait for the busy event followed by not busy event (again)
            WaitForBusy(timeoutResetWaitForBusy, timeoutResetWaitForNotBusy);

            // ask the joystick to check its error state to clear faults
            if (joystick != null)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Reset telling joystick to check disabled drives", Label);
                }
                joystick.CheckDisabledDrives();
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - Reset complete", Label);
            }
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// This property get and sets the home offset. This value is added to the
        /// <see cref="ActualPosition"/> or <see cref="CommandedPosition"/> to achieve a 
        /// displayed position.
        /// </summary>
        public double HomeOffset
        {
            get
            {
                return ds402Device.HomeOffset * motorPositionScalar;
            }
            set
            {
                ds402Device.HomeOffset = (int)(value / motorPositionScalar);
            }
        }

        /// <summary>
        /// This method allows the axis' host to reset the axis to recover from an untoward error condition.
        /// </summary>
        /// <returns>True if nothing needed to be done or if the reset was successful.</returns>
        public bool ResetIfNeeded()
        {
            log.InfoFormat("Axis {0} - ResetIfNeeded", Label);
            if (!IsInitialized)
            {
                log.InfoFormat("Axis {0} - ResetIfNeeded failed, not initialized", Label);
                return false;
            }

            if (externalEncoder != null && externalEncoder.StatusWord.IsSystemError)
            {
                try
                {
                    externalEncoder.ResetDmi();
                }
                catch (Exception ex)
                {
                    string message = ExceptionFormatter.FormatDescription(string.Format("Axis {0} - ResetIfNeeded failed, external encoder reset failure", Label), ex);
                    log.Error(message);
                    return false;
                }
                if (externalEncoder.StatusWord.IsSystemError)
                {
                    log.InfoFormat("Axis {0} - ResetIfNeeded failed, external encoder still has error", Label);
                    return false;
                }
            }

            return CheckStatus(true);
        }
        #endregion

        #region Protected Interface
        /// <summary>
        /// Registers the DS402 events.
        /// </summary>
        protected virtual void RegisterDS402Events()
        {
            this.ds402Device.PositionErrorValueChanged += OnDevicePositionErrorValueChanged;
            ds402Device.StatuswordChanged += OnDeviceStatusWordChanged;
        }

        /// <summary>
        /// Registers the DS402 PDO events.
        /// </summary>
        protected virtual void RegisterDS402PdoEvents()
        {
            // make sure PDOs are cleared out
            UnregisterDS402PdoEvents();

            // register PDOs that give position and velocity
            PdoVarObject varObject = RegisterPDO(3, 2, PositionDataProcessor, OnDevicePositionChanged, "position");

            // assign the position var object
            if (varObject != null)
            {
                this.positionVarObject = varObject.MappedObject;
            }

            // register velocity
            RegisterPDO(4, 2, VelocityDataProcessor, OnDeviceVelocityChanged, "velocity");

            // request position and velocity only if the velocity can be requested
            RequestLatestPdoValue(3, 2, ref currentPosition);
            RequestLatestPdoValue(4, 2, ref currentVelocity);
        }

        /// <summary>
        /// Registers the error tracker events.
        /// </summary>
        private void RegisterErrorTrackerEvents()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - RegisterErrorTrackerEvents()", Label);
            }
            if (errorTracker == null)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - RegisterErrorTrackerEvents() - Error tracker is null", Label);
                }
                return;
            }

            errorTracker.ErrorAdded += OnErrorAdded;
            errorTracker.ErrorRemoved += OnErrorRemoved;
            errorTracker.ErrorsCleared += OnErrorsCleared;
        }

        /// <summary>
        /// Registers the joystick events.
        /// </summary>
        protected virtual void RegisterJoystickEvents()
        {
            if (joystick != null)
            {
                this.joystick.AxisStatusChanged += OnAxisStatusChanged;
                if (joystickAxisIndex == 2)
                {
                    this.joystick.InZStopChanged += OnInZStopChanged;
                    this.joystick.ZStopSetChanged += OnZStopSetChanged;
                    joystick.ErrorChanged += OnJoystickErrorChanged;
                }
            }
        }

        /// <summary>
        /// Unregisters the DS402 events.
        /// </summary>
        protected virtual void UnregisterDS402Events()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - UnregisterDS402Events()", Label);
            }
            if (ds402Device == null)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - UnregisterDS402Events() - DS402 Device is null", Label);
                }
                return;
            }
            this.ds402Device.PositionErrorValueChanged -= OnDevicePositionErrorValueChanged;
            this.ds402Device.StatuswordChanged -= OnDeviceStatusWordChanged;
        }

        /// <summary>
        /// Unregisters the DS402 PDO events.
        /// </summary>
        protected virtual void UnregisterDS402PdoEvents()
        {
            // unregister PDOs
            if (ds402Device != null)
            {
                for (int i = 0; i < DataProcessorCount; ++i)
                {
                    if (registeredCobIds[i] != 0)
                    {
                        this.ds402Device.UnregisterPdoEvent(
                            new Pdo(registeredCobIds[i], 0),
                            this.OnReceiveTransmitPdo);
                        registeredCobIds[i] = 0;
                        dataProcessors.Remove(i);
                    }
                }
                positionVarObject = null;
            }
        }

        /// <summary>
        /// Unregisters the error tracker events.
        /// </summary>
        private void UnregisterErrorTrackerEvents()
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - UnregisterErrorTrackerEvents()", Label);
            }
            if (errorTracker == null)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - UnregisterErrorTrackerEvents() - Error tracker is null", Label);
                }
                return;
            }

            errorTracker.ErrorAdded -= OnErrorAdded;
            errorTracker.ErrorRemoved -= OnErrorRemoved;
            errorTracker.ErrorsCleared -= OnErrorsCleared;
        }

        /// <summary>
        /// Unregisters the joystick events.
        /// </summary>
        protected virtual void UnregisterJoystickEvents()
        {
            if (joystick != null)
            {
                this.joystick.AxisStatusChanged -= OnAxisStatusChanged;
                if (joystickAxisIndex == 2)
                {
                    this.joystick.InZStopChanged -= OnInZStopChanged;
                    this.joystick.ZStopSetChanged -= OnZStopSetChanged;
                    joystick.ErrorChanged -= OnJoystickErrorChanged;
                }
            }
        }
        #endregion

        #region Private Helpers

        interface IExternalClosedLoop
        {
            bool IsClosedLoop { get; set; }
            bool MoveActive { get; }
            bool MoveOk { get; set; }

            void Moving();
            void Moved();

            void StartTimer();
        }

        sealed class CopleyExternalClosedLoop : IExternalClosedLoop, IDisposable
        {
            static readonly ILog log = LogManager.GetLogger(typeof(CopleyExternalClosedLoop));

            // copley copper frame
            private const ushort RegisterMaskOn = 2;
            private const ushort RegisterMaskOff = RegisterMaskOn ^ ushort.MaxValue;
            private const ushort ControlRegisterIndex = 0x21D6;
            private const ushort FinishedBit = 0x4000;

            readonly ComotionAxis outer;
            readonly Timer timer;
            ushort currentStatusWord;
            bool timerRunning;
            readonly Sdo registerSdo;
            ushort currentRegister;
            bool readRegister;
            bool moveActive;
            bool moveOk;

            public CopleyExternalClosedLoop(ComotionAxis outerObject)
            {
                if (outerObject == null)
                {
                    throw new ArgumentNullException("outerObject");
                }
                outer = outerObject;
                timer = new Timer(OnTimerEllapsed);

                readRegister = true;
                registerSdo = new Sdo(outer.ds402Device.NodeId, ControlRegisterIndex, 0, sizeof(ushort));
            }

            #region IExternalClosedLoop Members

            public bool IsClosedLoop
            {
                get
                {
                    if (readRegister)
                    {
                        try
                        {
                            outer.ds402Device.SdoRead(registerSdo);
                            currentRegister = BitConverter.ToUInt16(registerSdo.Data, 0);
                            readRegister = false;
                        }
                        catch (Exception ex)
                        {
                            if (log.IsInfoEnabled)
                            {
                                string message = ExceptionFormatter.FormatDescription("Error reading Closed Loop Control value for axis " + outer.Label + ":", ex);
                                log.Info(message);
                            }
                            throw;
                        }
                    }
                    return
                        ((currentRegister & RegisterMaskOn) != 0);
                }
                set
                {
                    if (IsClosedLoop != value)
                    {
                        ushort updatedRegister = (ushort)(currentRegister & RegisterMaskOff);
                        if (value)
                        {
                            updatedRegister |= RegisterMaskOn;
                        }

                        try
                        {
                            registerSdo.Data = BitConverter.GetBytes(updatedRegister);
                            outer.ds402Device.SdoWrite(registerSdo);
                            currentRegister = updatedRegister;
                        }
                        catch (Exception ex)
                        {
                            if (log.IsDebugEnabled)
                            {
                                StringBuilder bytes = new StringBuilder();
                                foreach (byte b in registerSdo.Data)
                                {
                                    if (bytes.Length == 0)
                                    {
                                        bytes.Append(b);
                                    }
                                    else
                                    {
                                        bytes.AppendFormat(", {0}", b);
                                    }
                                }
                                log.DebugFormat("Error writing Closed Loop Control value for axis {0} - Data: 0x{1:X4}; Bytes: [{2}[", outer.Label, updatedRegister, bytes);
                            }
                            if (log.IsInfoEnabled)
                            {
                                string message = ExceptionFormatter.FormatDescription("Error writing Closed Loop Control value for axis " + outer.Label + ":", ex);
                                log.Info(message);
                            }
                            throw;
                        }
                    }
                }
            }
            public bool MoveActive
            {
                get { return moveActive; }
            }
            public bool MoveOk
            {
                get { return moveOk; }
                set { moveOk = value; }
            }

            public void Moving()
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} ECL - Preparing for move", outer.Label);
                }

                currentStatusWord = outer.ds402Device.Statusword;
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} ECL - Current status word: 0x{1:X4}; Trajectory Generator Finished: {2}",
                        outer.Label, currentStatusWord, (currentStatusWord & FinishedBit) == 0);
                }

                outer.ds402Device.StatuswordChanged += OnStatusWordChanged;

                moveActive = true;
                moveOk = false;
            }

            public void Moved()
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} ECL - Move completed", outer.Label);
                }
                outer.ds402Device.StatuswordChanged -= OnStatusWordChanged;
                timer.Change(-1, -1);
                timerRunning = false;

                moveActive = false;
            }

            public void StartTimer()
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} ECL - StartTimer - Starting timer... - timer running: {1}", outer.Label, timerRunning);
                }
                if (!timerRunning)
                {
                    timer.Change(outer.configuration.ExternalEncoderInPositionTimeout, Timeout.Infinite);
                    timerRunning = true;
                    outer.ds402Device.StatuswordChanged -= OnStatusWordChanged;
                }
            }

            #endregion

            #region IDisposable Members

            public bool IsDisposed
            {
                get;
                private set;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposeManaged)
            {
                if (IsDisposed)
                {
                    return;
                }

                if (disposeManaged)
                {
                    timer.Dispose();
                }
                IsDisposed = true;
            }

            #endregion

            void OnTimerEllapsed(object state)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} ECL - Timer elapsed, checking end of move success", outer.Label);
                }
                moveActive = false;
                outer.CheckClosedLoopEndOfMove(this);
            }

            void OnStatusWordChanged(object sender, StatuswordChangedEventArgs e)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} ECL - Device status word changed: 0x{1:X4}; Trajectory Generator Finished: {2}",
                        outer.Label, e.Statusword, (e.Statusword & FinishedBit) == 0);
                }
                const ushort edgeMask = FinishedBit;
                if ((((e.Statusword ^ currentStatusWord) & edgeMask) == edgeMask) && ((e.Statusword & edgeMask) == 0))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis {0} ECL - Trajectory Generator Finished - Starting timer... - timer running: {1}", outer.Label, timerRunning);
                    }
                    if (!timerRunning)
                    {
                        timer.Change(outer.configuration.ExternalEncoderInPositionTimeout, Timeout.Infinite);
                        timerRunning = true;
                        outer.ds402Device.StatuswordChanged -= OnStatusWordChanged;
                    }
                }

                currentStatusWord = e.Statusword;
            }
        }

        /// <summary>
        /// Called when the Axis status changes. These status values are coming in a separated
        /// worker thread pool, made possible from the JoystickAxisStatusEventArgs's StatusQueue.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args containing the axis status that changed.</param>
        private void OnAxisStatusChanged(object sender, JoystickAxisStatusEventArgs e)
        {
            // only process the status if this axis handles the status otherwise ignore it
            if ((joystickAxisIndex != e.Index) || (processingStatusChange))
            {
                return;
            }

            processingStatusChange = true;

            try
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - OnAxisStatusChanged - {1} statuses to process", Label, e.StatusQueue.Count);
                }
                AxisStatus status;
                while (e.StatusQueue.Dequeue(out status))
                {
                    ProcessAxisStatusChange(status);
                }
            }
            finally
            {
                this.processingStatusChange = false;
            }
        }

        /// <summary>
        /// Called when the position PDO value from the axis changes. We update our internal cached value
        /// so all we people to obtain the axis position whenever they want. This method is also called
        /// (i.e. a PDO's arrive) on a worker thread, so take care not to block for a long time as this
        /// could take the PDO receiver thread completely out of service.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args that contains the PDO bytes received.</param>
        private void OnDevicePositionChanged(object sender, DataProcessorEventArgs e)
        {
            WaitCallback checkErrorStatus = null;

            try
            {
                // underlying function returns a copy of the date, so we can pass the data directly the PositionInPulses property
                byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
                if (data == null)
                {
                    return; // one of the args was invalid, just ignore the data as we don't know what it was
                }

                if (data.Length != 4)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.WarnFormat("Axis {0} - Received position PDO that does not contain 4 bytes", Label);
                    }
                    return;
                }

                double position = BitConverter.ToInt32(data, 0) * motorPositionScalar;

                if (position != currentPosition)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis {0} - Received new position: {1} {2} - Report Positions - Always: {3}; Allow: {4}", Label, position, PositionUnit, alwaysReportPositions, allowReportPositions);
                    }
                    currentPosition = position;
                    if (IsHomed || AllowAbsolutePositionBeforeHome)
                    {
                        if (alwaysReportPositions || allowReportPositions)
                        {
                            var evtArgs = new PositionChangedEventArgs(currentPosition, PositionUnit);
                            ThreadPool.QueueUserWorkItem(
                                delegate(object s)
                                {
                                    try
                                    {
                                        OnPositionChanged(evtArgs);
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error("Error OnPositionChanged QueueUserWorkItem", ex);
                                    }
                                });
                        }
                    }

                    if ((ds402ErrorHandler != null) && (ds402ErrorHandler.HasSynchronousErrors))
                    {
                        if (checkErrorStatus == null)
                        {
                            checkErrorStatus =
                            delegate(object s)
                            {
                                try
                                {
                                    ds402ErrorHandler.UpdateErrorStatus();
                                }
                                catch (Exception ex)
                                {
                                    log.Error("Error ds402ErrorHandler.UpdateErrorStatus QueueUserWorkItem", ex);
                                }
                            };
                        }
                        // need to check status of ignored synchronous errors
                        ThreadPool.QueueUserWorkItem(checkErrorStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Error during position change event", ex);
            }
        }

        /// <summary>
        /// Called when the position error changes.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args that contains the value that changed.</param>
        private void OnDevicePositionErrorValueChanged(object sender, PositionErrorValueChangedEventArgs e)
        {
            var posError = new PositionErrorChangedEventArgs(e.PositionErrorValue * motorPositionScalar, PositionUnit);
            OnPositionErrorChanged(posError);
        }

        /// <summary>
        /// Called when the status word changes. This method is called on the drive
        /// status loop thread. Make sure we do not take too long here as many services
        /// depend on this thread.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args that contains the status value that changed.</param>
        private void OnDeviceStatusWordChanged(object sender, StatuswordChangedEventArgs e)
        {
            var evtArgs = new StatusChangedEventArgs(e.Statusword);
            OnStatusChanged(evtArgs);
        }

        /// <summary>
        /// Called when the velocity PDO value from the axis changes. We update our internal cached value
        /// so all we people to obtain the axis velocity whenever they want. This method is also called
        /// (i.e. a PDO's arrive) on a worker thread, so take care not to block for a long time as this
        /// could take the PDO receiver thread completely out of service.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args that contains the PDO bytes received.</param>
        private void OnDeviceVelocityChanged(object sender, DataProcessorEventArgs e)
        {
            // underlying function returns a copy of the date, so we can pass the data directly the PositionInPulses property
            byte[] data = PdoDataProcessor.ExtractDataFromPdo(e.Object, e.Data);
            if (data == null)
            {
                return; // one of the args was invalid, just ignore the data as we don't know what it was
            }

            if (data.Length != 4)
            {
                if (log.IsWarnEnabled)
                {
                    log.WarnFormat("Axis {0} - Received velocity PDO that does not contain 4 bytes", Label);
                }
                return;
            }

            // extract the velocity
            double velocity = BitConverter.ToInt32(data, 0) * motorVelocityScalar;

            if (velocity != currentVelocity)
            {
                // cache the new value and fire the event. we always cache or positions as the user may
                // want to get the axis' position and the fact that at the time the call is made we are querying
                // the controller only not the axis directly
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Received new velocity: {1} {2}", Label, velocity, VelocityUnit);
                }
                if (log.IsInfoEnabled && ((velocity == 0) ^ (currentVelocity == 0)))
                {
                    log.InfoFormat("Axis {0} - Velocity is {1}", Label, velocity == 0 ? "zero" : "non-zero");
                }
                currentVelocity = velocity;
                var evtArgs = new VelocityChangedEventArgs(currentVelocity);
                OnVelocityChanged(evtArgs);
            }
        }

        /// <summary>
        /// Called when an error has been added to the error tracker.
        /// </summary>
        /// <param name="sender">The sender error tracking object.</param>
        /// <param name="e">The details of the error which was added.</param>
        private void OnErrorAdded(object sender, CanErrorEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} OnErrorAdded - Error Code: {1}, Have External Encoder: {2}", Label, e.Error.ErrorCode, externalEncoder != null);
            }

            CanError err = e.Error as CanError;
            if ((err != null) && (err.ErrorSeverity == Severity.Info))
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Received Info level error: {1}", Label, e.Error.ErrorCode);
                }
                return;
            }
            Fault newFault = CanErrorConverter.ErrorToFault(e.Error.ErrorCode);
            if (newFault == Interfaces.Fault.None)
            {
                return;
            }

            // Added here, not in the worker, so a removal that follows at once finds the fault
            UpdateZStopLimit(false, newFault, Interfaces.Fault.None);
            this.AddFault(newFault);
            ThreadPool.QueueUserWorkItem(
                delegate(object state)
                {
                    // work-around to ignoring sync values while homing
                    if (externalEncoder != null)
                    {
                        Thread.Sleep(100);
                        if (!CheckStatus(false))
                        {
                            AddFault(Interfaces.Fault.ExternalEncoderError, true);
                        }
                    }
                    UpdateHomeStatus();
                });
        }

        /// <summary>
        /// Called when all errors are cleared.
        /// </summary>
        /// <param name="sender">The sender error tracking object.</param>
        /// <param name="e">The details of the error which was added.</param>
        private void OnErrorsCleared(object sender, EventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} OnErrorsCleared", Label);
            }
            List<Fault> removeList = new List<Fault>(this.Faults);
            foreach (Fault fault in removeList)
            {
                this.RemoveFault(fault);
            }
            UpdateZStopLimit(false, Interfaces.Fault.None, Interfaces.Fault.None);
            if (externalEncoder != null)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} OnErrorsCleared - Checking external encoder", Label);
                }
                if (CheckStatus(false))
                {
                    RemoveFault(Interfaces.Fault.ExternalEncoderError, true);
                }
            }
        }

        /// <summary>
        /// Called when an error has been removed from the error tracker.
        /// </summary>
        /// <param name="sender">The sender error tracking object.</param>
        /// <param name="e">The details of the error which was added.</param>
        private void OnErrorRemoved(object sender, CanErrorEventArgs e)
        {
            Fault fault = CanErrorConverter.ErrorToFault(e.Error.ErrorCode);
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} OnErrorRemoved - Error Code: {1}; Fault: {2}", Label, e.Error.ErrorCode, fault);
            }

            if (fault == Interfaces.Fault.None)
            {
                return;
            }
            this.RemoveFault(fault);
            UpdateZStopLimit(false, Interfaces.Fault.None, fault);
            if ((externalEncoder != null) && (CheckStatus(false)))
            {
                this.RemoveFault(Interfaces.Fault.ExternalEncoderError, true);
            }
        }

        /// <summary>
        /// Called when the is z stop changed event fires on the joystick.
        /// </summary>
        /// <param name="sender">The joystick object.</param>
        /// <param name="e">The event arguments containing the current z stop state.</param>
        void OnInZStopChanged(object sender, StateChangedEventArgs<bool> e)
        {
            WaitCallback updateInZFault = null;

            if (e.State != this.Faults.Contains(Interfaces.Fault.StopInZ))
            {
                if (updateInZFault == null)
                {
                    updateInZFault =
                    delegate(object o)
                    {
                        try
                        {
                            if (e.State)
                            {
                                AddFault(Interfaces.Fault.StopInZ);
                            }
                            else
                            {
                                RemoveFault(Interfaces.Fault.StopInZ);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error OnInZStopChanged QueueUserWorkItem", ex);
                        }
                    };
                }
                ThreadPool.QueueUserWorkItem(updateInZFault);
            }
        }

        /// <summary>
        /// Called when the joystick Error state changes
        /// </summary>
        /// <param name="sender">The joystick object.</param>
        /// <param name="e">The event arguments containing the current error state.</param>
        void OnJoystickErrorChanged(object sender, StateChangedEventArgs<JoystickError> e)
        {
            WaitCallback updateError = null;

            bool active = (e.State & JoystickError.ErrorControllerStatusRejectedMove) != 0;

            if (active != this.Faults.Contains(Interfaces.Fault.ActionFailedByMonitor))
            {
                if (updateError == null)
                {
                    updateError =
                    delegate(object o)
                    {
                        try
                        {
                            if (active)
                            {
                                AddFault(Interfaces.Fault.ActionFailedByMonitor);
                            }
                            else
                            {
                                RemoveFault(Interfaces.Fault.ActionFailedByMonitor);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error OnJoystickErrorChanged QueueUserWorkItem", ex);
                        }
                    };
                }
                ThreadPool.QueueUserWorkItem(updateError);
            }
        }

        private void OnMoveStatusTimer(object state)
        {
            try
            {
                OnMoveStatusTimerImp();
            }
            catch (Exception ex)
            {
                if (log.IsInfoEnabled)
                {
                    string message = ExceptionFormatter.FormatDescription(string.Format("Axis {0} ignoring exception in Move Status Timer", Label), ex);
                    log.Info(message);
                }
            }
        }

        /// <summary>
        /// Called when the move status timer fires.
        /// </summary>
        private void OnMoveStatusTimerImp()
        {
            // set the timeout flags
            lock (((ICollection)moveResults).SyncRoot)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - OnMoveStatusTimer - Setting move timeout flags", Label);
                }
                if (homeResult != null)
                {
                    homeResult.MoveTimeout = true;
                }
                moveResults.ForEach(delegate(ComotionStageAsyncResult obj) { obj.MoveTimeout = true; });
            }

            // if the external closed loop is enabled, disable it
            if (externalClosedLoop != null)
            {
                externalClosedLoop.StartTimer();
            }

            moveStatusData.IncrementPeriod();

            // only issue commands to the joystick of the downward state machine since we don't always
            // get acknowledges when the host issues a command for some reason check status manually
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - OnMoveStatusTimer - Manually Check Status: {1}; Halt Move: {2}; Abort Move: {3}",
                    Label, !moveStatusData.Halt || moveStatusData.Abort, moveStatusData.Halt, moveStatusData.Abort);
            }

            {
                AxisStatus status;
                lock (syncObject)
                {
                    status = joystick.GetAxisStatus(joystickAxisIndex, true);
                    ProcessAxisStatusChange(status);
                }
            }

            // halt or abort if we timed out
            if (moveStatusData.Abort)
            {
                // close the timer and issue the abort
                moveStatusTimer.Change(-1, -1);
                abortMove = true;
                try
                {
                    ProcessStationaryAxisStatus(lastStatus, lastState);
                }
                finally
                {
                    abortMove = false;
                }
            }
            else if (moveStatusData.Halt)
            {
                Halt();
            }
        }

        /// <summary>
        /// Called when a PDO message is received from the axis.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The PDO data event arguments that contain the PDO bytes.</param>
        private void OnReceiveTransmitPdo(object sender, PdoReceivedEventArgs e)
        {
            if ((ds402Device == null) || (ds402Device.Dictionary == null)
                || (ds402Device.Dictionary.TransmitPdoMaps == null) || (dataProcessors == null))
            {
                return;
            }

            PdoMap map = null;
            foreach (PdoMap m in ds402Device.Dictionary.TransmitPdoMaps)
            {
                if (m == null)
                {
                    continue;
                }

                if (m.BaseCobId == e.Pdo.CobId.Id)
                {
                    map = m;
                    break;
                }
            }

            // if the can id was not found just return
            if (map == null)
            {
                return;
            }

            PdoVarObjectCollection pdoVarObjects = map.PdoVarObjects;

            foreach (PdoDataProcessor processor in dataProcessors.Values)
            {
                // pdo processing methods will throw exceptions if given null
                // arguments, double check for null arguments before processing
                if ((processor == null) || (processor.Object == null) || (processor.Object.MappedObject == null))
                {
                    continue;
                }

                foreach (PdoVarObject pdoVarObject in pdoVarObjects)
                {
                    if (pdoVarObject == null || pdoVarObject.MappedObject == null)
                    {
                        continue;
                    }

                    // match object names and bit positions to verify if the object matches the one
                    // in this processor
                    if ((processor.Object.MappedObject.Name == pdoVarObject.MappedObject.Name) &&
                        (processor.Object.BitPosition == pdoVarObject.BitPosition))
                    {
                        if (log.IsTraceEnabled)
                        {
                            log.TraceFormat("Axis {0} - OnReceiveTransmitPdo - Mapped object: {1}", Label, pdoVarObject.MappedObject.Name);
                        }
                        processor.ProcessData(e.Pdo.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the joystick sends a reset drive fault command
        /// </summary>
        /// <param name="index">The index of the axis to reset.</param>
        void OnReset(int index)
        {
            if (joystickAxisIndex == index)
            {
                Reset();
            }
        }

        /// <summary>
        /// Called when the z stop changes. This is not the same as the InZStopChanged
        /// event that occurs when the joystick detects z stop activated or not. This
        /// method is called when the host user turns on or off the z stop hardware.
        /// </summary>
        /// <param name="sender">The joystick object.</param>
        /// <param name="e">The event arguments.</param>
        void OnZStopSetChanged(object sender, StateChangedEventArgs<bool> e)
        {
            this.zStopSet = e.State;
            UpdateZStopLimit(true, Interfaces.Fault.None, Interfaces.Fault.None);
        }

        private void ProcessAxisStatusChange(AxisStatus status)
        {
            lock (syncObject)
            {
                AxisStatusControlState state = (AxisStatusControlState)((int)status & (int)AxisStatusControlState.Mask);
                status &= AxisStatus.MembershipMask;

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - ProcessAxisStatusChange - {1}, {2}", Label, status, state);
                }

                // track the armed flag
                bool processArmedImmediately = false;
                const AxisStatus busyMask = AxisStatus.Busy;
                bool statusBusy = ((status & busyMask) == busyMask);

                // set or reset events
                if (statusBusy)
                {
                    this.busyEvent.Set();
                    this.notBusyEvent.Reset();
                }
                else
                {
                    this.notBusyEvent.Set();
                    this.busyEvent.Reset();
                }

                // handle ack
                if (acknowledgeRequired)
                {
                    if (statusBusy)
                    {
                        // post the message synchronously to prevent the user from calling halt on a move
                        // that has not been acknowledged by the axis

                        // get whether this move was interrupted
                        lock (((ICollection)moveResults).SyncRoot)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Axis {0} - Received acknowledge of home/move command", Label);
                            }
                            if (homeResult != null)
                            {
                                homeResult.ControllerAcknowledged = true;
                            }
                            moveResults.ForEach(delegate(ComotionStageAsyncResult obj) { obj.ControllerAcknowledged = true; });
                        }
                        acknowledgeRequired = false;
                        processArmedImmediately = abortMove;
                    }
                }

                // update our statuses for the next process
                AxisStatus statusDifference = status ^ lastStatus;
                lastStatus = status;
                lastState = state;

                // ignore position commanded from core
                if (statusDifference == AxisStatus.PositionCommandSrcIsCore)
                {
                    return;
                }

                #region set faults

                // drive enabled
                if (((statusDifference & AxisStatus.Enabled) != 0)
                    && (ds402ErrorHandler != null))
                {
                    if ((status & AxisStatus.Enabled) == 0)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - ProcessAxisStatusChange adding \"Drive Disabled\" error", Label);
                        }
                        ds402ErrorHandler.AddDriveDisabledError();
                    }
                    else
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - ProcessAxisStatusChange removing \"Drive Disabled\" error", Label);
                        }
                        ds402ErrorHandler.RemoveDriveDisabledError(RecoveryOption.Retry);
                    }
                }

                allowReportPositions = (status & AxisStatus.RegisteredHalt) == AxisStatus.RegisteredHalt;

                #endregion

                #region handle end of move

                var registeredHalt = (status & AxisStatus.RegisteredHalt) == 0;
                if (registeredHalt && !statusBusy)
                {
                    ProcessStationaryAxisStatus(status, state);
                    if (abortMove)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Clearing abort flag", Label);
                        }
                        this.abortMove = false;
                        abortMoveDoneEvent.Set();
                    }
                }

                // set armed and is moving
                try
                {
                    if (!processArmedImmediately && (statusBusy != (registeredHalt)))
                    {
                        IsMoving = statusBusy;
                    }
                }
                catch (Exception ex)
                {
                    if (log.IsInfoEnabled)
                    {
                        string message = ExceptionFormatter.FormatDescription("Exception setting the moving flag", ex);
                        log.Info(message, ex);
                    }
                }

                #endregion
            }
        }

        private bool ProcessExistingErrors()
        {
            bool result = false;
            // try to clear the errors if we can
            if (ds402ErrorHandler != null)
            {
                // need to update errors, some controllers may not report existing errors at initialization
                ds402ErrorHandler.UpdateErrorStatus();
                Collection<Error> activeErrors = ds402ErrorHandler.ActiveCriticalErrors;
                if (activeErrors.Count > 0)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Axis {0} - Existing errors during initialization - Auto Clear: {1}", Label, joystick.AutoClearInitialErrors);
                    }
                    if (joystick.AutoClearInitialErrors)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Clearing existing errors", Label);
                        }
                        result = !ResetIfNeeded();
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Clearing of error success: {1}", Label, !result);
                        }
                    }
                    else
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Prompting user to clear existing errors", Label);
                        }
                        if (HaveInitializeConfirmationListeners)
                        {
                            InitializeConfirmationEventArgs evtArgs =
                                new InitializeConfirmationEventArgs(InitializeErrorCategory.Error);
                            OnInitializeConfirmation(evtArgs);
                            if (evtArgs.Response == InitializeErrorResponse.Ignore)
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("Axis {0} - Clearing existing errors", Label);
                                }
                                result = !ResetIfNeeded();
                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("Axis {0} - Clearing of error success: {1}", Label, !result);
                                }
                            }
                        }
                        else
                        {
                            // if we are the host we can surpress the dialog if the surpress flag is set
                            if (ErrorManager.SurpressShowDialog)
                            {
                                return true;
                            }
                            // start the error dialog to prompt the user for how to handle the error
                            ThreadPool.QueueUserWorkItem(delegate(object state) { ErrorManager.RunErrorDialog(); });

                            // if the user does not ignore the error flag the device as not initialized
                            foreach (Error err in activeErrors)
                            {
                                RecoveryOption response = err.WaitForClear();
                                if ((response != RecoveryOption.DismissErrorContinue) &&
                                    (response != RecoveryOption.None))
                                {
                                    // if the user does not ignore the error flag the device as not initialized
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Called when a home call is complete, to determine if the home search is complete
        /// or not.
        /// </summary>
        /// <returns>True if home search is complete.</returns>
        private bool GetHomeComplete()
        {
            // get the home result state.
            bool homeComplete = homeResult != null && homeResult.ControllerAcknowledged;

            // check the home timeout
            if ((homeResult != null) && (!homeComplete))
            {
                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} - Received home complete message before receiving the axis busy message", Label);
                }
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Setting home complete flag ({1}) to match home timeout flag ({2})", Label, homeComplete, homeResult.MoveTimeout);
                }
                homeComplete = homeResult.MoveTimeout;
            }

            // return our result
            return homeComplete;
        }

        /// <summary>
        /// Called when a move is complete to determine if the move is complete or not.
        /// </summary>
        /// <returns>True is move is complete.</returns>
        private bool GetMoveComplete()
        {
            // see if there are any registered moves and determine if the axis is idle and if the move
            // has been acknowledged
            int size = moveResults.Count;
            bool complete = (size > 0) && (moveResults[size - 1].ControllerAcknowledged);

            // if we have any active moves and they have timed out, merge the timeout
            // and complete
            if ((size > 0) && (!complete))
            {
                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} - Received move complete message before receiving the axis busy message", Label);
                }
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Setting move complete flag ({1}) to match move timeout flag ({2})", Label, complete, moveResults[size - 1].MoveTimeout);
                }
                complete = moveResults[size - 1].MoveTimeout;
            }

            // return the status
            return complete;
        }

        /// <summary>
        /// Determines if the move completed with an error or not.
        /// </summary>
        /// <param name="status">The current axis status;</param>
        /// <param name="state">The current control status.</param>
        /// <param name="homeComplete">Indicates if the home search is complete.</param>
        /// <returns>True if the move has completed with an error, false if the move completed successfully.</returns>
        private bool GetMoveError(AxisStatus status, AxisStatusControlState state, bool homeComplete)
        {
            // indicates if the move has an issue while completing
            const AxisStatus motionErrorMask = AxisStatus.Warning
                | AxisStatus.EncoderFault;

            // make sure to check the extesion for wrongly directed move and homing problems
            AxisStatus testMask = motionErrorMask;
            if (!homeComplete)
            {
                testMask |= AxisStatus.ControllerError;
            }
            bool moveError = ((status & testMask) != 0);

            // print the status bits that caused the move error
            if (moveError && log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} Move Complete - Move error because [{1}]", Label, status & testMask);
            }

            // if a move error has occurred check for errors, do this here to make sure we have an error checked
            // before we send the move complete event
            if (moveError && (ds402ErrorHandler != null))
            {
                Thread.Sleep(50); // sleep 50 mS to allow the error to be registered from the post message
                ds402ErrorHandler.UpdateErrorStatus();
            }

            // check the external closed loop
            if ((externalClosedLoop != null) && (!externalClosedLoop.MoveActive) && (!externalClosedLoop.MoveOk))
            {
                moveError = true;
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} Move Complete - Move error because external closed loop... Move Active: {1}; Move OK: {2}", Label, externalClosedLoop.MoveActive, externalClosedLoop.MoveOk);
                }
            }

            // right the move did not error out, check the ME state of the joystick is in moving postive or negative direction
            if (!homeComplete && (state != AxisStatusControlState.MEMovingPositiveDirection) && (state != AxisStatusControlState.MEMovingNegativeDirection))
            {
                moveError = true;
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} Move Complete - Move error because control state is {1}", Label, state);
                }
            }
            return moveError;
        }

        /// <summary>
        /// Called private when the axis has arrived at its target. Runs through a couple of checks
        /// to determine actual move completion.
        /// </summary>
        /// <param name="status">The current axis status.</param>
        /// <param name="state">The current axis control state.</param>
        private void ProcessStationaryAxisStatus(AxisStatus status, AxisStatusControlState state)
        {
            bool homeComplete;
            bool moveComplete;
            lock (((ICollection)moveResults).SyncRoot)
            {
                // process the move, update the state and send necessary events
                homeComplete = GetHomeComplete();
                moveComplete = GetMoveComplete();
            }

            // there was either a home, move or both home and move complete
            if (homeComplete || moveComplete)
            {
                // get the error status and the position and update the errors if we are at the location
                moveStatusTimer.Change(-1, -1);
                moveStatusTimeout = 0;
                bool moveError = GetMoveError(status, state, homeComplete);

                // clear the home required status bit of the external encoder if we are homing
                if (homeComplete)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat(
                            "Axis {0} Home Complete - Have External Encoder: {1}; Move Error: {2}; Abort Move: {3}",
                            this.Label, this.externalEncoder != null, moveError, this.abortMove);
                    }
                    if ((this.externalEncoder != null) && (!moveError) && (!abortMove))
                    {
                        log.DebugFormat("Axis {0} clearing external encoder home required bit", Label);
                        this.externalEncoder.ResetHomeRequired();
                        this.externalEncoderHomed = true;
                    }
                    else
                    {
                        log.DebugFormat("Axis {0} cannot clear external encoder home required bit; conditions not met", Label);
                    }
                }

                double position = double.NaN;
                if (GetHomeState(status) || AllowAbsolutePositionBeforeHome)
                {
                    position = GetLatestPosition();
                }

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Creating after move event args - position: {1} {2}; abort: {3}; error: {4}", Label, position, PositionUnit, abortMove, moveError);
                }
                var args = new MovedEventArgs(position, PositionUnit, abortMove, moveError);
                int count = 1;

                // handle the external closed loop if it is valid
                if (externalClosedLoop != null)
                {
                    externalClosedLoop.Moved();
                }
                if (homeComplete)
                {
                    if (ds402ErrorHandler != null)
                    {
                        ds402ErrorHandler.HomeSearchActive = false;
                    }
                    homeResult.MoveResult = args;
                    homeResult.SyncProcess(false);
                    homeResult = null;
                }
                if (moveComplete)
                {
                    ComotionStageAsyncResult[] results;
                    lock (((ICollection)moveResults).SyncRoot)
                    {
                        results = moveResults.ToArray();
                        moveResults.Clear();
                    }
                    Array.ForEach(results,
                        delegate(ComotionStageAsyncResult item)
                        {
                            item.MoveResult = args;
                            item.SyncProcess(false);
                        });
                    count = results.Length;
                }
                if (args.HasError)
                {
                    // delay calls to possible synchronous calls that check for errors
                    Thread.Sleep(500);
                }
                for (int i = 0; i < count; ++i)
                {
                    OnMoved(args);
                }
            }
        }

        private PdoVarObject RegisterPDO(int pdoNumber, int mappingSubIndex, int dataProcessorIndex, EventHandler<DataProcessorEventArgs> pdoHandler, string pdoName)
        {
            PdoVarObject varObject = null;
            PdoMap map = ds402Device.Dictionary.TransmitPdoMaps[pdoNumber];
            if (map.IsEnabled)
            {
                PdoVarObjectCollection varObjects = map.PdoVarObjects;
                for (int i = 0; i < varObjects.Count; ++i)
                {
                    if (varObjects[i].MappingRecordSubIndex == mappingSubIndex)
                    {
                        varObject = varObjects[i];
                        break;
                    }
                }

                if (varObject != null)
                {
                    PdoDataProcessor processor = new PdoDataProcessor(varObject, pdoHandler);
                    if (dataProcessors.ContainsKey(dataProcessorIndex))
                    {
                        dataProcessors[dataProcessorIndex] = processor;
                    }
                    else
                    {
                        dataProcessors.Add(dataProcessorIndex, processor);
                    }
                    registeredCobIds[dataProcessorIndex] = map.CobId;
                    ds402Device.RegisterPdoEvent(
                        new Pdo(registeredCobIds[dataProcessorIndex], 0),
                        this.OnReceiveTransmitPdo);
                }
                else if (log.IsWarnEnabled)
                {
                    log.WarnFormat("Axis {0} - Cannot find mapped {1} register. Automatic {1} updates will not occur", Label, pdoName);
                }
            }
            else if (log.IsWarnEnabled)
            {
                log.WarnFormat("Axis {0} - PDO for {1} is not enabled. Automatic {1} updates will not occur", Label, pdoName);
            }

            return varObject;
        }

        private void RequestLatestPdoValue(int pdoNumber, int mappingSubIndex, ref double result)
        {
            PdoMap velocityMap = ds402Device.Dictionary.TransmitPdoMaps[pdoNumber];
            if (velocityMap == null)
            {
                throw new ArgumentException("Cannot find TxPDO with specified PDO number");
            }
            if (velocityMap.IsEnabled && velocityMap.RtrAllowed)
            {
                ds402Device.RequestPdo(
                    new Pdo(velocityMap.CobId, (byte)velocityMap.SizeInBytes));
            }
            else
            {
                // otherwise use a SDO read to manually request the value
                // search through the var objects in the map and find the one that has the correct subindex
                PdoVarObject varObject = null;
                PdoVarObjectCollection objects = velocityMap.PdoVarObjects;
                for (int i = 0; i < objects.Count; ++i)
                {
                    if (objects[i].MappingRecordSubIndex == mappingSubIndex)
                    {
                        varObject = objects[i];
                        break;
                    }
                }

                VarObject vo = null;
                if (varObject != null)
                {
                    vo = varObject.MappedObject;
                }

                if (vo != null)
                {
                    // execute the request
                    Sdo sdo = ds402Device.DS301Device.SdoRead(vo.Index, vo.SubIndex, vo.SizeInBytes);
                    result = BitConverter.ToInt32(sdo.Data, 0) * (pdoNumber == 3 ? motorPositionScalar : motorVelocityScalar);
                }
            }
        }

        /// <summary>
        /// This method updates the stored home status. The axis may not indicate when homing is off or lost, so we
        /// poll it to make sure we are up to date.
        /// </summary>
        private void UpdateHomeStatus()
        {
            // get the value
            AxisStatus status = joystick.GetAxisStatus(this.joystickAxisIndex);
            bool newIsHomed = GetHomeState(status);
            if (currentIsHomed && !newIsHomed)
            {
                ThreadPool.QueueUserWorkItem(
                    delegate(object cb)
                    {
                        var evtArgs = new PositionChangedEventArgs(double.NaN, PositionUnit);
                        OnPositionChanged(evtArgs);
                    });
            }
            currentIsHomed = newIsHomed;
        }

        /// <summary>
        /// Updates the zstop limit.
        /// </summary>
        /// <param name="useWorkerThread">if set to <c>true</c> [use worker thread].</param>
        /// <param name="addingFault">The fault we are adding.</param>
        /// <param name="removingFault">The fault we are removing.</param>
        private void UpdateZStopLimit(bool useWorkerThread, Fault addingFault, Fault removingFault)
        {
            Fault faultType;
            if (configuration.ZStopPositiveLimit)
            {
                faultType = Interfaces.Fault.CCWEnd;
            }
            else
            {
                faultType = Interfaces.Fault.CWEnd;
            }
            bool addFault = false;
            bool removeFault = false;
            if (zStopSet)
            {
                addFault = (addingFault == faultType) || Faults.Contains(faultType);
            }
            else
            {
                if (Faults.Contains(Interfaces.Fault.StopInZ))
                {
                    removeFault = (removingFault == faultType) || (!Faults.Contains(faultType));
                }
            }
            if (addFault || removeFault)
            {
                if (useWorkerThread)
                {
                    WaitCallback d =
                    delegate(object o)
                    {
                        try
                        {
                            if (removeFault)
                            {
                                RemoveFault(Interfaces.Fault.StopInZ);
                            }
                            if (addFault)
                            {
                                AddFault(Interfaces.Fault.StopInZ);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error UpdateZStopLimit QueueUserWorkItem", ex);
                        }
                    };
                    ThreadPool.QueueUserWorkItem(d);
                }
                else
                {
                    if (removeFault)
                    {
                        RemoveFault(Interfaces.Fault.StopInZ);
                    }
                    if (addFault)
                    {
                        AddFault(Interfaces.Fault.StopInZ);
                    }
                }
            }
        }

        private void WaitForBusy(int busyTimeout, int notBusyTimeout)
        {
            if (!busyEvent.WaitOne(busyTimeout, false))
            {
                log.InfoFormat("Axis {0} - Reset failed, no acknowledge after {1} seconds", Label, busyTimeout / (double)1e3);
                return;
            }
            if (!notBusyEvent.WaitOne(notBusyTimeout, false))
            {
                log.InfoFormat("Axis {0} - Reset failed, did not complete after {1} seconds", Label, notBusyTimeout / (double)1e3);
                return;
            }
        }

        private void CheckClosedLoopEndOfMove(IExternalClosedLoop item)
        {
            item.MoveOk = false;
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - CheckClosedLoopEndOfMove Start", Label);
            }

            // disable the closed loop so we can read the last position
            // this action also resets the closed loop copper frame internals
            externalClosedLoop.IsClosedLoop = false;
            try
            {
                // calculate the window and error
                double positionError = Math.Abs(ds402Device.PositionError);
                double positionWindow = Math.Abs(configuration.ExternalEncoderInPositionScale * ds402Device.PositionWindow);
                item.MoveOk = positionError < positionWindow;
            }
            catch (Exception ex)
            {
                if (log.IsInfoEnabled)
                {
                    string message = ExceptionFormatter.FormatDescription(string.Format("Axis {0} ignoring exception in Check Closed Loop End Of Move", Label), ex);
                    log.Info(message);
                }
            }
            finally
            {
                // reset the flag
                externalClosedLoop.IsClosedLoop = true;
            }
            Halt();
            AxisStatus status = lastStatus;
            if (!item.MoveOk)
            {
                status |= AxisStatus.Warning;
            }
            ProcessStationaryAxisStatus(status, lastState);

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - CheckClosedLoopEndOfMove Finish: {1}", Label, item.MoveOk);
            }
        }

        private bool CheckStatus(bool resetIfNeeded)
        {
            bool result = true;
            AxisStatus status = lastStatus;
            bool enabled = ((status & AxisStatus.EncoderEnabled) != 0);
            bool fault = ((status & AxisStatus.EncoderFault) != 0);
            bool trackingWarning = (externalEncoder != null) && (Faults.Contains(Interfaces.Fault.EncoderTrackingError));
            if (!enabled || fault || trackingWarning)
            {
                if (log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} External Encoder Check - Enabled: {1}; Fault: {2}; Tracking Warning: {3}; Reset If Needed: {4}",
                        Label, enabled, fault, trackingWarning, resetIfNeeded);
                }
                if (log.IsDebugEnabled)
                {
                    StringBuilder faults = new StringBuilder();
                    foreach (Fault f in Faults)
                    {
                        if (faults.Length == 0)
                        {
                            faults.Append(f);
                        }
                        else
                        {
                            faults.AppendFormat(", {0}", f);
                        }
                    }
                    log.DebugFormat("Axis {0} External Encoder Check - Status: {1}; Faults: [{2}]", Label, lastStatus, faults);
                }
                result = false;
                this.externalEncoderHomed = false;
                if (resetIfNeeded)
                {
                    this.Reset();
                    if (ds402ErrorHandler != null)
                    {
                        ds402ErrorHandler.UpdateErrorStatus();
                    }
                    status = joystick.GetAxisStatus(joystickAxisIndex, true);
                    enabled = ((status & AxisStatus.EncoderEnabled) != 0);
                    fault = ((status & AxisStatus.EncoderFault) != 0);
                    trackingWarning = (externalEncoder != null) && (Faults.Contains(Interfaces.Fault.EncoderTrackingError));
                    if (enabled && !fault && !trackingWarning)
                    {
                        result = true;
                    }
                    if (log.IsInfoEnabled)
                    {
                        log.InfoFormat("Axis {0} External Encoder Check (after reset) - Enabled: {1}; Fault: {2}; Tracking Warning: {3}",
                                       Label, enabled, fault, trackingWarning);
                    }
                }
            }
            return result;
        }

        private void FindControllingJoystick()
        {
            this.joystick = null;
            this.joystickAxisIndex = -1;

            foreach (Joystick j in joystickList)
            {
                int mappedAxisCount = j.MappedAxisCount;
                for (int i = 0; i < mappedAxisCount; ++i)
                {
                    byte nodeId = j.GetMappedAxis(i);
                    if (nodeId == ds402Device.NodeId)
                    {
                        this.joystick = j;
                        this.joystickAxisIndex = i;
                        return;
                    }
                }
            }
        }

        private bool GetHomeState(AxisStatus status)
        {
            if (!this.IsInitialized)
            {
                if (log.IsTraceEnabled)
                {
                    log.TraceFormat("Axis {0} Not Homed - axis not initialized", Label);
                }
                return false;
            }

            const AxisStatus isHomedMask = (AxisStatus.Homed);
            if ((status & isHomedMask) != isHomedMask)
            {
                if (log.IsTraceEnabled)
                {
                    log.TraceFormat("Axis {0} Not Homed - axis homed bit not set", Label);
                }
                return false;
            }

            // for axes with external closed loop or encoder confirm CanCoder has been homed
            if (externalEncoder != null)
            {
                if (!externalEncoderHomed || externalEncoder.StatusWord.IsHomingRequired)
                {
                    if (log.IsTraceEnabled)
                    {
                        log.TraceFormat("Axis {0} Not Homed - external encoder - Homed Flag: {1}, Homing Required Flag: {2}", Label, externalEncoderHomed, externalEncoder.StatusWord.IsHomingRequired);
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the latest position.
        /// </summary>
        private double GetLatestPosition()
        {
            // Note: use try/catch in cases where the PDO for position is not in use and the drive is disconnected.
            // When this occurs, the drive Statusword has no valid information and the PDO mapping is from the previous
            // configuration. This causes problems when reading the Statusword.
            double result = lastTargetPosition;
            if (positionVarObject != null)
            {
                try
                {
                    Sdo sdo = this.ds402Device.DS301Device.SdoRead(
                        this.positionVarObject.Index, this.positionVarObject.SubIndex, this.positionVarObject.SizeInBytes);
                    result = BitConverter.ToInt32(sdo.Data, 0) * motorPositionScalar;
                    if (result != currentPosition)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Read new position: {1} {2}", Label, result, PositionUnit);
                        }
                        currentPosition = result;
                        if (IsHomed || AllowAbsolutePositionBeforeHome)
                        {
                            var evtArgs = new PositionChangedEventArgs(currentPosition, PositionUnit);
                            OnPositionChanged(evtArgs);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (log.IsDebugEnabled)
                    {
                        string message = string.Format("Exception reading Axis {0} position", Label);
                        log.Debug(ExceptionFormatter.FormatDescription(message, ex), ex);
                    }
                    if (log.IsInfoEnabled)
                    {
                        string message = string.Format("Exception reading Axis {0} position. Using the last target position instead", Label);
                        log.Info(message);
                    }
                }
            }
            return result;
        }

        private ComotionStageAsyncResult GetMoveResult(double position, AsyncCallback callback, out double distance, out double destination)
        {
            ComotionStageAsyncResult retValue;
            lock (((ICollection)moveResults).SyncRoot)
            {
                ComotionStageAsyncResult previous = null;
                if (moveResults.Count > 0)
                {
                    previous = moveResults[moveResults.Count - 1];
                }

                if (MoveMode == AxisMoveMode.TargetPosition)
                {
                    if (!IsHomed && !AllowAbsolutePositionBeforeHome)
                    {
                        throw new MotionAxisNotHomedException();
                    }
                    destination = position;
                    distance = destination - CommandedPosition;
                }
                else
                {
                    distance = position;
                    if (IsHomed || AllowAbsolutePositionBeforeHome)
                    {
                        destination = distance + CommandedPosition;
                        if (IsHomed && (((destination < PositionLowerLimit) && (distance < 0)) || ((destination > PositionUpperLimit) && (distance > 0))))
                        {
                            throw new ArgumentOutOfRangeException("position", position, "Position must be in range specified by PositionLowerLimit and PositionUpperLimit");
                        }
                    }
                    else
                    {
                        destination = double.NaN;
                    }
                }
                if (IsHomed)
                {
                    if (((destination < PositionLowerLimit) && (distance < 0)) ||
                        ((destination > PositionUpperLimit) && (distance > 0)))
                    {
                        throw new ArgumentOutOfRangeException("position", position, "Position must be in range specified by PositionLowerLimit and PositionUpperLimit");
                    }
                }

                if (previous == null)
                {
                    retValue = new ComotionStageAsyncResult(callback, null, destination);
                }
                else
                {
                    short profileType = ds402Device.MotionProfileType;
                    bool blendedMove = false;
                    foreach (short blendedMoveType in configuration.BlendedMoveTypes)
                    {
                        if (blendedMoveType == profileType)
                        {
                            blendedMove = true;
                            break;
                        }
                    }
                    if (blendedMove)
                    {
                        previous.SetBlendedAfter();
                    }
                    retValue = new ComotionStageAsyncResult(callback, null, destination, blendedMove);
                    retValue.ControllerAcknowledged = previous.ControllerAcknowledged;
                }
                moveResults.Add(retValue);
            }
            return retValue;
        }

        private void InitializeCoordinateSystems()
        {
            foreach (IAxisCoordinateSystem cs in CoordinateSystems)
            {
                if (!cs.IsInitialized)
                {
                    cs.Initialize();
                }
            }
        }

        private void InitializeErrorHandling()
        {
            this.errorTracker = this.ds402Device.ErrorTracker;
            this.ds402ErrorHandler = this.ds402Device.ErrorHandler as IDS402ErrorHandler;

            // add error related event handlers
            RegisterErrorTrackerEvents();

            if (ds402ErrorHandler != null)
            {
                ds402ErrorHandler.InferEStop = configuration.InferEStop;
                ds402ErrorHandler.ResetHandler = new DS402ResetHandler(ResetIfNeeded);
            }
        }

        /// <summary>
        /// Initializes underlying devices.
        /// </summary>
        private void InitializeExternalHardware()
        {
            // if the DS402Device is not initialized, initialize
            if (!ds402Device.IsInitialized)
            {
                ds402Device.Initialize();
            }

            // confirm joysticks are initialized
            foreach (Joystick j in joystickList)
            {
                if (!j.IsInitialized)
                {
                    j.Initialize();
                }
            }

            // confirm any external device is initialized
            if ((externalEncoder != null) && (!externalEncoder.IsInitialized))
            {
                externalEncoder.Initialize();
            }
        }

        #endregion
    }
}
