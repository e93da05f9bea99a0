/*
 * Drives one axis of an ACS SPiiPlus controller through IAxis. Properties read and write
 * controller variables under the controller's AcsSyncRoot lock, with raw values scaled by
 * motorScalar into base units. MoveAsync, MoveAtVelocity and MoveToHomeAsync start motion, set the
 * expect flags and reset evtMotionEnd. Poll and the internal Handle* methods later clear those
 * flags, raise Moved through FireAfterMove and set evtMotionEnd. Homing, reset and recovery run
 * labelled buffer programs; only one may be outstanding until HandleProgramEnd completes it.
 * CheckFaults compares the controller's fault word with reportedFaultBits to raise fault events,
 * and UpdateCalibration pushes home index and error map data to the controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using SPIIPLUSCOM450Lib;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Acs {
    /// <summary>
    /// Every raw controller value passes through motorScalar. Reads multiply by it and writes
    /// divide by it, so all public positions, velocities and limits are in base units. For example,
    /// with motorScalar 0.5 a raw SLLIMIT of 100 is reported as 50, and setting a limit of 50
    /// writes 100 back. Most state is kept in plain fields with no lock of its own. The controller
    /// lock and reportedFaultBitsLock are the only guards.
    /// </summary>
    public class AcsAxis : IAxis {
        const int ACSC_NONE = -1;
        /// <summary>
        /// Safety bits tested against the value returned by channel.GetFault. The R/L pair and the
        /// SR/SL pair are combined below so that either a hardware or a software limit on one side
        /// counts as that side's limit.
        /// </summary>
        const int ACSC_SAFETY_RL = 0x01;
        const int ACSC_SAFETY_LL = 0x02;
        const int ACSC_SAFETY_SRL = 0x20;
        const int ACSC_SAFETY_SLL = 0x40;
        /// <summary>
        /// Union of both sides' limit bits; InLimit is true when any one of the four is set.
        /// </summary>
        const int LIMIT_BITS = ACSC_SAFETY_RL | ACSC_SAFETY_LL | ACSC_SAFETY_SRL | ACSC_SAFETY_SLL;
        const int LOW_LIMIT_BITS = ACSC_SAFETY_LL | ACSC_SAFETY_SLL;
        const int HIGH_LIMIT_BITS = ACSC_SAFETY_RL | ACSC_SAFETY_SRL;
        /// <summary>
        /// Motion flags passed to channel.ToPoint and channel.Jog. moveFlag holds either 0 or
        /// ACSC_AMF_RELATIVE, and MoveAtVelocity always passes ACSC_AMF_VELOCITY.
        /// </summary>
        const int ACSC_AMF_RELATIVE = 0x02;
        const int ACSC_AMF_VELOCITY = 0x04;
        /// <summary>
        /// Passed unchanged to every motor unit converter built in this class, including the jerk
        /// converter in the constructor.
        /// </summary>
        const double PositionConversionFactor = 10000.0;

        /// <summary>
        /// Backing delegates for the Fault and FaultCleared events, whose accessors use plain +=
        /// and -= with debug logging rather than the compare-exchange loop used for the other
        /// events.
        /// </summary>
        private EventHandler<FaultEventArgs> faultStorage;
        private EventHandler<FaultEventArgs> faultClearStorage;

        [Flags]
        private enum MotorState {
            None = 0x00,
            Enabled = 0x01,      // From ACS description of MST_SMST bit
            OpenLoop = 0x02,     // From ACS description of MST_SMST bit
            InPosition = 0x20,   // From ACS description of MST_SMST bit
            Moving = 0x40,       // From ACS description of MST_SMST bit
            Accelerating = 0x80, // From ACS description of MST_SMST bit
            All = Enabled | OpenLoop | InPosition | Moving | Accelerating
        }
        /// <summary>
        /// Milliseconds to wait for the RECOVER_AXIS and RECOVER_HOME_FAULT programs in Reset, Halt
        /// and ProcessFaultWhileHoming before the program is aborted.
        /// </summary>
        private readonly int resetRecoverTimeout = 5000; // 5 seconds

        /// <summary>
        /// Created lazily by the converter properties and disposed in Dispose(true).
        /// </summary>
        private MotorPositionConverter positionConverter;
        private MotorVelocityConverter velocityConverter;
        private MotorAccelerationConverter accelerationConverter;

        private readonly int id;
        private readonly string idString;
        private HardwareDeviceState hardwareDeviceState;

        private readonly Unit motorPositionUnit;
        private readonly Unit motorVelocityUnit;
        private readonly Unit motorAccelerationUnit;
        private readonly double motorScalar;

        /// <summary>
        /// Created empty in the constructor and only handed out through CoordinateSystems.
        /// </summary>
        private AxisCoordinateSystemCollection coordinateSystems;

        /// <summary>
        /// The single outstanding buffer-program result. RunMotionProgram refuses to start a
        /// program while it is non-null. It is cleared only by HandleProgramEnd or by a failed
        /// start, not by AbortMotionProgram.
        /// </summary>
        private RunBufferAsyncResult runBufferResult;
        private EventHandler<PositionChangedEventArgs> positionChangedStorage;
        private EventHandler<PositionErrorChangedEventArgs> positionErrorChangedStorage;
        private EventHandler<StatusChangedEventArgs> statusChangedStorage;
        private EventHandler<VelocityChangedEventArgs> velocityChangedStorage;
        private EventHandler<MovingToPositionEventArgs> movingToPositionStorage;
        private EventHandler<MovingToHomeEventArgs> movingToHomeStorage;
        private EventHandler<MovedEventArgs> movedStorage;

        /// <summary>
        /// Reset when a move is commanded and set whenever that move ends, is halted, fails, faults
        /// or is cancelled. Move blocks on it with no timeout.
        /// </summary>
        private ManualResetEvent evtMotionEnd = new ManualResetEvent(false);
        /// <summary>
        /// Signalled while no joystick motion is active. It is reset when the joystick is enabled
        /// and set by HandleLogicalMotionEnd or by the JoystickEnabled setter's one-second timeout.
        /// </summary>
        private ManualResetEvent evtJoystickDisabled = new ManualResetEvent(true);

        /// <summary>
        /// NaN start values make the first polled position and velocity always differ and therefore
        /// always get reported.
        /// </summary>
        private double lastReportedPosition = double.NaN;
        private double lastReportedVelocity = double.NaN;
        private bool pollingEnabled = true;

        private NumberFormatInfo numberFormatInfo;
        /// <summary>
        /// Paired handles bracketing each Poll. pollingActive is set and pollingInactive reset for
        /// the duration of a poll, which lets WaitForNextPoll synchronise with the polling thread.
        /// </summary>
        private ManualResetEvent pollingActive;
        private ManualResetEvent pollingInactive;

        private bool disposed = false;

        private Channel channel = null;
        
        private readonly int axis;
        private readonly string label;

        private readonly double defaultVelocity;
        private readonly double defaultAcceleration;
        private readonly int homeTimeout;

        /// <summary>
        /// Either 0 (absolute) or ACSC_AMF_RELATIVE, as chosen by MoveMode. It is passed unchanged
        /// to channel.ToPoint.
        /// </summary>
        private int moveFlag;
        /// <summary>
        /// Last commanded target, reported as the position in Moved after a normal end. It is NaN
        /// for a relative move on an unhomed axis, and 0 while homing.
        /// </summary>
        private double destination; // in BaseUnit
        /// <summary>
        /// Signed travel of the current move. Its magnitude against targetRadius decides which kind
        /// of motion end MoveAsync waits for.
        /// </summary>
        private double distance;	// in BaseUnit

        private bool isHoming = false;
        private bool isResetting = false;
        private bool isMoving = false;
        /// <summary>
        /// supportsErrorMapping is the effective flag tested by the error-mapping properties. The
        /// constructor and UpdateErrorMapCalibration briefly force it true so those properties will
        /// talk to the controller. configSupportsErrorMapping only controls whether read and write
        /// failures are logged as warnings.
        /// </summary>
        private bool supportsErrorMapping;
        private readonly bool configSupportsErrorMapping;
        private bool allowAbsolutePositionBeforeHome = false;

        private readonly bool errorMappingEnabledOnInitialize;
        private readonly bool errorMappingEnabledOnHome;
        private readonly int errorMappingEnableDelay;

        /// <summary>
        /// Completion expectations for the current move. A short move expects a logical end; a
        /// longer move expects a start and then a physical end. Halt, faults and the end handlers
        /// clear them, and PollVelocity keeps IsMoving true while either end flag is set.
        /// </summary>
        private bool expectPhysicalMotionEnd = false;
        private bool expectLogicalMotionEnd = false;
        private bool expectStartMove = false;

        private double positionUpperLimit;
        private double positionLowerLimit;

        /// <summary>
        /// Count of jog commands whose logical motion end has not yet been seen.
        /// HandleLogicalMotionEnd consumes one per end before any other handling.
        /// </summary>
        private int activeMoveAtVelocity;
        /// <summary>
        /// Last observed error-mapping flags; PollErrorMap raises its changed events only when a
        /// fresh read differs from these.
        /// </summary>
        private bool lastErrorMappingEnabled;
        private bool lastErrorMappingActive;

        private readonly double targetRadius;

        private bool joystickActive;
        /// <summary>
        /// Velocity magnitude, in motor velocity units, below which PollVelocity reports zero while
        /// the axis is in position. A value of 0 turns that filtering off.
        /// </summary>
        private readonly double inPositionVelocityLimit;
        private double lastInPositionVelocity;

        private readonly object reportedFaultBitsLock = new object();
        /// <summary>
        /// Bit mask of faults already reported through Fault. It is read and written only under
        /// reportedFaultBitsLock, in CheckFaults, SetFaults and ClearFaults.
        /// </summary>
        private uint reportedFaultBits;
        private readonly List<Fault> reportedFaultList = new List<Fault>();
        /// <summary>
        /// Last motion and motor error codes logged by CheckFaults, so the warning is written only
        /// when either code changes.
        /// </summary>
        private int lastMotionError = 0;
        private int lastMotorError = 0;
        private ReadOnlyCollection<Fault> readonlyFaults;

        private AcsMotionController controller;
        /// <summary>
        /// Remaining faults tolerated while homing. MoveToHomeAsync sets it to 4, and
        /// ProcessFaultWhileHoming decrements it and aborts the home once it reaches 0.
        /// </summary>
        private int allowedHomingFaults = 0;

        /// <summary>
        /// Names of controller variables read for position, commanded position, motor state and
        /// faults. They come from configuration, so the same class can read different controller
        /// variables.
        /// </summary>
        private readonly string positionVariable;
        private readonly string positionEventVariable;
        private readonly string motorStateVariable;
        private readonly string faultVariable;
        private readonly int afterMoveEventDelay;
        private bool alwaysPollPosition = false;

        private readonly string closedLoopEnabledVariable;

        /// <summary>
        /// Pending async move results. FireAfterMove completes every entry with the same Moved
        /// arguments and then empties the list, so one move end finishes all results queued since
        /// the last one.
        /// </summary>
        private List<AxisAsyncResult> asyncResults = new List<AxisAsyncResult>();
        private object asyncLockObject = new object();

        public AcsAxis(AcsMotionController controller, AcsAxisConfiguration config) {
            // The channel and controller must be assigned first, because almost every following
            // step reads or writes controller variables through them.
            channel = controller.Channel;
            this.controller = controller;
            axis = (int)config.AxisId;
            id = axis;

            positionVariable = config.PositionVariable;
            positionEventVariable = config.PositionEventVariable;
            faultVariable = config.FaultVariable;
            afterMoveEventDelay = config.AfterMoveEventDelay;
            closedLoopEnabledVariable = config.ClosedLoopEnabledVariable;
            motorStateVariable = config.MotorStateVariable;

            logFileName = config.LogFileName;
            reportPosition = config.ReportPosition;
            logAtPositionCount = config.LogAtPositionCount;

            // A label that is empty or only whitespace falls back to the axis id, so the label
            // used in logs and as DeviceIdString is never blank.
            if (!string.IsNullOrEmpty(config.Label) && !string.IsNullOrEmpty(config.Label.Trim())) {
                label = config.Label.Trim();
            } else {
                label = config.AxisId.ToString();
            }

            idString = label;

            motorScalar = config.MotorScalar;

            motorPositionUnit = AxisUnitInfo.GetMatchingPositionUnit(config.MotorUnits);
            motorVelocityUnit = AxisUnitInfo.GetMatchingVelocityUnit(config.MotorUnits);
            motorAccelerationUnit = AxisUnitInfo.GetMatchingAccelerationUnit(config.MotorUnits);

            // A configured default is converted to base units and applied to the controller at
            // once. Without one, the controller's current velocity becomes the default that
            // HandleProgramEnd restores after homing. The same applies to acceleration below.
            if (!double.IsNaN(config.DefaultVelocity)) {
                defaultVelocity = VelocityConverter.ConvertToBaseUnit(config.DefaultVelocity, config.DefaultVelocityUnits);
                Velocity = defaultVelocity;
            } else {
                defaultVelocity = Velocity;
            }

            if (!double.IsNaN(config.DefaultAcceleration)) {
                defaultAcceleration = AccelerationConverter.ConvertToBaseUnit(config.DefaultAcceleration, config.DefaultAccelerationUnits);
                Acceleration = defaultAcceleration;
            } else {
                defaultAcceleration = Acceleration;
            }

            // Jerk is only written to the controller. No field keeps it, so it is not restored
            // after homing as velocity and acceleration are.
            if (!double.IsNaN(config.DefaultJerk)) {
                Unit jerkUnits = AxisUnitInfo.GetMatchingJerkUnit(config.MotorUnits);
                MotorJerkConverter jerkConverter = new MotorJerkConverter(PositionConversionFactor, jerkUnits);
                channel.SetJerk(axis, jerkConverter.ConvertToBaseUnit(config.DefaultJerk, config.DefaultJerkUnits) / motorScalar);
            }

            configSupportsErrorMapping = config.SupportsErrorMapping;
            // Calibration is synced before the limits are computed because configured limits are
            // offsets from the calibration's home index position. The config object's
            // SupportsErrorMapping is overwritten so that it stays true only if the calibration
            // also allows an error map.
            var calibrationResult = UpdateCalibration();
            config.SupportsErrorMapping = calibrationResult.AllowErrorMap && config.SupportsErrorMapping;
            double homeIndexPosition = 0.0;
            if (calibrationResult.HomePositionValid) {
                homeIndexPosition = Calibration.HomeIndexPosition;
            }

            // A configured limit is offset by the home index and goes through the property setter,
            // which writes to the controller only when the axis is already homed. For example,
            // home index 12.5 and a configured lower limit of -10 give -2.5. Without a configured
            // limit, the controller's SLLIMIT is read and scaled into the field directly, so
            // nothing is written back.
            if (!double.IsNaN(config.PositionLowerLimit)) {
                var lower = PositionConverter.ConvertToBaseUnit(config.PositionLowerLimit, config.LimitUnits);

                PositionLowerLimit = homeIndexPosition + lower;
            } else {
                positionLowerLimit = ReadDouble("SLLIMIT", axis) * motorScalar;
            }

            if (!double.IsNaN(config.PositionUpperLimit)) {
                var upper = PositionConverter.ConvertToBaseUnit(config.PositionUpperLimit, config.LimitUnits);

                PositionUpperLimit = homeIndexPosition + upper;
            } else {
                positionUpperLimit = ReadDouble("SRLIMIT", axis) * motorScalar;
            }


            hardwareDeviceState = HardwareDeviceState.UnInitialized;

            coordinateSystems = new AxisCoordinateSystemCollection();

            numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

            // The axis's buffer is stopped before any program text is loaded. Program text is
            // appended with a trailing newline and compiled; with empty text the buffer is only
            // stopped.
            channel.StopBuffer(axis);
            if (config.ProgramBuffer.Length > 0) {
                channel.LoadBuffer(axis, config.ProgramBuffer + '\n');
                channel.CompileBuffer(axis);
            }

            homeTimeout = config.HomeTimeout;

            // Read once here; MoveAsync compares the absolute move distance against it to pick
            // logical or physical end handling.
            targetRadius = ReadDouble("TARGRAD", axis) * motorScalar;

            // Seeds the cached joystick state from the controller so that evtJoystickDisabled
            // starts out matching the hardware.
            joystickActive = JoystickEnabled;
            if (joystickActive) {
                evtJoystickDisabled.Reset();
            }
            pollingActive = new ManualResetEvent(false);
            pollingInactive = new ManualResetEvent(true);

            // ErrorMappingEnabled does nothing unless SupportsErrorMapping is true, so the flag is
            // forced on here just long enough to switch mapping off on the controller for an axis
            // configured without it. It is then set to the config value.
            if (!config.SupportsErrorMapping) {
                supportsErrorMapping = true;
                if (ErrorMappingEnabled == true) {
                    if (log.IsInfoEnabled) {
                        log.InfoFormat("Disabling error mapping for axis {0}", Label);
                    }
                    ErrorMappingEnabled = false;
                }
            }
            supportsErrorMapping = config.SupportsErrorMapping;
            errorMappingEnabledOnInitialize = config.ErrorMappingEnabledOnInitialize;
            errorMappingEnabledOnHome = config.ErrorMappingEnabledOnHome;
            errorMappingEnableDelay = config.ErrorMappingEnableDelay;

            // Seeding the last known flags keeps the first PollErrorMap from raising changed
            // events for the state found at startup.
            if (SupportsErrorMapping) {
                lastErrorMappingEnabled = ErrorMappingEnabled;
                lastErrorMappingActive = ErrorMappingActive;
            }

            // A limit given in counts is used as is. Any other unit is converted to the motor
            // velocity unit through a temporary UnitNumber that is disposed right away.
            if (config.InPositionSmallVelocityUnit == Unit.MotorCounts) {
                inPositionVelocityLimit = config.InPositionSmallVelocityLimit;
            } else {
                var velocity = new UnitNumber(VelocityConverter);
                velocity.SetValue(config.InPositionSmallVelocityLimit, config.InPositionSmallVelocityUnit);
                inPositionVelocityLimit = velocity.GetValue(motorVelocityUnit);
                velocity.Dispose();
            }

            // Only reads two event delegates into locals; it has no effect on state.
            UnusedEvents();
        }

        public string Label { get { return label; } }

        public Unit PositionUnit {
            get { return motorPositionUnit; }
        }

        /// <summary>
        /// Converter created on first use and reused until Dispose releases it; the velocity and
        /// acceleration converters below follow the same pattern.
        /// </summary>
        public MotorPositionConverter PositionConverter {
            get {
                if (positionConverter == null) {
                    positionConverter = new MotorPositionConverter(PositionConversionFactor, motorPositionUnit);
                }
                return positionConverter;
            }
        }

        public bool IsHomed {
            get {
                // Bit 0x8 of MFLAGS is the homed indicator for this class.
                // UpdateHomeIndexPositionCalibration and UpdateErrorMapCalibration clear the same
                // bit to force a new home.
                int flags = ReadInt32("MFLAGS", axis);
                return (flags & 0x8) != 0;
            }
        }

        public double ActualPosition {
            get {
                // Absolute positions are withheld as NaN until the axis is homed, unless
                // AllowAbsolutePositionBeforeHome is set.
                if (!IsHomed && !allowAbsolutePositionBeforeHome) {
                    return double.NaN;
                }
                return ReadDouble(positionVariable, axis) * motorScalar;
            }
        }

        /// <summary>
        /// Reads the variable named by positionEventVariable, whereas ActualPosition reads
        /// positionVariable. PollPosition reports this value in PositionChanged.
        /// </summary>
        public double CommandedPosition {
            get {
                if (!IsHomed && !allowAbsolutePositionBeforeHome) {
                    return double.NaN;
                }
                return ReadDouble(positionEventVariable, axis) * motorScalar;
            }
        }

        public double PositionUpperLimit {
            get { return positionUpperLimit; }
            set {
                // The field is assigned before any controller work, so on an unhomed axis the
                // value is only stored. HandleProgramEnd re-applies it through this setter once
                // homing finishes. When homed, closed loop is switched off around the SRLIMIT
                // write and restored in finally, even if the write throws.
                positionUpperLimit = value;
                if (IsHomed) {
                    if (value < ActualPosition) {
                        throw new ArgumentException("Cannot set the Upper Limit less than the current actual position");
                    }
                    var closedLoopEnabled = ClosedLoopEnabled;
                    if (closedLoopEnabled) {
                        ClosedLoopEnabled = false;
                    }
                    try {
                        WriteScalar("SRLIMIT", value / motorScalar, axis);
                    } finally {
                        if (closedLoopEnabled) {
                            ClosedLoopEnabled = true;
                        }
                    }
                }
            }
        }

        public double PositionLowerLimit {
            get { return positionLowerLimit; }
            set {
                // Mirrors PositionUpperLimit with the opposite comparison: the new lower limit may
                // not lie above the current actual position. SLLIMIT is written with closed loop
                // briefly off when the axis is homed.
                positionLowerLimit = value;
                if (IsHomed) {
                    if (value > ActualPosition) {
                        throw new ArgumentException("Cannot set the Lower Limit greater than the current actual position");
                    }
                    var closedLoopEnabled = ClosedLoopEnabled;
                    if (closedLoopEnabled) {
                        ClosedLoopEnabled = false;
                    }
                    try {
                        WriteScalar("SLLIMIT", value / motorScalar, axis);
                    } finally {
                        if (closedLoopEnabled) {
                            ClosedLoopEnabled = true;
                        }
                    }
                }
            }
        }

        public double PositionError {
            get { throw new NotSupportedException("The method or operation is not implemented."); }
        }

        public Unit VelocityUnit {
            get { return motorVelocityUnit; }
        }

        public MotorVelocityConverter VelocityConverter {
            get {
                if (velocityConverter == null) {
                    velocityConverter = new MotorVelocityConverter(PositionConversionFactor, motorVelocityUnit);
                }
                return velocityConverter;
            }
        }

        public double Velocity {
            get {
                lock (controller.AcsSyncRoot) {
                    return channel.GetVelocity(axis) * motorScalar;
                }
            }
            set {
                // The bound is re-read from XVEL on every set, so a value above the current
                // MaxVelocity is rejected before anything reaches the controller.
                if (value <= 0.0 || value > MaxVelocity) {
                    throw new ArgumentOutOfRangeException("value", value,
                        "value is less then or equal to zero or greater then MaxVelocity");
                }
                lock (controller.AcsSyncRoot) {
                    channel.SetVelocity(axis, value / motorScalar);
                }
            }
        }

        public double MaxVelocity {
            get { return ReadDouble("XVEL", axis) * motorScalar; }
            set {
                // After XVEL is written, the current velocity is clamped down to the new maximum.
                // For example, lowering the maximum to 20 while Velocity is 30 also sets Velocity
                // to 20.
                if (!double.IsNaN(value) && value <= 0.0) {
                    throw new ArgumentOutOfRangeException("value", value, "Must be greater than zero.");
                }
                WriteScalar("XVEL", value / motorScalar, axis);
                if (Velocity > MaxVelocity) {
                    Velocity = MaxVelocity;
                }
            }
        }

        public double DefaultVelocity {
            get { return defaultVelocity; }
        }

        public Unit AccelerationUnit {
            get { return motorAccelerationUnit; }
        }

        public MotorAccelerationConverter AccelerationConverter {
            get {
                if (accelerationConverter == null) {
                    accelerationConverter = new MotorAccelerationConverter(PositionConversionFactor, motorAccelerationUnit);
                }
                return accelerationConverter;
            }
        }

        public double Acceleration {
            get {
                lock (controller.AcsSyncRoot) { 
                    return channel.GetAcceleration(axis) * motorScalar;
                }
            }
            // The same value is written as both acceleration and deceleration, so the axis speeds
            // up and slows down at one rate.
            set {
                if (value <= 0.0 || value > MaxAcceleration) {
                    throw new ArgumentOutOfRangeException("value", value, "value is less than or equal to zero, or greater than MaxAcceleration");
                }
                lock (controller.AcsSyncRoot) {
                    channel.SetAcceleration(axis, value / motorScalar);
                    channel.SetDeceleration(axis, value / motorScalar);
                }
            }
        }

        public double MaxAcceleration {
            get { return ReadDouble("XACC", axis) * motorScalar; }
            set {
                if (!double.IsNaN(value) && value <= 0.0) {
                    throw new ArgumentOutOfRangeException("value", value, "Must be greater than zero.");
                }
                // As with MaxVelocity, the current acceleration is clamped down when it exceeds
                // the newly written maximum.
                WriteScalar("XACC", value / motorScalar, axis);
                if (Acceleration > MaxAcceleration) {
                    Acceleration = MaxAcceleration;
                }
            }
        }

        public double DefaultAcceleration {
            get { return defaultAcceleration; }
        }

        public bool InLimit {
            get {
                lock (controller.AcsSyncRoot) { 
                    return (channel.GetFault(axis) & LIMIT_BITS) != 0;
                }
            }
        }

        public bool IsLowLimit {
            get {
                lock (controller.AcsSyncRoot) {
                    return (channel.GetFault(axis) & LOW_LIMIT_BITS) != 0;
                }
            }
        }

        public bool IsHighLimit {
            get {
                lock (controller.AcsSyncRoot) {
                    return (channel.GetFault(axis) & HIGH_LIMIT_BITS) != 0;
                }
            }
        }

        public bool OperationEnabled {
            get {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
            set {
                throw new NotSupportedException("The method or operation is not implemented.");
            }
        }

        public AxisMoveMode MoveMode {
            get {
                // Only the relative bit of moveFlag is tested; every other value reads as
                // Absolute.
                return (moveFlag & ACSC_AMF_RELATIVE) == 0 ? AxisMoveMode.Absolute : AxisMoveMode.Relative;
            }
            set {
                moveFlag = value == AxisMoveMode.Relative ? ACSC_AMF_RELATIVE : 0;
            }
        }

        public bool AllowAbsolutePositionBeforeHome {
            get {
                return allowAbsolutePositionBeforeHome;
            }
            set {
                allowAbsolutePositionBeforeHome = value;
            }
        }

        public bool SupportsErrorMapping {
            get { return supportsErrorMapping; }
        }

        public bool ErrorMappingEnabled {
            get {
                // Read failures are swallowed and yield false. A warning is logged only when
                // configuration claims support, because the controller program may not define this
                // variable.
                bool result = false;
                if (SupportsErrorMapping) {
                    try {
                        result = ReadInt32("ERROR_MAPPING_ENABLED", axis) != 0;
                    } catch (Exception e) {
                        if (log.IsWarnEnabled && configSupportsErrorMapping) {
                            string msg = ExceptionFormatter.FormatDescription(
                                "Error reading error mapping enabled. Possible wrong version of the motion controller.", e);
                            log.Warn(msg, e);
                        }
                    }
                }
                return result;
            }
            set {
                // The controller is written only when the value differs from what it reports. The
                // thread then sleeps errorMappingEnableDelay ms, so any caller of this setter,
                // including Initialize and HandleProgramEnd, is blocked for that long.
                if (SupportsErrorMapping) {
                    if (value != ErrorMappingEnabled) {
                        if (log.IsInfoEnabled) {
                            log.InfoFormat("Setting error map enabled to {0} for {1}", value, Label);
                        }
                        try {
                            WriteScalar("ERROR_MAPPING_ENABLED", value ? 1 : 0, axis);
                            Thread.Sleep(errorMappingEnableDelay);
                        } catch (Exception e) {
                            if (log.IsWarnEnabled && configSupportsErrorMapping) {
                                string msg = ExceptionFormatter.FormatDescription(
                                    "Error writing error mapping enabled. Possible wrong version of the motion controller.", e);
                                log.Warn(msg, e);
                            }
                        }
                    } else {
                        if (log.IsDebugEnabled) {
                            log.DebugFormat("Error mapping for axis {0} is already set to {1}", Label, value);    
                        }
                    }
                } else {
                    if (log.IsDebugEnabled) {
                        log.DebugFormat("Error mapping for axis {0} is not supported", Label);    
                    }
                }
            }
        }

        /// <summary>
        /// Read-only counterpart of ErrorMappingEnabled with the same rules: false when unsupported
        /// or when the read fails.
        /// </summary>
        public bool ErrorMappingActive {
            get {
                bool result = false;
                if (SupportsErrorMapping) {
                    try {
                        result = ReadInt32("ERROR_MAPPING_ACTIVE", axis) != 0;
                    } catch (Exception e) {
                        if (log.IsWarnEnabled && configSupportsErrorMapping) {
                            string msg = ExceptionFormatter.FormatDescription(
                                "Error reading error mapping active. Possible wrong version of the motion controller.", e);
                            log.Warn(msg, e);
                        }
                    }
                }
                return result;
            }
        }

        public ReadOnlyCollection<Fault> Faults {
            get {
                // One cached read-only wrapper over reportedFaultList, so callers see faults added
                // or removed later by FireFault and FireFaultCleared.
                if (readonlyFaults == null) {
                    readonlyFaults = new ReadOnlyCollection<Fault>(reportedFaultList);
                }
                return readonlyFaults;
            }
        }

        public bool IsMoving {
            get { return isMoving; }
            protected set {
                // Moving or NotMoving is raised only on a real change. An exception thrown by a
                // handler is logged at info level and swallowed, so the end and fault paths that
                // set this property still go on to set evtMotionEnd.
                if (isMoving != value) {
                    if (log.IsInfoEnabled) {
                        log.InfoFormat("Axis {0} - Moving: {1}", label, value);
                    }
                    isMoving = value;

                    try {
                        if (isMoving) {
                            OnMoving(EventArgs.Empty);
                        } else {
                            OnNotMoving(EventArgs.Empty);
                        }
                    } catch (Exception e) {
                        if (log.IsInfoEnabled) {
                            string message = ExceptionFormatter.FormatDescription("Exception setting the moving flag", e);
                            log.Info(message, e);
                        }
                    }
                }
            }
        }

        public virtual bool SupportsExternalClosedLoop {
            get { return false; }
        }

        public virtual bool ExternalClosedLoopEnabled {
            get { return false; }
            set { }
        }

        internal bool JoystickEnabled {
            get {
                lock (controller.AcsSyncRoot) {
                    // AcsSyncRoot is taken here and again inside ReadInt32; C# monitors are
                    // reentrant, so the nested lock on the same thread does not block.
                    int joystickValue = ReadInt32("JOYSTICK_ENABLED", axis);
                    return joystickValue != 0;
                }
            }
            set {
                lock (controller.AcsSyncRoot) {
                    WriteScalar("JOYSTICK_ENABLED", value ? 1 : 0, axis);
                }
                // On a simulated controller the cached flag and evtJoystickDisabled follow the
                // written value at once, since no motion end is waited for.
                if (controller.IsSimulated) {
                    joystickActive = value;
                    if (joystickActive) {
                        evtJoystickDisabled.Reset();
                    } else {
                        evtJoystickDisabled.Set();
                    }
                    return;
                }
                // Enabling resets evtJoystickDisabled so that a later disable waits for the
                // joystick motion to end. Disabling waits up to 1 s for HandleLogicalMotionEnd to
                // signal it, then forces the state off if that times out.
                if (value) {
                    evtJoystickDisabled.Reset();
                    joystickActive = true;
                } else if (joystickActive) {
                    if (!evtJoystickDisabled.WaitOne(1000, false)) {
                        evtJoystickDisabled.Set();
                        joystickActive = false;
                    }
                    // The axis is then polled every 50 ms until its reported velocity is exactly
                    // 0.0. attempts runs from 0, and the throw comes when it passes 200, which is
                    // after 201 sleeps, about 10 s. The controller lock is held for the whole
                    // wait.
                    lock (controller.AcsSyncRoot) {
                        int attempts = 0;
                        while (channel.GetRVelocity(axis) != 0.0) {
                            if (attempts++ > 200) {
                                throw new MotionException("Disabled joystick, but axis didn't stop moving");
                            }
                            Thread.Sleep(50);
                        }
                    }
                }
            }
        }

        public void MoveAtVelocity(double velocity) {
            if (log.IsDebugEnabled) {
                log.Debug("ID: " + id.ToString(numberFormatInfo) + " MoveAtVelocity: " + velocity.ToString(numberFormatInfo));
            }
            // The velocity is signed and may lie anywhere in [-MaxVelocity, MaxVelocity]; the sign
            // gives the jog direction.
            if (velocity < -MaxVelocity || velocity > MaxVelocity) {
                throw new ArgumentOutOfRangeException("velocity");
            }
            // Setting JoystickEnabled to false can block for up to about 11 s, as described in its
            // setter.
            JoystickEnabled = false;
            // Each real jog adds one to the pending count, so that its logical motion end is taken
            // as the end of the jog and not of a positioning move. Simulated jogs are not counted.
            if (!controller.IsSimulated) {
                ++activeMoveAtVelocity;
            }
            lock (controller.AcsSyncRoot) {
                channel.Jog(ACSC_AMF_VELOCITY, axis, velocity / motorScalar);
            }
        }

        /// <summary>
        /// Blocking home. It waits on the buffer-program result that MoveToHomeAsync left in
        /// runBufferResult, for homeTimeout ms. On timeout it halts the axis and aborts the program
        /// before throwing. The result is disposed in every case.
        /// </summary>
        public void MoveToHome() {

            RunBufferAsyncResult ar = null;
            try {
                MoveToHomeAsync();
                ar = runBufferResult;
                if (ar != null && !ar.AsyncWaitHandle.WaitOne(homeTimeout, false)) {
                    // Timeout : Ends (form-)program execution but stops axis motion
                    Halt();
                    AbortMotionProgram();
                    throw new MotionException(string.Format("Axis {0} home timeout", idString));
                }
                
            } finally {
                if (ar != null) {
                    ar.Dispose();
                }
            }
        }

        public IAsyncResult MoveToHomeAsync() {
            return MoveToHomeAsync(null);
        }

        /// <summary>
        /// The returned AxisAsyncResult is queued before anything else and is completed by
        /// FireAfterMove: at once if a MovingToHome handler cancels, or later when HandleProgramEnd
        /// or ProcessFaultWhileHoming reports the home. Any running buffer program is aborted and
        /// the joystick disabled before the home starts.
        /// </summary>
        public IAsyncResult MoveToHomeAsync(AsyncCallback callback) {
         
            var asynch = new AxisAsyncResult(callback, this);
            AddAsyncMoveResult(asynch);
            if (log.IsDebugEnabled) {
                log.Debug("ID: " + id.ToString(numberFormatInfo) + " MoveToHomeAsync()");
            }

            AbortMotionProgram();
            JoystickEnabled = false;

            try {
                if (log.IsInfoEnabled) {
                    log.InfoFormat("Axis {0} - Moving To Home", label);
                }
                var args = new MovingToHomeEventArgs();

                if (movingToHomeStorage != null) {
                    movingToHomeStorage(this, args);
                }

                // Before the program starts, isHoming is set and the fault budget is set to 4.
                // These two values change how CheckFaults, HandleMotionFailure and PollVelocity
                // treat the events that follow.
                if (!args.Cancel) {
                    if (log.IsDebugEnabled) {
                        log.DebugFormat("Starting home for axis {0} (0x{1:X})", axis, 1 << axis);
                    }
                    destination = 0;
                    isHoming = true;
                    allowedHomingFaults = 4;
                    RunMotionProgram("MOVE_TO_HOME");
                } else {
                    // A cancelled home reports an aborted Moved at the current commanded position
                    // and completes the async result at once. An exception supplied by the handler
                    // is thrown only after that.
                    var moveAbortedArgs = new MovedEventArgs(this.CommandedPosition, motorPositionUnit, true, false);
                    if (log.IsTraceEnabled) {
                        log.Trace("Raising \"Moved\" event because of aborted Home command");        
                    }
                    FireAfterMove(moveAbortedArgs);
                    asynch.MoveResult = moveAbortedArgs;
                    asynch.SyncProcess(true);
                    if (args.Exception != null) {
                        throw args.Exception;
                    }
                }

            } catch (COMException ex) {
                if (log.IsErrorEnabled) {
                    var message = ExceptionFormatter.FormatDescription("Exception starting home for axis " + axis + "(0x" + (1 << axis).ToString("X") + ")", ex);
                    log.Error(message, ex);
                }
                throw new AcsException(ex);
            }

            return asynch;
        }

        public IAsyncResult MoveAsync(double position) {
            return MoveAsync(position, null);
        }

        /// <summary>
        /// A MovingToPosition handler can cancel the move, in which case nothing is sent to the
        /// controller. Otherwise the command is issued and the returned result completes when the
        /// move ends, fails or is halted. Absolute moves need a homed axis; relative moves do not.
        /// </summary>
        public IAsyncResult MoveAsync(double position, AsyncCallback callback) {

            var asynch = new AxisAsyncResult(callback, this);
            AddAsyncMoveResult(asynch);

            if (log.IsDebugEnabled) {
                log.Debug("ID: " + id.ToString(numberFormatInfo) + " Move: " + position.ToString(numberFormatInfo));
            }

            JoystickEnabled = false;

            // In absolute mode the distance is measured from the commanded position. For example,
            // commanded 10 and target 25 give distance 15. In relative mode the argument is the
            // distance itself, and the destination stays NaN when no absolute position is known.
            if (MoveMode == AxisMoveMode.Absolute) {
                if (!IsHomed) {
                    throw new MotionAxisNotHomedException();
                }
                destination = position;
                distance = destination - CommandedPosition;
            } else { // Relative
                if (IsHomed || allowAbsolutePositionBeforeHome) {
                    destination = CommandedPosition + position;
                } else {
                    destination = double.NaN;
                }
                distance = position;
            }

            // The limit checks run only when a destination is known and a limit is not NaN. The
            // first throw names both bounds when both exist, so the two one-sided messages are
            // reached only when just one limit is set.
            if (!double.IsNaN(destination)) {
                bool lowerLimitImposed = !double.IsNaN(positionLowerLimit);
                bool belowLowerLimit = lowerLimitImposed && destination < positionLowerLimit;

                bool upperLimitImposed = !double.IsNaN(positionUpperLimit);
                bool aboveUpperLimit = upperLimitImposed && destination > positionUpperLimit;

                if (lowerLimitImposed && upperLimitImposed && (belowLowerLimit || aboveUpperLimit)) {
                    throw new ArgumentOutOfRangeException("position", destination, "The destination of the move must be in range [PositionLowerLimit, PositionUpperLimit].");
                }
                if (lowerLimitImposed && belowLowerLimit) {
                    throw new ArgumentOutOfRangeException("position", destination, "The destination of the move must be greater than or equal to PositionLowerLimit.");
                }
                if (upperLimitImposed && aboveUpperLimit) {
                    throw new ArgumentOutOfRangeException("position", destination, "The destination of the move must be less than or equal to PositionUpperLimit.");
                }
            }

            if (log.IsInfoEnabled) {
                log.InfoFormat("Axis {0} - Moving To Position - position: {1}; distance: {2}", label, destination, distance);
            }
            var args = new MovingToPositionEventArgs(destination, distance, motorPositionUnit);

            if (movingToPositionStorage != null) {
                movingToPositionStorage(this, args);
            }

            if (!args.Cancel) {
                // A move shorter than targetRadius waits for a logical end and marks the axis
                // moving at once. A longer one waits for a start and then a physical end. For
                // example, with targetRadius 0.5, a distance of 0.2 takes the logical path and 3
                // takes the physical path.
                evtMotionEnd.Reset();
                expectLogicalMotionEnd = Math.Abs(distance) < targetRadius;
                expectPhysicalMotionEnd = !expectLogicalMotionEnd;
                expectStartMove = expectPhysicalMotionEnd;

                IsMoving = expectLogicalMotionEnd; // For Immediate feedback
                lock (controller.AcsSyncRoot) {
                    // The original argument is sent, not the destination: in relative mode the
                    // controller applies it as an offset because moveFlag carries
                    // ACSC_AMF_RELATIVE. It is divided by motorScalar into controller units.
                    channel.ToPoint(moveFlag, axis, position / motorScalar);
                }
            } else {
                // A cancelled move reports an aborted Moved, completes its result and sets
                // evtMotionEnd, so a blocking Move returns instead of waiting forever.
                var moveAbortedArgs = new MovedEventArgs(CommandedPosition, motorPositionUnit, true, false);
                if (log.IsTraceEnabled) {
                    log.Trace("Raising \"Moved\" event because of aborted Move command");             
                }
                FireAfterMove(moveAbortedArgs);
                asynch.MoveResult = moveAbortedArgs;
                asynch.SyncProcess(true);
                evtMotionEnd.Set();
                if (args.Exception != null) {
                    throw args.Exception;
                }
            }
            return asynch;
        }

        public void Move(double position) {
            MoveAsync(position);
            // Waits with no timeout. The event is set by the end handlers, Halt,
            // HandleMotionFailure, fault handling or cancellation, but the Moved event itself may
            // still be pending on its delay thread.
            evtMotionEnd.WaitOne(); // OCEAN-814 - Remove timeout
        }

        /// <summary>
        /// Stops the axis at once. If a home is running, the home program is aborted and
        /// RECOVER_AXIS is run with a 5 s limit before an aborted Moved is reported. If a
        /// positioning move was expected to end, its flags are cleared, an aborted Moved is
        /// scheduled and evtMotionEnd is set.
        /// </summary>
        public void Halt() {
            if (log.IsInfoEnabled) {
                log.InfoFormat("Axis {0} - Halt", label);
            }
            if (log.IsDebugEnabled) {
                log.Debug("ID: " + id.ToString(numberFormatInfo) + " Halt()");
            }
            lock (controller.AcsSyncRoot) {
                channel.Halt(axis);
            }

            if (isHoming) {
                isHoming = false;
                AbortMotionProgram();
                RunBufferAsyncResult ar = null;
                try {
                    RunMotionProgram("RECOVER_AXIS");
                    ar = runBufferResult;
                    // The recovery program must finish within resetRecoverTimeout, or it is
                    // aborted and Halt throws after the axis has already been stopped.
                    if (!ar.AsyncWaitHandle.WaitOne(resetRecoverTimeout, false)) {
                        AbortMotionProgram();
                        throw new MotionException(string.Format("Axis {0} recover timeout", idString));
                    }
                    

                } finally {
                    if (ar != null) {
                        ar.Dispose();
                    }
                }

                if (log.IsTraceEnabled) {
                    log.Trace("Raising \"Moved\" event with a delay because of Halt command");       
                }
                FireAfterMoveWithDelay(new MovedEventArgs(CommandedPosition, motorPositionUnit, true, false));
            }

            if (isMoving) {
                IsMoving = false;

                // The Moved event is raised only when some end was still expected, so a move that
                // already reported its end is not reported twice.
                if (expectLogicalMotionEnd || expectPhysicalMotionEnd || expectStartMove) {
                    expectPhysicalMotionEnd = false;
                    expectLogicalMotionEnd = false;
                    expectStartMove = false;

                    double position = double.NaN;
                    if (IsHomed) {
                        position = CommandedPosition;
                    }
                    var movedArgs = new MovedEventArgs(position, motorPositionUnit, true, false);
                    if (log.IsTraceEnabled) {
                        log.Trace("Raising \"Moved\" event with a delay because of Halt command");
                    }
                    FireAfterMoveWithDelay(movedArgs);
                    evtMotionEnd.Set();
                }
            }
        }

        #region Logging
        public event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingEnabledChanged;

        /// <summary>
        /// Raised by PollErrorMap with the previous and new values when the polled enabled flag
        /// changes.
        /// </summary>
        private void OnErrorMappingEnabledChanged(ValueChangedEventArgs<bool> e) {
            if (ErrorMappingEnabledChanged != null) {
                ErrorMappingEnabledChanged(this, e);
            }
        }

        public event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingActiveChanged;

        private void OnErrorMappingActiveChanged(ValueChangedEventArgs<bool> e) {
            if (ErrorMappingActiveChanged != null) {
                ErrorMappingActiveChanged(this, e);
            }
        }
        #endregion // Logging

        public event EventHandler<FaultEventArgs> Fault {
            add {
                if (log.IsDebugEnabled) {
                    log.DebugFormat("Fault for {0} was registered", label);
                }
                faultStorage += value;
            }
            remove {
                if (log.IsDebugEnabled) {
                    log.DebugFormat("Fault for {0} was unregistered", label);
                }
                faultStorage -= value;
            }
        }

        public event EventHandler<FaultEventArgs> FaultCleared {
            add {
                if (log.IsDebugEnabled) {
                    log.DebugFormat("Fault Cleared for {0} was registered", label);
                }
                faultClearStorage += value;
            }
            remove {
                if (log.IsDebugEnabled) {
                    log.DebugFormat("Fault Cleared for {0} was unregistered", label);
                }
                faultClearStorage -= value;
            }
        }

        public event EventHandler<PositionChangedEventArgs> PositionChanged {
            add {
                // Lock-free add: the combined delegate is published only if the field still holds
                // the value it was built from. Otherwise the loop retries with the fresh value, so
                // concurrent subscribers are never lost. The same pattern is used by every event
                // accessor below.
                EventHandler<PositionChangedEventArgs> initialValue = positionChangedStorage;
                EventHandler<PositionChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<PositionChangedEventArgs>)Delegate.Combine(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref positionChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
            remove {
                EventHandler<PositionChangedEventArgs> initialValue = positionChangedStorage;
                EventHandler<PositionChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<PositionChangedEventArgs>)Delegate.Remove(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref positionChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
        }

        public event EventHandler<PositionErrorChangedEventArgs> PositionErrorChanged {
            add {
                EventHandler<PositionErrorChangedEventArgs> initialValue = positionErrorChangedStorage;
                EventHandler<PositionErrorChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<PositionErrorChangedEventArgs>)Delegate.Combine(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref positionErrorChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
            remove {
                EventHandler<PositionErrorChangedEventArgs> initialValue = positionErrorChangedStorage;
                EventHandler<PositionErrorChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<PositionErrorChangedEventArgs>)Delegate.Remove(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref positionErrorChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
        }

        public event EventHandler<StatusChangedEventArgs> StatusChanged {
            add {
                EventHandler<StatusChangedEventArgs> initialValue = statusChangedStorage;
                EventHandler<StatusChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<StatusChangedEventArgs>)Delegate.Combine(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref statusChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
            remove {
                EventHandler<StatusChangedEventArgs> initialValue = statusChangedStorage;
                EventHandler<StatusChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<StatusChangedEventArgs>)Delegate.Remove(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref statusChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
        }

        public event EventHandler<VelocityChangedEventArgs> VelocityChanged {
            add {
                EventHandler<VelocityChangedEventArgs> initialValue = velocityChangedStorage;
                EventHandler<VelocityChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<VelocityChangedEventArgs>)Delegate.Combine(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref velocityChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
            remove {
                EventHandler<VelocityChangedEventArgs> initialValue = velocityChangedStorage;
                EventHandler<VelocityChangedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<VelocityChangedEventArgs>)Delegate.Remove(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref velocityChangedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
        }

        public event EventHandler<MovingToPositionEventArgs> MovingToPosition {
            add {
                EventHandler<MovingToPositionEventArgs> initialValue = movingToPositionStorage;
                EventHandler<MovingToPositionEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<MovingToPositionEventArgs>)Delegate.Combine(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref movingToPositionStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
            remove {
                EventHandler<MovingToPositionEventArgs> initialValue = movingToPositionStorage;
                EventHandler<MovingToPositionEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<MovingToPositionEventArgs>)Delegate.Remove(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref movingToPositionStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
        }

        public event EventHandler<MovingToHomeEventArgs> MovingToHome {
            add {
                EventHandler<MovingToHomeEventArgs> initialValue = movingToHomeStorage;
                EventHandler<MovingToHomeEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<MovingToHomeEventArgs>)Delegate.Combine(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref movingToHomeStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
            remove {
                EventHandler<MovingToHomeEventArgs> initialValue = movingToHomeStorage;
                EventHandler<MovingToHomeEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<MovingToHomeEventArgs>)Delegate.Remove(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref movingToHomeStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
        }

        public event EventHandler<MovedEventArgs> Moved {
            add {
                EventHandler<MovedEventArgs> initialValue = movedStorage;
                EventHandler<MovedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<MovedEventArgs>)Delegate.Combine(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref movedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
            remove {
                EventHandler<MovedEventArgs> initialValue = movedStorage;
                EventHandler<MovedEventArgs> changedValue;
                do {
                    changedValue = initialValue;
                    var newValue = (EventHandler<MovedEventArgs>)Delegate.Remove(changedValue, value);
                    initialValue =
                        Interlocked.CompareExchange(ref movedStorage, newValue,
                                                    changedValue);
                } while (initialValue != changedValue);
            }
        }

        public Unit PhysicalPositionUnit {
            get { return motorPositionUnit; }
        }
        public Unit PhysicalVelocityUnit {
            get { return motorVelocityUnit; }
        }
        public Unit PhysicalAccelerationUnit {
            get { return motorAccelerationUnit; }
        }

        /// <summary>
        /// Physical and motor units are the same here, so every physical scalar is 1.0.
        /// </summary>
        public double PhysicalPositionUnitScalar {
            get { return 1.0; }
        }

        public double PhysicalVelocityUnitScalar {
            get { return 1.0; }
        }

        public double PhysicalAccelerationUnitScalar {
            get { return 1.0; }
        }

        public AxisCoordinateSystemCollection CoordinateSystems {
            get { return coordinateSystems; }
        }

        public HomingMethod HomingMethod {
            get { return HomingMethod.None; }
        }

        public IAsyncResult MoveAsync(double position, Unit unit) {
            return MoveAsync(position, unit, null);
        }

        /// <summary>
        /// Converts from the caller's unit to base units first, then applies the same limit checks
        /// and completion rules as the base-unit overload.
        /// </summary>
        public IAsyncResult MoveAsync(double position, Unit unit, AsyncCallback callback) {
            position = PositionConverter.ConvertToBaseUnit(position, unit);
            return MoveAsync(position, callback);
        }

        public void Move(double position, Unit unit) {
            position = PositionConverter.ConvertToBaseUnit(position, unit);
            Move(position);
        }

        /// <summary>
        /// Returns the number of decimal places needed to show one resolution step in the requested
        /// unit. The step is 1.0 for a nanometre motor unit, a fixed value on a simulated
        /// controller, or otherwise the reciprocal of STEPF or EFAC, depending on bit 0x10 of
        /// MFLAGS. For example, an EFAC of 0.001 gives a step of 1000 before conversion, and a
        /// converted step of 1000 gives 3 decimals.
        /// </summary>
        public int GetPositionDecimalPrecision(Unit unit) {
            int result = 0;
            var converter = PositionConverter;
            double resolution = 1.0;
            try {
                if (motorPositionUnit != Unit.NanoMeters) {
                    if (controller.IsSimulated) {
                        resolution = 1.0 / 10240.0 / 1000.0;
                    } else {
                        var mFlags = ReadInt32("MFLAGS", axis);

                        const int movingTypeState = 0x10;
                        if ((mFlags & movingTypeState) == movingTypeState) {
                            resolution = ReadDouble("STEPF", axis);
                        } else {
                            resolution = ReadDouble("EFAC", axis);
                        }
                    }

                    // A factor of zero leaves resolution at 0.0 instead of dividing by zero.
                    if (resolution != 0.0) {
                        resolution = 1.0 / resolution;
                    }
                }

                // The step is re-expressed through the position converter, converted to base units
                // from the requested unit and then read back in the motor position unit, before
                // its magnitude is measured.
                resolution = converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(resolution, unit), motorPositionUnit);
            } finally {
                // Steps of 1 or less give a log10 of 0 or below, including negative infinity for
                // 0, and leave the result at 0. Larger steps round their log10 up, so a step of
                // 250 (log10 about 2.4) gives 3.
                var log10 = Math.Log10(resolution);
                // Make sure we don't log a double value that is less then 0.0
                if (log10 > 0.0) {
                    result = (int)Math.Ceiling(log10);
                }
            }
            return result;
        }

        /// <summary>
        /// Velocity and acceleration precision reuse the position resolution of the matching
        /// position unit.
        /// </summary>
        public int GetVelocityDecimalPrecision(Unit unit) {
            return this.GetPositionDecimalPrecision(AxisUnitInfo.GetMatchingPositionUnit(unit));
        }

        public int GetAccelerationDecimalPrecision(Unit unit) {
            return this.GetPositionDecimalPrecision(AxisUnitInfo.GetMatchingPositionUnit(unit));
        }

        public double GetActualPositionInUnit(Unit unit) {
            var converter = PositionConverter;
            return converter.ConvertFromBaseUnit(ActualPosition, unit);
        }

        public double GetCommandedPositionInUnit(Unit unit) {
            var converter = PositionConverter;
            return converter.ConvertFromBaseUnit(CommandedPosition, unit);
        }

        public double GetPositionUpperLimitInUnit(Unit unit) {
            var converter = PositionConverter;
            return converter.ConvertFromBaseUnit(PositionUpperLimit, unit);
        }

        public double GetPositionLowerLimitInUnit(Unit unit) {
            var converter = PositionConverter;
            return converter.ConvertFromBaseUnit(PositionLowerLimit, unit);
        }

        public double GetVelocityInUnit(Unit unit) {
            var converter = VelocityConverter;
            return converter.ConvertFromBaseUnit(Velocity, unit);
        }

        public void SetVelocity(double value, Unit unit) {
            var converter = VelocityConverter;
            Velocity = converter.ConvertToBaseUnit(value, unit);
        }

        public double GetMaxVelocityInUnit(Unit unit) {
            var converter = VelocityConverter;
            return converter.ConvertFromBaseUnit(MaxVelocity, unit);
        }

        public void SetMaxVelocity(double value, Unit unit) {
            var converter = VelocityConverter;
            MaxVelocity = converter.ConvertToBaseUnit(value, unit);
        }

        public double GetDefaultVelocityInUnit(Unit unit) {
            var converter = VelocityConverter;
            return converter.ConvertFromBaseUnit(DefaultVelocity, unit);
        }

        public double GetAccelerationInUnit(Unit unit) {
            var converter = AccelerationConverter;
            return converter.ConvertFromBaseUnit(Acceleration, unit);
        }

        public void SetAcceleration(double value, Unit unit) {
            var converter = AccelerationConverter;
            Acceleration = converter.ConvertToBaseUnit(value, unit);
        }

        public double GetMaxAccelerationInUnit(Unit unit) {
            var converter = AccelerationConverter;
            return converter.ConvertFromBaseUnit(MaxAcceleration, unit);
        }

        public void SetMaxAcceleration(double value, Unit unit) {
            var converter = AccelerationConverter;
            MaxAcceleration = converter.ConvertToBaseUnit(value, unit);
        }

        public double GetDefaultAccelerationInUnit(Unit unit) {
            var converter = AccelerationConverter;
            return converter.ConvertFromBaseUnit(DefaultAcceleration, unit);
        }

        /// <summary>
        /// Converts to base units and jogs through the base-unit overload, which checks the
        /// MaxVelocity range.
        /// </summary>
        public void MoveAtVelocity(double velocity, Unit unit) {
            var converter = VelocityConverter;
            velocity = converter.ConvertToBaseUnit(velocity, unit);
            MoveAtVelocity(velocity);
        }

        protected virtual void OnMoving(EventArgs e) {
            if (Moving != null) {
                Moving(this, e);
            }
        }

        public event EventHandler Moving;

        protected virtual void OnNotMoving(EventArgs e) {
            if (NotMoving != null) {
                NotMoving(this, e);
            }
        }

        public event EventHandler NotMoving;

        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e) {
            if (InitializeConfirmation != null) {
                InitializeConfirmation(this, e);
            }
        }

        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// Reads two otherwise unused event delegates into locals; nothing is raised or changed.
        /// </summary>
        private void UnusedEvents() {
            // Force use of positionErrorChangedStorage and statusChangedStorage to avoid compile warnings
            // about unused private class members when we didn't want to fire the events.
            var force1 = positionErrorChangedStorage;
            var force2 = statusChangedStorage;
        }

        private void AddAsyncMoveResult(AxisAsyncResult ar) {
            lock (asyncLockObject) {
                // The list is recreated if Dispose has nulled it, so a result queued after
                // disposal still has somewhere to go.
                if (asyncResults == null) {
                    asyncResults = new List<AxisAsyncResult>();
                }
                asyncResults.Add(ar);
            }
        }
        
        #region IDispose members
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed cleanup runs once, and only from Dispose(). The finalizer passes false and just
        /// marks the instance disposed, because the wait handles and converters are managed objects
        /// that can look after themselves.
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources) {
            if (!disposed) {
                if (disposeManagedResources) {
                    // Dispose managed resources
                    if (evtMotionEnd != null) {
                        evtMotionEnd.Close();
                        evtMotionEnd = null;
                    }

                    if (evtJoystickDisabled != null) {
                        evtJoystickDisabled.Close();
                        evtJoystickDisabled = null;
                    }

                    if (pollingActive != null) {
                        pollingActive.Close();
                        pollingActive = null;
                    }

                    if (pollingInactive != null) {
                        pollingInactive.Close();
                        pollingInactive = null;
                    }

                    if (positionConverter != null) {
                        positionConverter.Dispose();
                        positionConverter = null;
                    }

                    if (velocityConverter != null) {
                        velocityConverter.Dispose();
                        velocityConverter = null;
                    }

                    if (accelerationConverter != null) {
                        accelerationConverter.Dispose();
                        accelerationConverter = null;
                    }

                    if (runBufferResult != null) {
                        runBufferResult.Dispose();
                        runBufferResult = null;
                    }

                    // Dropping the channel, controller and lock object means any later controller
                    // access or FireAfterMove on this instance will fail instead of acting on the
                    // hardware.
                    coordinateSystems = null;
                    numberFormatInfo = null;

                    channel = null;
                    evtMotionEnd = null;
                    evtJoystickDisabled = null;
                    controller = null;
                    asyncResults = null;
                    asyncLockObject = null;

                    // Explicitly remove event handler references for managed resources
                    faultStorage = null;
                    faultClearStorage = null;
                    positionChangedStorage = null;
                    positionErrorChangedStorage = null;
                    statusChangedStorage = null;
                    velocityChangedStorage = null;
                    movingToPositionStorage = null;
                    movingToHomeStorage = null;
                    movedStorage = null;
                }

                disposed = true;
            }
        }

        ~AcsAxis() {
            Dispose(false);
        }

        #endregion

        #region IHardwareDevice Members

        public bool IsInitialized { get { return hardwareDeviceState == HardwareDeviceState.Initialized; } }

        public HardwareDeviceState HardwareDeviceState { get { return hardwareDeviceState; } }

        public int DeviceId { get { return id; } }

        public string DeviceIdString { get { return idString; } }

        public bool PollingEnabled {
            get { return pollingEnabled; }
            set { pollingEnabled = value; }
        }

        /// <summary>
        /// Runs RECOVER_AXIS through Reset, which throws if it does not finish within 5 s, before
        /// marking the axis initialized. Error mapping is then switched on if both support and
        /// configuration ask for it, which also incurs the errorMappingEnableDelay sleep.
        /// </summary>
        public virtual void Initialize() {
            if (log.IsDebugEnabled) {
                log.DebugFormat("Initialize {0}", label);
            }
            Reset();
            hardwareDeviceState = HardwareDeviceState.Initialized;

            if (SupportsErrorMapping && errorMappingEnabledOnInitialize) {
                ErrorMappingEnabled = true;
            }

            if (log.IsInfoEnabled) {
                log.InfoFormat("{0} initialized - Homed: {1}; Error Map Enabled: {2}; Error Map Active: {3}",
                    Label, IsHomed, ErrorMappingEnabled, ErrorMappingActive);
            }
        }

        public void Reset() {
            if (log.IsDebugEnabled) {
                log.DebugFormat("Reset {0}", label);
            }
            // isResetting lets HandleProgramEnd recognise the end of this program. It is cleared
            // in finally whether the wait succeeds, times out or RunMotionProgram throws.
            isResetting = true;
            RunBufferAsyncResult ar = null;
            try {
                RunMotionProgram("RECOVER_AXIS");
                ar = runBufferResult;
                // The result disposed here is the one HandleProgramEnd completes and then drops; a
                // timeout aborts the program and throws.
                if (!ar.AsyncWaitHandle.WaitOne(resetRecoverTimeout, false)) {
                    AbortMotionProgram();
                    throw new MotionException(string.Format("Axis {0} reset timeout", idString));
                }
            } finally {
                if (ar != null) {
                    ar.Dispose();
                }
                isResetting = false;
            }
        }

        public void Shutdown() {
        }

        #endregion

        internal void HandleMotionStart() {
            if (log.IsDebugEnabled) {
                log.DebugFormat("Motion Start for axis {0} (0x{1:X}) -- Expect Start Motion: {2}; Is Moving: {3}",
                    axis, 1 << axis, expectStartMove, isMoving);
            }
            // Only a move started by MoveAsync on its physical-end path sets expectStartMove, so
            // other start notifications leave IsMoving unchanged.
            if (expectStartMove) {
                IsMoving = true;
                expectStartMove = false;
            }
        }

        internal void HandleLogicalMotionEnd() {
            // The motor state is read up front so that debug logs show InPosition and Moving
            // alongside the expectation flags; the decisions below depend only on the counters and
            // flags.
            MotorState state = GetMotorState();
            bool inPosition = ((state & MotorState.InPosition) == MotorState.InPosition);
            bool moving = ((state & MotorState.Moving) == MotorState.Moving);

            // Position reads are wrapped because ActualPosition and CommandedPosition go to the
            // controller; a failure just shows the placeholder text in the log.
            if (log.IsDebugEnabled) {
                string positionStr = "Not Homed";
                string commandedPositionStr = "Not Homed";
                if (IsHomed) {
                    try {
                        positionStr = ActualPosition.ToString();
                        commandedPositionStr = CommandedPosition.ToString();
                    } catch (Exception) {
                        positionStr = "Not Homed";
                        commandedPositionStr = "Not Homed";
                    }
                }
                log.DebugFormat(
                    "Logical Motion End for axis {0} (0x{1:X}) -- In Position: {2}; ACS Moving: {3}; ACS Actual Position: {4}; ACS Commanded Position: {5}; Expect Physical Motion End: {6}; Expect Logical Motion End: {7}; Active Move At Velocity: {8}; Joystick Active: {9}; Object Moving: {10}",
                    axis, 1 << axis, inPosition, moving, positionStr, commandedPositionStr, expectPhysicalMotionEnd,
                    expectLogicalMotionEnd, activeMoveAtVelocity, joystickActive, isMoving);
            }

            // Handling is in priority order. A pending jog uses up one logical end; otherwise an
            // active joystick is marked finished and evtJoystickDisabled is signalled; only then
            // is a positioning move ended.
            if (activeMoveAtVelocity > 0) { // Move at velocity
                log.DebugFormat("Axis {0} Ending MoveAtVelocity.  Active:{1}", axis, activeMoveAtVelocity);
                --activeMoveAtVelocity;
                return;
            }
            if (joystickActive) {
                log.DebugFormat("Axis {0} Ending joystick motion", axis);
                evtJoystickDisabled.Set();
                joystickActive = false;
                return;
            }

            if (isMoving && expectLogicalMotionEnd) {

                // CheckFaults may already end the move, clearing isMoving and the expectation
                // flags on the fault path, so the condition is tested again to avoid reporting the
                // move twice.
                CheckFaults();

                if (isMoving && expectLogicalMotionEnd) {

                    IsMoving = false;
                    expectLogicalMotionEnd = false;

                    // A normal end reports the commanded destination, not a freshly read position.
                    var movedArgs = new MovedEventArgs(destination, motorPositionUnit);
                    if (log.IsTraceEnabled) {
                        log.Trace("Raising \"Moved\" event with a delay because of Logical Motion End");
                    }
                    FireAfterMoveWithDelay(movedArgs);
                    evtMotionEnd.Set();
                }
            } else if (expectLogicalMotionEnd && log.IsDebugEnabled) {
                log.DebugFormat(
                    "***===*** Logical Motion End for axis {0} (0x{1:X}) -- Active Move At Velocity: {2}; Joystick Active: {3}; Moving: {4}; Expect Physical Motion End: {5}; Expect Logical Motion End: {6}",
                    axis, 1 << axis, activeMoveAtVelocity, joystickActive, isMoving, expectPhysicalMotionEnd,
                    expectLogicalMotionEnd);
            }
        }

        /// <summary>
        /// Ends a longer positioning move only when the motor-state word shows InPosition.
        /// Otherwise it does nothing and leaves the expectation set for a later call or poll.
        /// Faults are checked first, as in HandleLogicalMotionEnd.
        /// </summary>
        internal void HandlePhysicalMotionEnd() {
            MotorState state = GetMotorState();
            bool inPosition = ((state & MotorState.InPosition) == MotorState.InPosition);
            bool moving = ((state & MotorState.Moving) == MotorState.Moving);

            if (log.IsDebugEnabled) {
                string positionStr = "Not Homed";
                string commandedPositionStr = "Not Homed";
                if (IsHomed) {
                    try {
                        positionStr = ActualPosition.ToString();
                        commandedPositionStr = CommandedPosition.ToString();
                    } catch (Exception) {
                        positionStr = "Not Homed";
                        commandedPositionStr = "Not Homed";
                    }
                }
                log.DebugFormat(
                    "Physical Motion End for axis {0} (0x{1:X}) -- In Position: {2}; Moving: {3}; Actual Position: {4}; Commanded Position: {5}; Expect Physical Motion End: {6}; Expect Logical Motion End: {7}",
                    axis, 1 << axis, inPosition, moving, positionStr, commandedPositionStr,
                    expectPhysicalMotionEnd, expectLogicalMotionEnd);
            }

            if (inPosition) {
                if (isMoving && expectPhysicalMotionEnd) {

                    CheckFaults();

                    if (isMoving && expectPhysicalMotionEnd) {

                        IsMoving = false;
                        expectPhysicalMotionEnd = false;

                        var movedArgs = new MovedEventArgs(destination, motorPositionUnit);
                        if (log.IsTraceEnabled) {
                            log.Trace("Raising \"Moved\" event with a delay because of Physical Motion End");
                        }
                        FireAfterMoveWithDelay(movedArgs);
                        evtMotionEnd.Set();
                    }
                } else if (expectPhysicalMotionEnd && log.IsDebugEnabled) {
                    log.DebugFormat("***===*** Physical Motion End for axis {0} (0x{1:X}) -- Expect Physical Motion End: {2}; Expect Logical Motion End: {3}",
                        axis, 1 << axis, expectPhysicalMotionEnd, expectLogicalMotionEnd);
                }
            }
        }

        /// <summary>
        /// When afterMoveEventDelay is positive, Moved is raised on a new background thread after
        /// that many milliseconds. Callers set evtMotionEnd right after scheduling, so a blocking
        /// Move can return before Moved and the async results are delivered. Exceptions on that
        /// thread are logged, not thrown.
        /// </summary>
        private void FireAfterMoveWithDelay(MovedEventArgs e) {
            if (afterMoveEventDelay <= 0) {
                if (log.IsTraceEnabled) {
                    log.Trace("Raising \"Moved\" event because after move delay = 0");
                }
                FireAfterMove(e);
            } else {
                new Thread(
                    new ThreadStart(() => {
                        try {
                            Thread.Sleep(afterMoveEventDelay);
                            if (log.IsTraceEnabled) {
                                log.Trace("Raising \"Moved\" event because delay time ellapsed");
                            }
                            FireAfterMove(e);
                        } catch (Exception ex) {
                            log.Error("Error with AcsAxis Thread", ex);
                        }
                    })) {
                        IsBackground = true,
                        Name = "Raise Moved Event: " + label
                    }.Start();
            }
        }
        
        /// <summary>
        /// Raises Moved first, then completes every queued async result with the same arguments
        /// under asyncLockObject and empties the queue. A home and any moves queued before it
        /// therefore all finish on the same report.
        /// </summary>
        private void FireAfterMove(MovedEventArgs e) {
            if (log.IsInfoEnabled) {
                log.InfoFormat("Axis {0} - Moved - position: {1}; aborted: {2}; error: {3}",
                    label, e.Position, e.MoveAborted, e.HasError);
            }
            if (movedStorage != null) {
                movedStorage(this, e);
            }

            lock (asyncLockObject) {
                if (asyncLockObject != null) {
                    foreach (var result in asyncResults) {
                        result.MoveResult = e;
                        result.SyncProcess(false);
                    }
                    asyncResults.Clear();
                }
            }
        }


        /// <summary>
        /// The fault is added to the public list only if it is not already there, but the event is
        /// raised on every call.
        /// </summary>
        internal void FireFault(FaultEventArgs args) {

            if (!reportedFaultList.Contains(args.Fault)) {
                reportedFaultList.Add(args.Fault);
            }

            if (faultStorage != null) {
                if (log.IsDebugEnabled) {
                    log.Debug("Raising fault event for " + label);
                }
                faultStorage(this, args);
            } else {
                if (log.IsDebugEnabled) {
                    log.Debug("No listeners for fault event on " + label);
                }
            }

        }

        internal void FireFaultCleared(FaultEventArgs args) {

            // Removing a fault that is not in the list has no effect; FaultCleared is still
            // raised.
            reportedFaultList.Remove(args.Fault);

            if (faultClearStorage != null) {
                if (log.IsDebugEnabled) {
                    log.Debug("Raising fault clear event for " + label);
                }
                faultClearStorage(this, args);
            } else {
                if (log.IsDebugEnabled) {
                    log.Debug("No listeners for fault clear event on " + label);
                }
            }
        }

        /// <summary>
        /// A failure during a positioning move ends it at once with an error Moved, without the
        /// after-move delay. During homing the move state is left to the fault handling that
        /// CheckFaults starts next.
        /// </summary>
        internal void HandleMotionFailure() {
            if (log.IsDebugEnabled && log.IsErrorEnabled) {
                log.ErrorFormat("Motion Failure for axis {0} (0x{1:X})", axis, 1 << axis);
            }
            if (isMoving && !isHoming) {
                IsMoving = false;
                expectPhysicalMotionEnd = false;
                expectLogicalMotionEnd = false;
                expectStartMove = false;
                var movedArgs = new MovedEventArgs(destination, motorPositionUnit, false, true);
                if (log.IsTraceEnabled) {
                    log.Trace("Raising \"Moved\" event because of Motion Failure");
                }
                FireAfterMove(movedArgs);
                evtMotionEnd.Set();
            }
            CheckFaults();
        }

        internal void HandleMotorFailure() {
            CheckFaults();
        }

        static string GetFaultString(Fault fault) {
            return EnumUtil.ToString(fault);
        }

        /// <summary>
        /// Uses up one unit of the homing fault budget, or aborts the home once none is left. On
        /// abort it halts, runs RECOVER_HOME_FAULT with a 5 s limit and reports an aborted Moved,
        /// at the commanded position if still homed or NaN if not. It throws only after that event
        /// if recovery timed out. For example, with the budget of 4 set by MoveToHomeAsync, the
        /// fifth counted fault aborts.
        /// </summary>
        private void ProcessFaultWhileHoming() {
            if (allowedHomingFaults == 0) {
                bool needsRecoverHomeFaultException = false;

                isHoming = false;
                IsMoving = false;

                // The lock is reentrant, so the nested locks taken by AbortMotionProgram and
                // channel.Halt do not deadlock.
                lock (controller.AcsSyncRoot) {
                    AbortMotionProgram();
                    channel.Halt(axis);
                }

                RunBufferAsyncResult ar = null;
                try {
                    RunMotionProgram("RECOVER_HOME_FAULT");
                    ar = runBufferResult;
                    if (!ar.AsyncWaitHandle.WaitOne(resetRecoverTimeout, false)) {
                        AbortMotionProgram();
                        needsRecoverHomeFaultException = true;
                    }
                } finally {
                    if (ar != null) {
                        ar.Dispose();
                    }
                }

                double position = double.NaN;
                if (IsHomed) {
                    position = CommandedPosition;
                }

                var movedArgs = new MovedEventArgs(position, motorPositionUnit, true, false);
                if (log.IsTraceEnabled) {
                    log.Trace("Raising \"Moved\" event because of Fault While Homing");        
                }
                FireAfterMove(movedArgs);

                if (needsRecoverHomeFaultException) {
                    throw new MotionException(string.Format("Axis {0} recover home fault timeout", idString));
                }
                
            } else {
                --allowedHomingFaults;
            }
        }

        /// <summary>
        /// Logs changed motion and motor error codes. It then compares each bit of the configured
        /// fault variable against reportedFaultBits and raises Fault or FaultCleared for every bit
        /// that changed. A new fault stops a running move, or charges the homing fault budget
        /// during a home.
        /// </summary>
        private void CheckFaults() {

            // The error codes are read only when warning logging is on, because they are used for
            // nothing else.
            if (log.IsWarnEnabled) {
                int motionError, motorError;
                lock (controller.AcsSyncRoot) {
                    motionError = channel.GetMotionError(axis);
                    motorError = channel.GetMotorError(axis);
                }
                if (motionError != lastMotionError || motorError != lastMotorError) {
                    log.WarnFormat("Error on axis {0} (0x{1:X}) - Motion Error ({2}); Motor Error {3}",
                        axis, 1 << axis, motionError, motorError);
                    lastMotionError = motionError;
                    lastMotorError = motorError;
                }
            }

            lock (reportedFaultBitsLock) {
                // We check faults every time, even if polling is disabled, so that
                // we respond as quickly as possible to the limits.  If we were to check
                // only during polling, then the calculated velocity would actually cause the system to 
                // exceed that velocity limit even if the software would usually have reacted quickly enough.
                UInt32 faultBits = (uint)ReadInt32(faultVariable, axis);
                if (log.IsDebugEnabled && faultBits != reportedFaultBits) {
                    log.DebugFormat("Axis {0} fault bits: 0x{1:X}, Reported Faults: 0x{2:X}",
                        label, faultBits, reportedFaultBits);
                }
                uint mask = 0x01;
                // ACSC_SAFETY_SRL is 0x20, that is 32, so this loop walks mask through all 32 bits
                // of the fault word, from 0x1 up to 0x80000000.
                for (int i = 0; i < ACSC_SAFETY_SRL; ++i, mask <<= 1) {
                    bool faultExists = ((faultBits & mask) != 0);
                    bool faultReported = ((reportedFaultBits & mask) != 0);
                    if (faultExists ^ faultReported) { // changed
                        Fault axisFault = AcsFaultConverter.FaultFromMask(mask);
                        if (axisFault != Interfaces.Fault.None) {
                            if (isHoming) {
                                // While homing, limit signals are expected, so their bits are
                                // recorded or cleared silently with no events and without charging
                                // the homing fault budget.
                                if (axisFault == Interfaces.Fault.PositiveLimitSignal || axisFault == Interfaces.Fault.NegativeLimitSignal) {
                                    if (faultExists) {
                                        // This is the normal case when using the low limit switch as home.
                                        // We normally expect either the positive or negative limit signal
                                        // to trip at first, then we issue a positive or negative move to
                                        // home to coast off the switch, and finally we find the home index.
                                        reportedFaultBits |= mask;
                                        continue;    
                                    }
                                    reportedFaultBits &= ~mask;
                                    continue;    
                                }
                            }
                            if (faultExists) {
                                if (log.IsInfoEnabled) {
                                    log.Info(string.Format("Axis {0} has fault: {1}", label, GetFaultString(axisFault)));    
                                }
                                // During a home with budget left, the fault is neither recorded in
                                // reportedFaultBits nor raised. If it stays set, the next check
                                // sees it as a change again and charges the budget again.
                                if (!isHoming || allowedHomingFaults == 0) {
                                    if (log.IsDebugEnabled) {
                                        log.DebugFormat("Axis {0} has fault: {1}; Is Homing={2}; Allowed Faults={3}", 
                                            label, GetFaultString(axisFault), isHoming.ToString(CultureInfo.CurrentCulture),
                                            allowedHomingFaults.ToString(CultureInfo.CurrentCulture));
                                    }
                                    reportedFaultBits |= mask;
                                    FireFault(new FaultEventArgs(axisFault));
                                }

                                if (isHoming) {
                                    ProcessFaultWhileHoming();
                                } else if (isMoving) {
                                    IsMoving = false;
                                    expectPhysicalMotionEnd = false;
                                    expectLogicalMotionEnd = false;
                                    expectStartMove = false;

                                    lock (controller.AcsSyncRoot) {
                                        channel.Halt(axis);
                                    }

                                    double position = double.NaN;
                                    if (IsHomed) {
                                        position = CommandedPosition;
                                    }

                                    var movedArgs = new MovedEventArgs(position, motorPositionUnit, false, true);
                                    if (log.IsTraceEnabled) {
                                        log.Trace("Raising \"Moved\" event with a delay because of Fault");
                                    }
                                    FireAfterMoveWithDelay(movedArgs);
                                    evtMotionEnd.Set();
                                }

                            } else {
                                if (log.IsInfoEnabled) {
                                    log.Info(string.Format("Axis {0} cleared fault: {1}", label, GetFaultString(axisFault)));    
                                }
                                reportedFaultBits &= ~mask;
                                FireFaultCleared(new FaultEventArgs(axisFault));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when a buffer program ends. After a home, it checks faults, restores the default
        /// velocity and acceleration and re-applies both limits, which writes them to the
        /// controller now that the axis is homed. It then optionally enables error mapping and
        /// reports Moved with an error when the home did not set the homed bit. In every case it
        /// then completes and drops runBufferResult, which lets the next program start.
        /// </summary>
        internal void HandleProgramEnd() {
            if (log.IsDebugEnabled) {
                log.DebugFormat("Program End for axis {0} (0x{1:X}) -- Homing: {2}; Resetting: {3}", axis, 1 << axis, isHoming, isResetting);
            }
            if (isHoming) {
                if (log.IsInfoEnabled) {
                    log.InfoFormat("Axis {0} - Move To Home Complete", label);
                }
                CheckFaults();

                isHoming = false;

                Velocity = defaultVelocity;
                Acceleration = defaultAcceleration;
                // Assigning each field back to itself runs the limit setters, whose checks can
                // throw if the axis has ended up outside a limit.
                PositionUpperLimit = positionUpperLimit;
                PositionLowerLimit = positionLowerLimit;

                bool isHomed = IsHomed;
                if (SupportsErrorMapping && errorMappingEnabledOnHome) {
                    if (isHomed) {
                        ErrorMappingEnabled = true;
                    }
                }

                double position = isHomed ? CommandedPosition : double.NaN;
                var movedArgs = new MovedEventArgs( position, motorPositionUnit, false, !isHomed);
                if (log.IsTraceEnabled) {
                    log.Trace("Raising \"Moved\" event because of Program End");
                }
                FireAfterMove(movedArgs);
            } else if (isResetting) {
                isResetting = false;
            }

            if (runBufferResult != null) {
                // Cleared before completing, so a caller woken by the completion can run the next program.
                RunBufferAsyncResult finished = runBufferResult;
                runBufferResult = null;
                finished.SyncProcess(false);
            }
        }

        /// <summary>
        /// Reads the commanded position only when someone listens for PositionChanged or
        /// AlwaysPollPosition is set. PositionChanged is raised only when the value changes. The
        /// encoder variable is read as well only for the debug log.
        /// </summary>
        private void PollPosition() {
            if (positionChangedStorage != null || alwaysPollPosition) {
                double newPosition = ReadDouble(positionEventVariable, axis) * motorScalar;
                if (newPosition != lastReportedPosition) {
                    double newEncoder = newPosition;
                    if (positionEventVariable != positionVariable) {
                        newEncoder = ReadDouble(positionVariable, axis) * motorScalar;
                    }
                    if (log.IsDebugEnabled) {
                        log.DebugFormat(
                            "Polled New Position for axis {0} (0x{0:X}) = (commanded) {1} {3} = (encoder) {2} {3}", axis,
                            newPosition, newEncoder, motorPositionUnit);
                    }
                    if (positionChangedStorage != null) {
                        positionChangedStorage(this, new PositionChangedEventArgs(newPosition, motorPositionUnit));
                    }
                    lastReportedPosition = newPosition;
                }

                // When a log file is configured, consecutive polls at exactly reportPosition,
                // measured by APOS, are counted. A line of PE, F2POS, APOS and their difference is
                // appended when the count equals logAtPositionCount. For example, with a count of
                // 3 one line is written on the third matching poll, and none after that until the
                // position changes.
                if (!string.IsNullOrEmpty(logFileName)) {
                    if (string.Compare("APOS", positionEventVariable, true) != 0) {
                        newPosition = ReadDouble("APOS", axis) * motorScalar;
                    }
                    if (reportPosition == newPosition) {
                        ++atPositionCount;
                    } else {
                        atPositionCount = 0;
                    }
                    if (atPositionCount == logAtPositionCount) {
                        var f2pos = ReadDouble("F2POS", axis) * motorScalar;
                        var enc = ReadDouble("ST_PE", axis) * motorScalar; ;
                        // The header row is written only when the file does not yet exist.
                        if (!File.Exists(logFileName)) {
                            File.AppendAllText(logFileName, "Time Stamp\tPE\tF2POS\tAPOS\tAPOS - F2POS\n");
                        }
                        string resultString = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\n",
                            DateTime.Now.ToString("HH:mm:ss.ffffff"), enc, f2pos, newPosition, newPosition - f2pos);
                        File.AppendAllText(logFileName, resultString);
                    }
                }
            }
        }

        private void PollVelocity() {
            double newVelocity;
            bool inPosition;
            MotorState state;
            // Velocity and motor state are read under one lock, so both come from the same moment
            // as far as other users of the lock are concerned.
            lock (controller.AcsSyncRoot) {
                newVelocity = channel.GetRVelocity(axis) * motorScalar;
                state = GetMotorState();
                inPosition = ((state & MotorState.InPosition) == MotorState.InPosition);
            }
            // A zero velocity outside homing drives the move state. A pending start is turned into
            // IsMoving true. A running move is then ended by whichever end handler its expectation
            // flag selects.
            if (newVelocity == 0.0 && !isHoming) {
                if (expectStartMove && !isMoving) {
                    IsMoving = true;
                    expectStartMove = false;
                } else if (isMoving) {
                    if (expectPhysicalMotionEnd) {
                        HandlePhysicalMotionEnd();
                    } else if (expectLogicalMotionEnd) {
                        HandleLogicalMotionEnd();
                    }
                }
            }
            // While the axis is in position, tiny residual velocities are reported as zero. For
            // example, with a limit of 5 a reading of 3 becomes 0.0, so listeners do not see
            // jitter.
            if (inPosition && Math.Abs(newVelocity) < inPositionVelocityLimit && inPositionVelocityLimit != 0.0) {
                if (log.IsDebugEnabled && newVelocity != lastInPositionVelocity) {
                    log.DebugFormat("Polled New Velocity for axis {0} (0x{1:X}) = {2} {3} which will be ignored - too small while axis is in position",
                        axis, 1 << axis, newVelocity, motorVelocityUnit);
                }
                lastInPositionVelocity = newVelocity;
                newVelocity = 0.0;
            }
            if (newVelocity != lastReportedVelocity) {
                if (log.IsDebugEnabled) {
                    log.DebugFormat("Polled New Velocity for axis {0} (0x{1:X}) = {2} {3}; In Position: {4}",
                        axis, 1 << axis, newVelocity, motorVelocityUnit, inPosition);
                }
                if (log.IsInfoEnabled && (newVelocity == 0.0) ^ (lastReportedVelocity == 0.0)) {
                    log.InfoFormat("Axis {0} - Velocity is {1}",
                        label, newVelocity == 0.0 ? "zero" : "non-zero");
                }
                if (velocityChangedStorage != null) {
                    velocityChangedStorage(this, new VelocityChangedEventArgs(newVelocity));
                }
                lastReportedVelocity = newVelocity;
                // Since && binds tighter than ||, the axis counts as moving when the joystick is
                // enabled and the velocity is nonzero, or while any move end is still expected.
                // This is recomputed only when the reported velocity changes, and each
                // recomputation reads the joystick variable from the controller.
                IsMoving = JoystickEnabled && newVelocity != 0.0 || expectLogicalMotionEnd || expectPhysicalMotionEnd;
            }
        }

        private void PollErrorMap() {
            if (SupportsErrorMapping) {
                bool currentErrorMappingEnabled = ErrorMappingEnabled;
                if (currentErrorMappingEnabled != lastErrorMappingEnabled) {
                    ValueChangedEventArgs<bool> args = new ValueChangedEventArgs<bool>(lastErrorMappingEnabled, currentErrorMappingEnabled);
                    lastErrorMappingEnabled = currentErrorMappingEnabled;
                    OnErrorMappingEnabledChanged(args);
                }
                // The same local is reused for the active flag; the two comparisons are
                // independent.
                currentErrorMappingEnabled = ErrorMappingActive;
                if (currentErrorMappingEnabled != lastErrorMappingActive) {
                    ValueChangedEventArgs<bool> args = new ValueChangedEventArgs<bool>(lastErrorMappingActive, currentErrorMappingEnabled);
                    lastErrorMappingActive = currentErrorMappingEnabled;
                    OnErrorMappingActiveChanged(args);
                }
            }
        }

        /// <summary>
        /// Faults are checked on every poll, even with polling disabled, so limits are acted on
        /// promptly. The paired events mark this call as in progress for WaitForNextPoll and are
        /// restored in finally even if a step throws.
        /// </summary>
        internal virtual void Poll() {
            pollingInactive.Reset();
            pollingActive.Set();
            try {
                CheckFaults();
                if (pollingEnabled) {
                    PollPosition();
                    PollVelocity();
                    PollErrorMap();
                }
            } finally {
                pollingActive.Reset();
                pollingInactive.Set();
            }
        }

        #region Accessors for ACS

        /// <summary>
        /// Every controller read and write goes through these helpers under AcsSyncRoot, which
        /// serialises access to the shared channel across all axes of the controller.
        /// </summary>
        private double ReadDouble(string variable, int index) {
            double result;
            lock (controller.AcsSyncRoot) {
                result = AcsChannelUtils.ReadDouble(Channel, variable, index);
            }
            return result;
        }


        private int ReadInt32(string variable, int index) {
            int result;
            lock (controller.AcsSyncRoot) {
                result = AcsChannelUtils.ReadInt32(Channel, variable, index);
            }
            return result;
        }


        private void WriteScalar(string variable, object value, int index) {
            lock (controller.AcsSyncRoot) {
                // The index is passed as both ends of the first dimension, and ACSC_NONE fills the
                // other dimension, so exactly one element is written.
                Channel.WriteVariable(value, variable, ACSC_NONE, index, index, ACSC_NONE, ACSC_NONE);
            }
        }
        #endregion // Accessors for ACS

        protected Channel Channel { get { return channel; } }

        protected AcsMotionController Controller { get { return controller; } }

        protected bool AlwaysPollPosition { get { return alwaysPollPosition; } set { alwaysPollPosition = value; } }

        protected double LastReportedPosition { get { return lastReportedPosition; } }

        /// <summary>
        /// With no closed-loop variable configured this reads as false and writes are ignored, so
        /// the limit setters then skip the closed-loop toggle around their writes.
        /// </summary>
        protected bool ClosedLoopEnabled {
            get {
                bool closedLoopEnabled = false;
                if (!string.IsNullOrEmpty(closedLoopEnabledVariable)) {
                    int closedLoopValue = ReadInt32(closedLoopEnabledVariable, axis);
                    closedLoopEnabled = closedLoopValue != 0;
                }
                return closedLoopEnabled;
            }
            set {
                if (!string.IsNullOrEmpty(closedLoopEnabledVariable)) {
                    WriteScalar(closedLoopEnabledVariable, value ? 1 : 0, axis);
                }
            }
        }

        /// <summary>
        /// Waits up to twice the controller's polling interval for each phase. For example, a 100
        /// ms interval gives 200 ms to see a poll start and 200 ms to see it finish.
        /// </summary>
        protected bool WaitForNextPoll() {
            int pollInterval = controller.PollingInterval * 2;
            return WaitForNextPoll(pollInterval, pollInterval);
        }

        /// <summary>
        /// Returns true once a full poll has run after this call. If polling is disabled, a poll
        /// already in progress is first allowed to finish. If no poll starts within activeTimeout,
        /// one is run on the calling thread. It returns false only when a poll does not finish
        /// within inactiveTimeout.
        /// </summary>
        protected bool WaitForNextPoll(int activeTimeout, int inactiveTimeout) {
            if (!pollingEnabled) {
                Poll();
                return true;
            }
            if (pollingActive.WaitOne(0, false)) { // If polling is currently active.
                if (!pollingInactive.WaitOne(inactiveTimeout, false)) {
                    if (log.IsInfoEnabled) {
                        log.Info("WaitForNextPoll - Wait for polling to stop timed out");
                    }
                    return false;
                }
            }
            if (!pollingActive.WaitOne(activeTimeout, false)) {
                if (log.IsInfoEnabled) {
                    log.Info("WaitForNextPoll - Wait for polling to start timed out");
                }
                Poll();
                return true;
            }
            if (!pollingInactive.WaitOne(inactiveTimeout, false)) {
                if (log.IsInfoEnabled) {
                    log.Info("WaitForNextPoll - Wait for polling to stop timed out");
                }
                return false;
            }
            return true;
        }

        #region AcsState

        /// <summary>
        /// The raw word is shifted left one bit before masking, so raw 0x10 becomes 0x20
        /// (InPosition) and raw 0x20 becomes 0x40 (Moving). Bits that land outside MotorState.All
        /// are dropped.
        /// </summary>
        private MotorState GetMotorState() {
            int result = ReadInt32(motorStateVariable, axis);
            result <<= 1;
            return (MotorState)(result & (int)MotorState.All);
        }

        public IAsyncResult RunMotionProgram(string bufferLabel) {
            return RunMotionProgram(bufferLabel, null);
        }

        /// <summary>
        /// Only one program may be outstanding per axis. The stored result is completed by
        /// HandleProgramEnd. If the controller rejects the start, the result is disposed and
        /// cleared so a new program can run, and the COM error is replaced by an ArgumentException
        /// naming the buffer and label.
        /// </summary>
        public IAsyncResult RunMotionProgram(string bufferLabel, AsyncCallback callback) {
            if (runBufferResult != null) {
                throw new MotionException("Cannot run a motion program while waiting for another one to complete.");
            }
            runBufferResult = new RunBufferAsyncResult(callback, this);
            runBufferResult.BufferLabel = bufferLabel;
            try {
                lock (controller.AcsSyncRoot) {
                    channel.RunBuffer(axis, bufferLabel);
                }   
            } catch (Exception ex) {
                runBufferResult.Dispose();
                runBufferResult = null;
                string message = string.Format("Cannot find motion program in buffer {0} with label \"{1}\"", axis, bufferLabel);
                if (log.IsWarnEnabled) {
                    string formattedMessage = ExceptionFormatter.FormatDescription(message, ex);
                    log.Warn(formattedMessage);
                }
                throw new ArgumentException(message);
            }
            
            return runBufferResult;
        }

        /// <summary>
        /// Marks the outstanding result unsuccessful and stops the buffer, but leaves
        /// runBufferResult in place. Does nothing when no program is outstanding.
        /// </summary>
        public void AbortMotionProgram() {
            if (runBufferResult != null) {
                runBufferResult.Successful = false;
                lock (controller.AcsSyncRoot) {
                    channel.StopBuffer(axis);
                }
            }
        }
        #endregion // AcsState

        /// <summary>
        /// Returns null after Dispose has dropped the controller; both calibration helpers then
        /// report invalid data and return early.
        /// </summary>
        public AcsAxisCalibration Calibration {
            get {
                if (controller == null) {
                    return null;
                }
                return controller.GetCalibration(axis);
            }
        }

        public AcsMotionController MotionController { get { return controller; } }

        /// <summary>
        /// Syncs the home index first and then the error map; both may clear the homed bit. The
        /// result's flags tell the constructor whether the home position can offset the limits and
        /// whether error mapping may stay supported.
        /// </summary>
        public AcsAxisCalibrationResult UpdateCalibration() {
            AcsAxisCalibrationResult result = new AcsAxisCalibrationResult();
            UpdateHomeIndexPositionCalibration(result);
            UpdateErrorMapCalibration(result);
            return result;
        }

        #region UpdateCalibration Helpers
        /// <summary>
        /// When the calibration's home index differs from HOME_INDEX_POS, the calibration value is
        /// written to the controller. Bit 0x8 of MFLAGS, the bit IsHomed tests, is then cleared so
        /// the axis must be homed again. The comparison is exact, so any difference at all counts.
        /// </summary>
        private void UpdateHomeIndexPositionCalibration(AcsAxisCalibrationResult result) {
            AcsAxisCalibration cal = Calibration;
            if (cal == null) {
                if (log.IsDebugEnabled) {
                    log.DebugFormat("Cannot update home index position for axis {0}, calibration is null", label);
                }
                result.HomePositionValid = false;
                return;
            }
            double calHomeIndexPosition = cal.HomeIndexPosition;
            double acsHomeIndexPosition = ReadDouble("HOME_INDEX_POS", axis);
            result.HomePositionsDifferent = (calHomeIndexPosition != acsHomeIndexPosition);
            if (result.HomePositionsDifferent) {
                if (log.IsInfoEnabled) {
                    log.InfoFormat("Home Index change: Axis={0}; On Controller={1}; On File={2}", label, acsHomeIndexPosition, calHomeIndexPosition);
                }
                WriteScalar("HOME_INDEX_POS", calHomeIndexPosition, axis);
                int mFlags = ReadInt32("MFLAGS", axis);
                if ((mFlags & 0x8) != 0) {
                    mFlags &= ~0x08;
                    WriteScalar("MFLAGS", mFlags, axis);
                    result.HomeCleared = true;
                }
            }
        }

        private void UpdateErrorMapCalibration(AcsAxisCalibrationResult result) {
            // AllowErrorMap stays false on every early return and becomes true only at the end,
            // once the controller matrix has the same shape as the calibration and its contents
            // match or have been replaced.
            result.AllowErrorMap = false;
            AcsAxisCalibration cal = Calibration;
            if (cal == null) {
                if (log.IsDebugEnabled) {
                    log.DebugFormat("Cannot update error map for axis {0}, calibration is null", label);
                }
                result.ErrorMapValid = false;
                return;
            }
            string controllerErrorMapName = cal.ErrorMapName;
            if (string.IsNullOrEmpty(controllerErrorMapName)) {
                if (log.IsInfoEnabled && configSupportsErrorMapping) {
                    log.InfoFormat("Disabling error map support for Axis {0}; error map name not specified", label);
                }
                result.ErrorMapNameValid = false;
                return;
            }
            double[,] calErrorMap = cal.GetProcessedErrorMatrix();
            if (calErrorMap.GetLength(0) == 0 || calErrorMap.GetLength(1) == 0) {
                if (log.IsInfoEnabled && configSupportsErrorMapping) {
                    log.InfoFormat("Disabling error map support for Axis {0}; error map not specified", label);
                }
                result.ErrorMapValid = false;
                return;
            }
            // A null matrix or a failed read each disable error mapping, but they set different
            // result flags: a null result marks the map invalid, an exception marks the name
            // invalid.
            double[,] acsErrorMap;
            try {
                lock (controller.AcsSyncRoot) {
                    acsErrorMap = AcsChannelUtils.ReadDoubleMatrix(channel, controllerErrorMapName);
                }
                if (acsErrorMap == null) {
                    if (log.IsInfoEnabled) {
                        log.InfoFormat("Disabling error map support for Axis {0}; Controller error map is an unknown data type", label);    
                    }
                    result.ErrorMapValid = false;
                    return;
                }
            } catch (Exception e) {
                if (log.IsDebugEnabled) {
                    string message = ExceptionFormatter.FormatDescription("Caught exception reading \"" + controllerErrorMapName + "\"", e);;
                    log.Debug(message, e);
                }
                result.ErrorMapNameValid = false;
                return;
            }
            if (!ErrorMapSizesMatch(acsErrorMap, calErrorMap)) {
                if (log.IsInfoEnabled) {
                    log.InfoFormat("Disabling error map support for Axis {0}; error map size does not match size on the ACS controller", label);
                    log.InfoFormat("Error map on controller: {0}x{1}", acsErrorMap.GetLength(0).ToString(CultureInfo.CurrentCulture),
                        acsErrorMap.GetLength(1).ToString(CultureInfo.CurrentCulture));
                    log.InfoFormat("Error map from calibration file: {0}x{1}", calErrorMap.GetLength(0).ToString(CultureInfo.CurrentCulture),
                        calErrorMap.GetLength(1).ToString(CultureInfo.CurrentCulture));
                }
                result.ErrorMapSizesDifferent = true;
                return;
            }
            // Different contents clear the homed bit and switch mapping off before the new matrix
            // is written. supportsErrorMapping is forced true first, since the ErrorMappingEnabled
            // setter does nothing otherwise.
            if (!ErrorMapContentsMatch(acsErrorMap, calErrorMap)) {

                if (log.IsInfoEnabled) {
                    log.InfoFormat("Error Map change: Axis={0}", label);
                }
                result.ErrorMapValuesDifferent = true;
                int mFlags = ReadInt32("MFLAGS", axis);
                if ((mFlags & 0x8) != 0) {
                    mFlags &= ~0x08;
                    WriteScalar("MFLAGS", mFlags, axis);
                    result.HomeCleared = true;
                }

                supportsErrorMapping = true;
                if (ErrorMappingEnabled) {
                    if (log.IsInfoEnabled) {
                        log.InfoFormat("Disabling error mapping for axis {0}", label);
                    }
                    ErrorMappingEnabled = false;
                }

                if (log.IsDebugEnabled) {
                    log.DebugFormat("Downloading \"{0}\" error map for axis {1}", controllerErrorMapName, label);
                }

                lock (controller.AcsSyncRoot) {
                    // The full matrix is written with inclusive bounds. For example, a 3 by 41 map
                    // covers rows 0 to 2 and columns 0 to 40.
                    channel.WriteVariable(calErrorMap, controllerErrorMapName, ACSC_NONE, 0, calErrorMap.GetLength(0) - 1,
                                  0, calErrorMap.GetLength(1) - 1);                    
                }
            }
            result.AllowErrorMap = true;
        }

        private static bool ErrorMapSizesMatch(double[,] fromController, double[,] fromFile) {
            if (fromController.GetLength(0) != fromFile.GetLength(0)) {
                return false;
            }
            if (fromController.GetLength(1) != fromFile.GetLength(1)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Values within 1e-9 of each other count as equal, so tiny floating-point differences do
        /// not trigger a new download.
        /// </summary>
        private static bool ErrorMapContentsMatch(double[,] fromController, double[,] fromFile) {
            if (!ErrorMapSizesMatch(fromController, fromFile)) {
                return false;
            }
            const double epsilon = 1e-9;
            for (int row = 0; row < fromController.GetLength(0); ++row) {
                for (int column = 0; column < fromController.GetLength(1); ++column) {
                    if (Math.Abs(fromController[row, column] - fromFile[row, column]) > epsilon) {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion // UpdateCalibration Helpers
        /// <summary>
        /// Raises a fault only when its bit is not yet in reportedFaultBits, so repeating a call
        /// does nothing. CheckFaults later compares the controller's bits with reportedFaultBits,
        /// so a bit set here but clear on the controller counts as a change on the next check.
        /// </summary>
        internal void SetFaults(params Fault[] faults) {
            lock (reportedFaultBitsLock) {
                foreach (Fault fault in faults) {
                    UInt32 mask = AcsFaultConverter.MaskFromFault(fault);
                    if ((reportedFaultBits & mask) == 0) { // if fault mask is not set
                        if (log.IsDebugEnabled) {
                            log.DebugFormat("Axis {0} has fault manually set: {1}", label, GetFaultString(fault));
                        }
                        reportedFaultBits |= mask;
                        FireFault(new FaultEventArgs(fault));
                    }
                }
            }
        }

        /// <summary>
        /// Clears only faults whose bits are currently set, raising FaultCleared once for each.
        /// </summary>
        internal void ClearFaults(params Fault[] faults) {
            lock (reportedFaultBitsLock) {
                foreach (Fault fault in faults) {
                    UInt32 mask = AcsFaultConverter.MaskFromFault(fault);
                    if ((reportedFaultBits & mask) != 0) { // if fault mask is set
                        if (log.IsDebugEnabled) {
                            log.DebugFormat("Axis {0} cleared fault manually: {1}", label, GetFaultString(fault));
                        }
                        reportedFaultBits &= ~mask;
                        FireFaultCleared(new FaultEventArgs(fault));
                    }
                }
            }
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(AcsAxis));

        /// <summary>
        /// Settings for the at-position file log in PollPosition; atPositionCount is the running
        /// count of consecutive polls at reportPosition.
        /// </summary>
        private readonly string logFileName;
        private readonly double reportPosition;
        private int atPositionCount = 0;
        private readonly int logAtPositionCount = 0;

    }
}
