/*
 * Simulates one motion axis entirely in memory. Positions, limits and unit settings are plain
 * fields, and motion is faked by short-lived background threads or a periodic timer that rewrite
 * the position and raise the axis events. A move or home call first raises a before-event whose
 * handler may cancel it. It then checks a pair of ManualResetEvents so that only one move runs at
 * a time, and starts a thread that sleeps 100 ms, checks for an abort, updates the position and
 * raises PositionChanged and Moved. Position reads as NaN until the axis is homed unless
 * AllowAbsolutePositionBeforeHome is set, and ordinary moves are refused until homing has run.
 * Conversions between motor and physical units go through lazily created UnitNumber instances
 * built from the configured scalars.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{

    /// <summary>
    /// Provides a simulated axis of the X-Y stage.
    /// </summary>
    public class MockAxis : IAxis
    {
        #region DEBUGGING
#pragma warning disable 169 // annotate unused events to allow for debug logging

        /// <summary>
        /// Adding a null handler to an event leaves its invocation list unchanged, so these
        /// statements have no runtime effect. They only count as uses of events that this class
        /// never raises. The constructor calls this once.
        /// </summary>
        private void UnusedEvents()
        {
            // annotations here mask reporting in debug code
            PositionErrorChanged += null;
            StatusChanged += null;
            ErrorMappingEnabledChanged += null;
            ErrorMappingActiveChanged += null;
            Fault += null;
            FaultCleared += null;

        }
#pragma warning restore 169
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MockAxis"/> class
        /// with the specified node id.
        /// </summary>
        /// <param name="axisLabel">The id.</param>
        /// <param name="id"></param>
        public MockAxis(string axisLabel, int id)
        {
            // Every other constructor chains down to this one, so the defaults set below apply to
            // all of them. The label becomes both DeviceIdString and Label, and a null label is
            // rejected before any field is set.
            if (axisLabel == null)
            {
                throw new ArgumentNullException("axisLabel",
                    "axisLabel is a null reference");
            }

            // Captured once from the culture current at construction and used only to format the
            // id and position in debug log lines.
            numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            this.id = id;
            idString = axisLabel;
            label = axisLabel;

            // Defaults for MinTIme
            maxVelocity = 1;
            maxAcceleration = 1;

            // NaN marks a user or effective limit as not yet set. The MaxVelocity and
            // MaxAcceleration getters replace NaN with the hardware limit on first read, so with
            // these defaults MaxVelocity reads 1 and DefaultVelocity reads 0.5.
            userMaxVelocity = double.NaN;
            effectiveMaxVelocity = double.NaN;
            userMaxAcceleration = double.NaN;
            effectiveMaxAcceleration = double.NaN;

            // Motor units are fixed here for every instance. Only the physical units and scalars
            // can differ, and only through the twelve-argument constructor.
            motorPositionUnit = Unit.MotorCounts;
            motorVelocityUnit = Unit.MotorCountsPerSecond;
            motorAccelerationUnit = Unit.MotorCountsPerSec2;

            physicalPositionUnit = Unit.NotSet;
            physicalVelocityUnit = Unit.NotSet;
            physicalAccelerationUnit = Unit.NotSet;
            // A scalar of 1.0 is paired with cPhysicalUnit for each quantity. The converter
            // properties build a new converter from these fields on every read.
            physicalPositionUnitScalar = 1.0;
            physicalVelocityUnitScalar = 1.0;
            physicalAccelerationUnitScalar = 1.0;

            coordinateSystems = new AxisCoordinateSystemCollection();
            moveMode = AxisMoveMode.Relative;
            // The UnitNumber helpers start null and are created on first use by ConvertPosition,
            // ConvertVelocity and ConvertAcceleration. Dispose releases whichever were created.
            positionUnitNumber = null;
            velocityUnitNumber = null;
            accelerationUnitNumber = null;

            // moveDoneEvent starts signalled, meaning no move is running. MoveAsync and
            // MoveToHomeAsync reset it when they start a worker, and the worker sets it again when
            // it finishes or aborts. abortMoveEvent starts clear and is set only by Halt and
            // Dispose.
            moveDoneEvent = new ManualResetEvent(true);
            abortMoveEvent = new ManualResetEvent(false);

            // The Faults property wraps this list rather than copying it, so the read-only view
            // reflects whatever the list holds.
            faults = new List<Fault>();
            UnusedEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MockAxis"/> class
        /// with the specified node id.
        /// </summary> 
        public MockAxis(string axisLabel) : this(axisLabel, int.MaxValue)
        {
        }

        /// <summary>
        /// Chains to the label-and-id constructor, then requires a non-empty label and upper &gt;=
        /// lower. Equal limits are accepted: with upper = lower = 5 the axis reports both limits at
        /// position 5, and at any other position one of the two is true. The int limits are stored
        /// as doubles.
        /// </summary>
        public MockAxis(string axisLabel, int id, int positionUpperLimit, int positionLowerLimit)
            : this(axisLabel, id)
        {
            if (axisLabel == null)
            {
                throw new ArgumentNullException("axisLabel");
            }
            if (axisLabel.Length == 0)
            {
                throw new ArgumentException(MotionResources.GetString("Ellalin.Metrology.Motion.Strings",
                    "Motion.EmptyString"),
                    "axisLabel");
            }
            // For example, upper 10 with lower 20 throws here, while upper 20 with lower 10
            // passes.
            if (positionUpperLimit < positionLowerLimit)
            {
                throw new ArgumentOutOfRangeException("positionUpperLimit",
                MotionResources.GetString("Ellalin.Metrology.Motion.Strings",
                    "Motion.PositionUpperLessThanPositionLower"));
            }

            // label was already set by the chained constructor. Readonly fields may still be
            // assigned here because this is a constructor.
            label = axisLabel;
            posUpperLimit = positionUpperLimit;
            posLowerLimit = positionLowerLimit;
        }

        /// <summary>
        /// Applies the same checks as the four-argument form but chains through
        /// MockAxis(axisLabel), so DeviceId is int.MaxValue. Only the argument count separates the
        /// overloads: one int after the label is the id, two are upper and lower limits, three are
        /// id, upper and lower.
        /// </summary>
        public MockAxis(string axisLabel, int positionUpperLimit, int positionLowerLimit)
            : this(axisLabel)
        {
            if (axisLabel == null)
            {
                throw new ArgumentNullException("axisLabel");
            }
            if (axisLabel.Length == 0)
            {
                throw new ArgumentException(MotionResources.GetString("Ellalin.Metrology.Motion.Strings",
                    "Motion.EmptyString"),
                    "axisLabel");
            }
            if (positionUpperLimit < positionLowerLimit)
            {
                throw new ArgumentOutOfRangeException("positionUpperLimit",
                MotionResources.GetString("Ellalin.Metrology.Motion.Strings",
                    "Motion.PositionUpperLessThanPositionLower"));
            }

            label = axisLabel;
            posUpperLimit = positionUpperLimit;
            posLowerLimit = positionLowerLimit;
        }

        /// <summary>
        /// </summary>
        /// <param name="axisLabel"></param>
        /// <param name="id"></param>
        /// <param name="positionUpperLimit"></param>
        /// <param name="positionLowerLimit"></param>
        /// <param name="maxVelocity"></param>
        /// <param name="maxAcceleration"></param>
        public MockAxis(string axisLabel, int id, int positionUpperLimit, int positionLowerLimit,
            int maxVelocity, int maxAcceleration)
            : this(axisLabel, id, positionUpperLimit, positionLowerLimit)
        {
            // Hardware maxima must be strictly positive. They bound every later Velocity,
            // Acceleration and MoveAtVelocity argument, as well as the clamp in the MaxVelocity
            // and MaxAcceleration setters.
            if (maxVelocity <= 0)
            {
                throw new ArgumentOutOfRangeException("maxVelocity",
                    maxVelocity, "maxVelocity is less than or equal to zero");
            }

            if (maxAcceleration <= 0)
            {
                throw new ArgumentOutOfRangeException("maxAcceleration",
                    maxAcceleration, "maxAcceleration is less than or equal to zero");
            }

            // These overwrite the default of 1 set by the base constructor.
            this.maxVelocity = maxVelocity;
            this.maxAcceleration = maxAcceleration;
        }

        /// <summary>
        /// </summary>
        /// <param name="axisLabel"></param>
        /// <param name="positionUpperLimit"></param>
        /// <param name="positionLowerLimit"></param>
        /// <param name="maxVelocity"></param>
        /// <param name="maxAcceleration"></param>
        public MockAxis(string axisLabel, int positionUpperLimit, int positionLowerLimit,
            int maxVelocity, int maxAcceleration)
            : this(axisLabel, positionUpperLimit, positionLowerLimit)
        {
            // Same validation as the overload that takes an id, but reached through the chain
            // without one, so DeviceId stays int.MaxValue.
            if (maxVelocity <= 0)
            {
                throw new ArgumentOutOfRangeException("maxVelocity",
                    maxVelocity, "maxVelocity is less than or equal to zero");
            }

            if (maxAcceleration <= 0)
            {
                throw new ArgumentOutOfRangeException("maxAcceleration",
                    maxAcceleration, "maxAcceleration is less than or equal to zero");
            }

            this.maxVelocity = maxVelocity;
            this.maxAcceleration = maxAcceleration;
        }

        /// <summary>
        /// </summary>
        /// <param name="axisLabel"></param>
        /// <param name="id"></param>
        /// <param name="positionUpperLimit"></param>
        /// <param name="positionLowerLimit"></param>
        /// <param name="maxVelocity"></param>
        /// <param name="maxAcceleration"></param>
        /// <param name="physicalPositionUnit"></param>
        /// <param name="physicalPositionScalar"></param>
        /// <param name="physicalVelocityUnit"></param>
        /// <param name="physicalVelocityScalar"></param>
        /// <param name="physicalAccelerationUnit"></param>
        /// <param name="physicalAccelerationScalar"></param>
        public MockAxis(string axisLabel, int id, int positionUpperLimit, int positionLowerLimit,
            int maxVelocity, int maxAcceleration, Unit physicalPositionUnit, double physicalPositionScalar,
            Unit physicalVelocityUnit, double physicalVelocityScalar, Unit physicalAccelerationUnit,
            double physicalAccelerationScalar)
            : this(axisLabel, id, positionUpperLimit, positionLowerLimit, maxVelocity, maxAcceleration)
        {
            // A unit equal to cPhysicalUnit keeps the default already set, while the scalars below
            // are always taken. So passing cPhysicalUnit with scalar 2.5 yields a converter built
            // from 2.5 and cPhysicalUnit.
            if (physicalPositionUnit != Unit.NotSet)
            {
                this.physicalPositionUnit = physicalPositionUnit;
            }

            if (physicalVelocityUnit != Unit.NotSet)
            {
                this.physicalVelocityUnit = physicalVelocityUnit;
            }

            if (physicalAccelerationUnit != Unit.NotSet)
            {
                this.physicalAccelerationUnit = physicalAccelerationUnit;
            }

            this.physicalPositionUnitScalar = physicalPositionScalar;
            this.physicalVelocityUnitScalar = physicalVelocityScalar;
            this.physicalAccelerationUnitScalar = physicalAccelerationScalar;
        }

        #endregion

        #region IHardwareDevice Members

        /// <summary>
        /// Initialize is the only code here that assigns the state, and Reset and Shutdown leave it
        /// as it is, so once this turns true it stays true.
        /// </summary>
        public bool IsInitialized
        {
            get { return hardwareDeviceState == HardwareDeviceState.Initialized; }
        }

        public HardwareDeviceState HardwareDeviceState
        {
            get { return hardwareDeviceState; }
        }

        public int DeviceId
        {
            get { return id; }
        }

        public string DeviceIdString
        {
            get { return idString; }
        }

        /// <summary>
        /// Returns at once if already initialized, so coordinate systems are initialized at most
        /// once per axis. The state is set before the loop, so if a coordinate system throws, the
        /// axis still reports initialized and a second call will not retry the loop.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized) return;

            hardwareDeviceState = HardwareDeviceState.Initialized;

            /* Initialize coordinate systems. */
            foreach (IAxisCoordinateSystem coordinateSystem in coordinateSystems)
            {
                coordinateSystem.Initialize();
            }
        }

        /// <summary>
        /// Reset and Shutdown have empty bodies. They change no state, thread, timer or event.
        /// </summary>
        public void Reset()
        {
        }

        public void Shutdown()
        {
        }

        #endregion

        #region X_AXIS IAxis Members

        /// <summary>
        /// Gets the label associated with this axis.
        /// </summary>
        public string Label
        {
            get { return label; }
        }

        /// <summary>
        /// Gets the unit of position shown to the user (intrinsic
        /// position unit).
        /// </summary>
        public Unit PositionUnit
        {
            get { return motorPositionUnit; }
        }

        /// <summary>
        /// Gets the position converter for converting between the
        /// physical position unit and the intrinsic position unit of
        /// the axis motor.
        /// </summary>
        public MotorPositionConverter PositionConverter
        {
            // Each read builds a new converter from the fixed scalar and physical unit.
            // ConvertPosition keeps its own UnitNumber built from the first converter it obtains.
            get
            {
                return new MotorPositionConverter(
                    physicalPositionUnitScalar, physicalPositionUnit);
            }
        }

        /// <summary>
        /// Gets the unit of velocity shown to the user (intrinsic
        /// velocity unit).
        /// </summary>
        public Unit VelocityUnit
        {
            get { return motorVelocityUnit; }
        }

        /// <summary>
        /// Gets the velocity converter for converting between the
        /// physical velocity unit and the intrinsic velocity unit of
        /// the axis motor.
        /// </summary>
        public MotorVelocityConverter VelocityConverter
        {
            get
            {
                return new MotorVelocityConverter(
                    physicalVelocityUnitScalar, physicalVelocityUnit);
            }
        }

        /// <summary>
        /// Gets the unit of acceleration shown to the user (intrinsic
        /// acceleration unit).
        /// </summary>
        public Unit AccelerationUnit
        {
            get { return motorAccelerationUnit; }
        }

        /// <summary>
        /// Gets the acceleration converter for converting between the
        /// physical acceleration unit and the intrinsic acceleration unit
        /// of the axis motor.
        /// </summary>
        public MotorAccelerationConverter AccelerationConverter
        {
            get
            {
                return new MotorAccelerationConverter(
                    physicalAccelerationUnitScalar, physicalAccelerationUnit);
            }
        }

        /// <summary>
        /// Gets The flag which dictates whether or not to allow requesting the current position as if the axis
        /// has been homed.  Use with care, as not homing may not result in the axis having an absolute reference (i.e.
        /// encoder optical zeroing not done).  Defaults to false.
        /// </summary>
        public bool AllowAbsolutePositionBeforeHome
        {
            // Only changes what ActualPosition and the values derived from it report. MoveAsync
            // still refuses to move until isHomed is true.
            get
            {
                return allowAbsolutePositionBeforeHome;
            }
            set
            {
                allowAbsolutePositionBeforeHome = value;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the axis has
        /// been homed.
        /// </summary>
        public bool IsHomed
        {
            get { return isHomed; }
        }

        /// <summary>
        /// Gets the actual axis position in the 'physical' position
        /// unit of the hardware.
        /// </summary>
        public double ActualPosition
        {
            // Every position-derived value inherits this NaN before homing, including
            // CommandedPosition, the In-unit getters and the destination computed in MoveAsync.
            get
            {
                if (!isHomed && !AllowAbsolutePositionBeforeHome)
                {
                    /* The axis has not been homed yet. */
                    return double.NaN;
                }

                return currentPosition;
            }
        }

        /// <summary>
        /// Gets the commanded axis position in the 'physical' position
        /// unit of the hardware.
        /// </summary>
        public double CommandedPosition
        {
            // The mock keeps no separate commanded value, so commanded and actual position are
            // always equal and both follow the homing rule above.
            get { return ActualPosition; }
        }

        /// <summary>
        /// Gets or sets the upper position limit in the intrinsic position
        /// unit.
        /// </summary>
        public double PositionUpperLimit
        {
            // Any value is stored as given. IsLowLimit and IsHighLimit compare against these
            // fields on every read.
            get { return posUpperLimit; }
            set { posUpperLimit = value; }
        }

        /// <summary>
        /// Gets or sets the lower position limit in the intrinsic position
        /// unit.
        /// </summary>
        public double PositionLowerLimit
        {
            get { return posLowerLimit; }
            set { posLowerLimit = value; }
        }

        /// <summary>
        /// Gets the axis position error in the 'physical' position unit
        /// of the hardware.
        /// </summary>
        public double PositionError
        {
            // Always zero: the mock models no following error.
            get { return 0; }
        }

        /// <summary>
        /// Gets or sets the axis velocity in the intrinsic velocity unit of
        /// the selected axis.
        /// </summary>
        public double Velocity
        {
            // Holds the value last set here, starting at 0. Move, MoveAsync and MoveAtVelocity do
            // not read it.
            get { return currentVelocity; }
            set
            {
                // Checked against the hardware maxVelocity, not the MaxVelocity property, so a
                // lower user maximum does not tighten this check. The accepted range is 0 < value
                // <= maxVelocity: with maxVelocity 10, the values 10 and 0.1 pass, while 0 and
                // 10.5 throw.
                if (value > maxVelocity)
                {
                    throw new ArgumentOutOfRangeException("value",
                        value, "value greater than MaxVelocity");
                }

                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value",
                        value, "value is less than zero");
                }

                currentVelocity = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum axis velocity in the intrinsic velocity unit of
        /// the selected axis.  Units can be converted using the VelocityConverter property.
        /// </summary>
        public double MaxVelocity
        {
            // If no user value has been set, the first read fills the effective value from the
            // hardware limit. Later reads return the stored value.
            get
            {
                if (Double.IsNaN(effectiveMaxVelocity))
                {
                    effectiveMaxVelocity = maxVelocity;
                }

                return effectiveMaxVelocity;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Must be greater than zero.");
                }

                // The user value takes effect as given and is clamped to the hardware limit only
                // if the axis is already initialized. With maxVelocity 10, setting 15 before
                // Initialize leaves MaxVelocity at 15, and after Initialize yields 10; setting 4
                // yields 4 either way. Initialize does not reapply the clamp later.
                userMaxVelocity = value;
                effectiveMaxVelocity = userMaxVelocity;

                if (IsInitialized) // if resources are configured, check for limits
                {
                    if (maxVelocity < userMaxVelocity)
                    {
                        effectiveMaxVelocity = maxVelocity;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the axis default velocity in the intrinsic velocity unit of
        /// the controller.  Units can be converted using the VelocityConverter property.
        /// </summary>
        public double DefaultVelocity
        {
            // Half the hardware maximum, computed in double, so the default maximum of 1 gives
            // 0.5. It ignores any user MaxVelocity.
            get { return (maxVelocity / 2); }
        }

        /// <summary>
        /// Gets or sets the axis acceleration in the intrinsic acceleration
        /// unit.
        /// </summary>
        public double Acceleration
        {
            get
            {
                return currentAcceleration;
            }
            set
            {
                // Same range rule as Velocity, but against the hardware maxAcceleration: 0 < value
                // <= maxAcceleration. The value starts at 0 until set.
                if (value > maxAcceleration)
                {
                    throw new ArgumentOutOfRangeException("value",
                        value, "value greater than MaxAcceleration");
                }

                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value",
                        value, "value is less than or equal to zero");
                }

                currentAcceleration = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum axis acceleration in the intrinsic acceleration
        /// unit.  Units can be converted using the AccelreationConverter property.
        /// </summary>
        public double MaxAcceleration
        {
            get
            {
                if (Double.IsNaN(effectiveMaxAcceleration))
                {
                    effectiveMaxAcceleration = maxAcceleration;
                }

                return effectiveMaxAcceleration;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Must be greater than zero.");
                }

                // Same user and effective scheme as MaxVelocity: the value is clamped to
                // maxAcceleration only if the axis was already initialized when it was set.
                userMaxAcceleration = value;
                effectiveMaxAcceleration = userMaxAcceleration;

                if (IsInitialized) // if resources are configured, check for limits
                {
                    if (maxAcceleration < userMaxAcceleration)
                    {
                        effectiveMaxAcceleration = maxAcceleration;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the axis default acceleration in the intrinsic acceleration unit of
        /// the controller.  Units can be converted using the AccelreationConverter property.
        /// </summary>
        public double DefaultAcceleration
        {
            // Half the hardware maxAcceleration, regardless of any user MaxAcceleration.
            get { return (maxAcceleration / 2); }
        }

        /// <summary>
        /// Determines whether at either limit.
        /// </summary>
        /// <value><c>true</c> if in limit; otherwise, <c>false</c>.</value>
        [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate", Justification = "Compatible with .NET 2.0.")]
        public bool InLimit
        {
            get
            {
                // Reads currentPosition directly, so it works before homing even while
                // ActualPosition is NaN. Constructors without limit arguments leave both limits at
                // 0, so a new axis at position 0 is in both limits.
                return IsLowLimit || IsHighLimit;
            }
        }

        /// <summary>
        /// Used to determine if the axis is at the low/negative limit.
        /// True = At limit, false = not at limit
        /// </summary>
        public bool IsLowLimit
        {
            get
            {
                // The comparison is inclusive: a position exactly equal to the lower limit counts
                // as in limit.
                return currentPosition <= PositionLowerLimit;
            }
        }

        /// <summary>
        /// Used to determine if the axis is at the high/positive limit
        /// True = At limit, false = not at limit
        /// </summary>
        public bool IsHighLimit
        {
            get
            {
                // Also inclusive. Neither the drift timer nor MoveAsync clamps currentPosition, so
                // this turns true once the position reaches or passes the limit.
                return currentPosition >= PositionUpperLimit;
            }
        }

        /// <summary>
        /// Gets or sets the operation enabled. When set to <code>False</code>, the axis power is off.
        /// When set to <code>True</code>, the axis power is restored to its original condition.
        /// </summary>
        /// <value>The operation enabled.</value>
        public bool OperationEnabled
        {
            get
            {
                // Always reports true and discards writes; the mock has no power state.
                return true;
            }

            set
            {

            }
        }

        /// <summary>
        /// The move mode for the axis
        /// </summary>
        public AxisMoveMode MoveMode
        {
            get
            {
                // MoveAsync reads this at the start of each call to decide whether its argument is
                // a target or an offset. The constructor sets it to Relative.
                return moveMode;
            }

            set
            {
                moveMode = value;
            }
        }

        /// <summary>
        /// The homing method configured in the specified axis (MT / motor).
        /// </summary>
        public HomingMethod HomingMethod
        {
            // A fixed value that does not influence how MoveToHomeAsync runs.
            get { return Interfaces.HomingMethod.MarkZero; }
        }

        /// <summary>
        /// Returns whether this axis supports error mapping.  Typically true for X and Y axes only,
        /// in which case Get/SetErrorMapping[Active...] can be used for this axis.
        /// </summary>
        public bool SupportsErrorMapping
        {
            get { return false; }
        }

        /// <summary>
        /// Sets whether error mapping is enabled.  Note that error mapping will only actually take effect
        /// (ErrorMappingActive will only be true) if the stage is at a known center point.  Only valid
        /// if SupportsErrorMapping is true.
        /// </summary>
        public bool ErrorMappingEnabled
        {
            get { return errorMappingEnabled; }
            set { errorMappingEnabled = value; }
        }


        /// <summary>
        /// Returns whether error mapping is currently active, which itself means ErrorMappingEnabled is true
        /// AND the stage is at a known calibration-center point for the current mapping set.  This is updated
        /// for you any time the current position is queried, i.e. the GetPosition (or equivalent) method is called.
        /// Error mapping will typically be only applied when both ErrorMappingActive and ErrorMappingEnabled are true,
        /// as queried at the time of any copysurface command.  Typically must be queried after getting current position.
        /// </summary>
        public bool ErrorMappingActive
        {
            // SupportsErrorMapping is false, so this is always false whatever ErrorMappingEnabled
            // holds. ErrorMappingEnabled is just a stored flag.
            get { return SupportsErrorMapping && ErrorMappingEnabled; }
        }

        /// <summary>
        /// Gets the list of faults.
        /// </summary>
        public ReadOnlyCollection<Fault> Faults
        {
            get
            {
                // The wrapper is created once and reused, so callers always get the same instance.
                // Because it is a view over faults, it shows later changes to that list.
                if (readonlyFaults == null)
                {
                    readonlyFaults = new ReadOnlyCollection<Fault>(faults);
                }

                return readonlyFaults;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this axis is currently moving.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#", Justification = "Matches AxisBase<M> protected member")]
        public bool IsMoving
        {
            get { return isMoving; }
            protected set
            {
                // Events fire only on an actual change, so setting true twice raises Moving once.
                // The field is updated before the handlers run, so a handler that reads IsMoving
                // sees the new value.
                if (isMoving != value)
                {
                    isMoving = value;

                    // Exceptions from Moving or NotMoving handlers are caught so the caller, often
                    // a worker thread, keeps running. They are logged only when Info logging is
                    // enabled and are otherwise dropped.
                    try
                    {
                        // Raise appropriate moving event
                        // Raise this first in case the user puts in a 
                        // lock into OnMoving. Then the user stands to 
                        // lose data in OnNotMoving's calls.
                        if (isMoving)
                        {
                            OnMoving(EventArgs.Empty);
                        }
                        else
                        {
                            OnNotMoving(EventArgs.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (log.IsInfoEnabled)
                        {
                            string msg = ExceptionFormatter.FormatDescription(
                                "Exception setting moving flag",
                                ex);
                            log.Info(msg, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this axis supports an external closed loop 
        /// for position of this axis to be enabled or disabled.  External closed loop
        /// position (firmware update on Aerotech hardware, encoder input closed loop on
        /// others) generally implies the average of two nearby encoders is used for position feedback 
        /// on the instruced axis to obtain cleaner feedback / control with less errors in
        /// ambient environmental conditions.  
        /// </summary>
        /// <value>true if an external closed loop can be enabled for this axis.</value>
        public virtual bool SupportsExternalClosedLoop
        {
            // External closed loop is reported as unsupported. The enabled flag below always reads
            // false and discards writes.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether external closed loop position is enabled, which is only
        /// valid if supported.  Generally implies the average of two nearby encoders is used as position
        /// feedback on the instruced axis to obtain cleaner feedback / control with less errors in
        /// ambient conditions.  
        /// </summary>
        /// <value><c>true</c> if external closed loop position is enabled; otherwise, <c>false</c>.</value>
        public virtual bool ExternalClosedLoopEnabled
        {
            get
            {
                return false;
            }
            set
            {
                ; // no-op
            }
        }

        /// <summary>
        /// Moves axis at the specified velocity in the intrinsic velocity
        /// unit of the selected axis.
        /// </summary>
        /// <param name="velocity">Velocity.</param>
        public void MoveAtVelocity(double velocity)
        {
            // Accepts signed speeds within plus or minus maxVelocity, the hardware limit rather
            // than MaxVelocity, and the sign sets the drift direction. Homing is not required, so
            // drift also runs on an unhomed axis while ActualPosition reads NaN.
            if (velocity < -maxVelocity || velocity > maxVelocity)
            {
                throw new ArgumentOutOfRangeException("velocity");
            }

            // Zero stops the existing timer without disposing it and clears IsMoving. If no timer
            // was ever created, nothing changes and IsMoving keeps its value.
            if (velocity == 0)
            {
                // Halt the stage
                if (velocityTimer != null)
                {
                    velocityTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    IsMoving = false;
                }
            }
            else
            {
                // Update position periodically to fake this thing out
                TimerCallback callBack = c =>
                    {
                        // Set position to some mockMoveValue away
                        try
                        {
                            // Runs on a thread-pool thread every 250 ms and adds a quarter of the
                            // captured velocity, which makes the velocity a rate per second. At
                            // velocity 8 the position rises by 2 per tick, or 8 per second. The
                            // position is not clamped to the limits, and PositionChanged is raised
                            // from the timer's thread.
                            currentPosition += (velocity / 4);
                            OnPositionChange(new PositionChangedEventArgs(currentPosition, PositionUnit));
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from position handlers are logged and swallowed here, so
                            // later ticks still run.
                            log.Error("Error with MockAxis Timer", ex);
                        }
                    };
               // An earlier timer is disposed and replaced rather than kept alongside the new one.
               // The new timer first fires 250 ms after this call.
               if (velocityTimer != null)
               {
                   velocityTimer.Dispose();
               }
               velocityTimer = new Timer(callBack, null, 250, 250);
               // Set after the timer starts. A second call with another nonzero speed raises no
               // further Moving event because the flag is already true.
               IsMoving = true;
            }
           
        }

        /// <summary>
        /// Moves axis at the specified velocity in the specified velocity unit.
        /// </summary>
        /// <param name="velocity">The velocity.</param>
        /// <param name="unit">The unit.</param>
        public void MoveAtVelocity(double velocity, Unit unit)
        {
            // The speed is converted into motor units first, so the plus or minus maxVelocity
            // check applies to the converted value.
            velocity = ConvertVelocity(velocity,
                unit, motorVelocityUnit);

            MoveAtVelocity(velocity);
        }

        /// <summary>
        /// Moves axis to home position and wait till it is finished.
        /// This method does not throw in the case that an error occurrs if the
        /// aspect's MotionBlocked property is false.  Asynchronous homing also checks the
        /// aspect's MotionBlocked property, so during a current axis move an exception is possible.
        /// <para>If a move to home is in progress, it will be aborted.</para>
        /// </summary>
        public void MoveToHome()
        {
            // Blocks on the result's wait handle for at most 5000 ms and then returns whether or
            // not homing has finished. A timeout is not reported to the caller.
            IAsyncResult asyncResult = MoveToHomeAsync();
            // Handle can be null if motion is blocked
            //  -or- axis is not in a state to operate
            // This would be a potential error to check ...
            if (asyncResult != null)
            {
                asyncResult.AsyncWaitHandle.WaitOne(5000, false);
            }
        }

        /// <summary>
        /// Asynchronously moves the axis to the home position.  May throw an exception if a move is in progress
        /// and can't be aborted / interrupted.  This method will fail to execute (typically
        /// with a .Net exception ObjectDisposedException, AxisAsyncResult has disposed) if MotionBlocked
        /// line goes high during execution.  This state is set by the Motion controller when
        /// the system is blocked from movement, i.e. during power-off, E-Stop, etc., see the MotionBlocked
        /// property for more information.
        /// </summary>
        public IAsyncResult MoveToHomeAsync()
        {
            return MoveToHomeAsync(null);
        }

        /// <summary>
        /// Asynchronously moves the axis to the home position.
        /// </summary>
        public IAsyncResult MoveToHomeAsync(AsyncCallback callback)
        {
            // MovingToHome is raised before the busy check, so handlers run, and may cancel, even
            // for a call that then throws because a move is already in progress.
            AxisAsyncResult asyncResult =
                new AxisAsyncResult(callback, this);

            // Find abort sequence
            MovingToHomeEventArgs movingToHomeArgs = new MovingToHomeEventArgs();

            OnBeforeMoveToHome(movingToHomeArgs);

            if (!movingToHomeArgs.Cancel)
            {
                // Perform Move to home
                ThreadStart moveToHomeDelegate = () =>
                {
                    Console.WriteLine("Starting move to home for axis " + label);
                    // This 100 ms pause is the only window in which Halt can abort homing. The
                    // abort event is tested once, right after it.
                    Thread.Sleep(100);   // simulate that the move doesn't happen instantaneously
                    if (abortMoveEvent.WaitOne(0, false))
                    {
                        Console.WriteLine("Move to home aborted for axis " + label);
                        // On abort, moveDoneEvent is set so a new move may start. isHomed and the
                        // position are left as they were, asyncResult is completed as aborted, and
                        // this thread raises no Moved; Halt raises its own.
                        moveDoneEvent.Set();
                        moveThread = null;
                        asyncResult.MoveResult = new MovedEventArgs(
                            CommandedPosition, motorPositionUnit, true, false);
                        asyncResult.SyncProcess(false);
                    }
                    else
                    {
                        // Homing takes no time beyond the pause. IsMoving goes true and then false
                        // at once, raising Moving and NotMoving back to back, and isHoming is true
                        // only between these lines.
                        isHoming = true;
                        IsMoving = true;
                        IsMoving = false;
                        isHoming = false;
                        isHomed = true;
                        Console.WriteLine("Move to home done for axis " + label + " -- raising events");
                        // moveDoneEvent is set before the position is zeroed and the events are
                        // raised. Another move can therefore be accepted while this thread is
                        // still raising PositionChanged and Moved.
                        moveDoneEvent.Set();
                        moveThread = null;

                        // simulate zero position after homing
                        currentPosition = 0.0;
                        // fire position event(s)
                        OnPositionChange(new PositionChangedEventArgs(currentPosition, PositionUnit));

                        // Homing always lands at 0. isHomed is already true, so CommandedPosition
                        // reads 0 here and Moved reports it in motor units.
                        MovedEventArgs movedArgs = new MovedEventArgs(
                            CommandedPosition, motorPositionUnit);

                        // Raise event
                        OnAfterMove(movedArgs);

                        asyncResult.MoveResult = movedArgs;
                        // The result is completed last, after all events. This worker path passes
                        // false, while the cancel and unhomed paths pass true.
                        asyncResult.SyncProcess(false);
                    }
                };

                // Check if the axis is already moving
                if (!moveDoneEvent.WaitOne(0, false))
                {
                    // A zero-timeout WaitOne only tests the event; if it is unsignalled, a worker
                    // is still running. A second home or move is then refused with MotionException
                    // rather than queued or used to abort the running one.
                    Console.WriteLine("Axis " + label + " is already moving");
                    throw new MotionException("A move is already in progress");
                }

                // Reset the move done event
                moveDoneEvent.Reset();
                // Reset the abort move event
                abortMoveEvent.Reset();

                // Start new thread.
                moveThread = new Thread(moveToHomeDelegate);
                // A background thread, so a home still pending does not keep the process alive at
                // exit.
                moveThread.Name = "Mock move to home thread";
                moveThread.IsBackground = true;
                moveThread.Start();
            }
            else
            {
                // Raise event
                MovedEventArgs movedArgs = new MovedEventArgs(
                    CommandedPosition, motorPositionUnit, movingToHomeArgs.Cancel, false);
                // Cancelled path: Moved carries the cancel flag and the current commanded
                // position, which is NaN if the axis is unhomed and absolute position is not
                // allowed. It is raised before any handler-supplied exception is thrown, so Moved
                // listeners hear about the cancellation even when the caller gets an exception.
                OnAfterMove(movedArgs);

                asyncResult.MoveResult = movedArgs;
                // Synchronously Done
                asyncResult.SyncProcess(true);

                if (movingToHomeArgs.Exception != null)
                {
                    throw movingToHomeArgs.Exception;
                }
            }

            // Every path returns the same result object. On the threaded path, the worker
            // completes it later.
            return asyncResult;
        }

        /// <summary>
        /// Moves axis at physical position 'position'.
        /// This method does not throw in the case that an error occurrs if the
        /// aspect's MotionBlocked property is false.  Asynchronous homing also checks the
        /// aspect's MotionBlocked property, so during a current axis move an exception is possible.
        /// 
        /// <para>If a move is in progress, it will be aborted.</para>
        /// </summary>
        /// <param name="position">Position.</param>
        public void Move(double position)
        {
            // The log strings are built only when debug logging is enabled.
            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " +
                    id.ToString(numberFormatInfo) +
                    " Move: " + position.ToString(numberFormatInfo));
            }

            // Same pattern as MoveToHome: waits at most 5000 ms and returns without any report if
            // the move has not completed by then.
            IAsyncResult asyncResult = MoveAsync(position);
            // Handle can be null if motion is blocked
            // This would be a potential error to check ...
            if (asyncResult != null)
            {
                asyncResult.AsyncWaitHandle.WaitOne(5000, false);
            }
        }

        /// <summary>
        /// Moves axis to position 'position' specified
        /// in position unit 'unit'.
        /// </summary> 
        public void Move(double position, Unit unit)
        {
            // The value is converted into motor units before MoveMode is applied. In Relative mode
            // the converted value is an offset; in Absolute mode it is a target.
            position = ConvertPosition(position,
                unit, motorPositionUnit);

            Move(position);
        }

        /// <summary>
        /// Asynchronously moves axis at physical position 'position'.
        /// This method will fail to execute (typically with a .Net exception ObjectDisposedException, 
        /// AxisAsyncResult has disposed) if MotionBlocked line goes high during execution.  
        /// This state is set by the Motion controller when the system is blocked from movement, i.e. 
        /// during power-off, E-Stop, etc., see the MotionBlocked for more information.
        /// </summary>
        /// <param name="position">Position.</param>
        public IAsyncResult MoveAsync(double position)
        {
            return MoveAsync(position, null);
        }

        /// <summary>
        /// Asynchronously moves the axis to the specified position and executes the callback
        /// on completion.  This method will fail to execute (typically with a .Net exception 
        /// ObjectDisposedException, AxisAsyncResult has disposed) if MotionBlocked
        /// line goes high during execution.  This state is set by the Motion controller when
        /// the system is blocked from movement, i.e. when during power-off, E-Stop, etc., see the 
        /// MotionBlocked property for more information.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="callback">The callback.</param>
        public IAsyncResult MoveAsync(double position, AsyncCallback callback)
        {
            AxisAsyncResult asyncResult =
                new AxisAsyncResult(callback, this);

            if (log.IsDebugEnabled)
            {
                log.Debug("ID: " +
                    id.ToString(numberFormatInfo) +
                    " MoveAsync: " + position.ToString(numberFormatInfo));
            }

            // Absolute mode: the destination is the argument, and the distance is measured from
            // CommandedPosition; at 5, an argument of 2 gives destination 2 and distance -3.
            // Relative mode: at 5, an argument of 2 gives destination 7 and distance 2. Before
            // homing CommandedPosition is usually NaN, so the absolute distance or the relative
            // destination becomes NaN.
            double destination;
            double requestedDistance;
            if (MoveMode == AxisMoveMode.Absolute)
            {
                destination = position;
                requestedDistance = destination - this.CommandedPosition;
            }
            else
            {
                destination = CommandedPosition + position;
                requestedDistance = position;
            }

            // Find abort sequence
            MovingToPositionEventArgs movingArgs =
                new MovingToPositionEventArgs(destination,
                requestedDistance, motorPositionUnit);

            // MovingToPosition handlers see the destination and distance and may cancel. This runs
            // before the homed and busy checks.
            OnBeforeMove(movingArgs);

            if (!movingArgs.Cancel)
            {
                // An unhomed axis does not move, even when AllowAbsolutePositionBeforeHome is
                // true. Moved is raised with NaN and the result completes synchronously, with no
                // exception.
                if (!isHomed)
                {
                    MovedEventArgs movedArgs = new MovedEventArgs(
                        double.NaN, motorPositionUnit, false, false);

                    // Raise event
                    OnAfterMove(movedArgs);

                    asyncResult.MoveResult = movedArgs;
                    // Synchronously done
                    asyncResult.SyncProcess(true);
                }
                else
                {
                    // Perform move
                    ThreadStart moveDelegate = () =>
                    {
                        Console.WriteLine("Start move to " + destination +
                                          " " + PositionUnit + " for axis " + label);
                        // Unlike homing, IsMoving is raised before the pause, so listeners see
                        // Moving about 100 ms before the position jumps.
                        IsMoving = true;
                        Thread.Sleep(100); // simulate that the move doesn't happen instantaneously

                        // This single test is the only abort point. A Halt that arrives after it
                        // does not stop the position update.
                        if (abortMoveEvent.WaitOne(0, false))
                        {
                            Console.WriteLine("Move to " + destination +
                                              " " + PositionUnit + " aborted for axis " + label);
                            // Aborted: the position is unchanged and asyncResult is completed as
                            // aborted. Halt has already raised Moved with the cancel flag.
                            moveDoneEvent.Set();
                            moveThread = null;
                            IsMoving = false;
                            asyncResult.MoveResult = new MovedEventArgs(
                                CommandedPosition, motorPositionUnit, true, false);
                            asyncResult.SyncProcess(false);
                        }
                        else
                        {
                            // The position jumps straight to the destination, without regard to
                            // limits, velocity or acceleration.
                            currentPosition = destination;
                            Console.WriteLine("Move to " + destination +
                                              " " + PositionUnit + " done for axis " + label +
                                              " -- raising events");
                            // As in homing, moveDoneEvent is set and moveThread is cleared before
                            // the events fire. IsMoving is cleared before PositionChanged, so
                            // NotMoving comes before PositionChanged and Moved.
                            moveDoneEvent.Set();
                            moveThread = null;
                            IsMoving = false;
                            OnPositionChange(new PositionChangedEventArgs(CommandedPosition, PositionUnit));

                            MovedEventArgs movedArgs = new MovedEventArgs(
                                CommandedPosition, motorPositionUnit, false, false);

                            // Raise event
                            OnAfterMove(movedArgs);

                            asyncResult.MoveResult = movedArgs;
                            asyncResult.SyncProcess(false);
                        }
                    };

                    // Check if the axis is already moving
                    if (!moveDoneEvent.WaitOne(0, false))
                    {
                        // This busy check runs after MovingToPosition was raised. A refused move
                        // throws, and the running move continues undisturbed.
                        Console.WriteLine("Axis " + label + " is already moving");
                        throw new MotionException("A move is already in progress");
                    }

                    // Reset the move done event
                    moveDoneEvent.Reset();
                    // Reset the abort move event
                    abortMoveEvent.Reset();

                    // Start new thread.
                    moveThread = new Thread(moveDelegate);
                    // A background thread, so a pending move does not keep the process alive at
                    // exit.
                    moveThread.Name = "Mock move thread";
                    moveThread.IsBackground = true;
                    moveThread.Start();
                }
            }
            else
            {
                MovedEventArgs movedArgs;
                // When cancelled, the reported position depends only on isHomed: a homed axis
                // gives CommandedPosition, otherwise NaN.
                if (isHomed)
                {
                    movedArgs = new MovedEventArgs(CommandedPosition,
                        motorPositionUnit, movingArgs.Cancel, false);
                }
                else
                {
                    movedArgs = new MovedEventArgs(
                        double.NaN, motorPositionUnit, movingArgs.Cancel, false);
                }

                // Raise event
                OnAfterMove(movedArgs);

                asyncResult.MoveResult = movedArgs;
                // Synchronously done
                asyncResult.SyncProcess(true);

                // An exception placed on the args by a handler is rethrown only after Moved has
                // been raised and the result completed.
                if (movingArgs.Exception != null)
                {
                    throw movingArgs.Exception;
                }
            }

            return asyncResult;
        }

        /// <summary>
        /// Asynchronously moves the axis to the specified position in the specified position unit.
        /// This method will fail to execute (typically with a .Net exception ObjectDisposedException, 
        /// AxisAsyncResult has disposed) if a stop state is
        /// encountered going high during execution (axis in limit, motion blocked (E-Stop), etc.)
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="unit">The unit.</param>
        public IAsyncResult MoveAsync(double position, Unit unit)
        {
            return MoveAsync(position, unit, null);
        }

        /// <summary>
        /// Asynchronously moves the axis to the specified position in the specified 
        /// position unit and executes the callback.  This method will fail to execute 
        /// (typically with a .Net exception ObjectDisposedException, AxisAsyncResult 
        /// has disposed) if a stop state is encountered going high during execution 
        /// (axis in limit, motion blocked (E-Stop), etc.)
        /// </summary>
        /// <param name="position"></param>
        /// <param name="unit"></param>
        /// <param name="callback">Callback / change notifier</param>
        public IAsyncResult MoveAsync(double position, Unit unit, AsyncCallback callback)
        {
            // Converts the position from the given unit into motor units before MoveMode is
            // applied.
            position = ConvertPosition(position,
                unit, motorPositionUnit);

            return MoveAsync(position, callback);
        }

        /// <summary>
        /// Halts any movement.
        /// </summary>
        public void Halt()
        {
            // Stops the drift ticks but keeps the timer object; MoveAtVelocity later reuses or
            // replaces it.
            if (velocityTimer != null)
            {
                velocityTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            // moveThread is non-null only until the worker finishes, so only a move or home in
            // progress is asked to abort. Moved is raised here with the cancel flag and the raw
            // currentPosition, which is reported even before homing.
            if (moveThread != null)
            {
                // Make the move thread exit
                abortMoveEvent.Set();

                // Raise event
                OnAfterMove(new MovedEventArgs(
                    currentPosition, PositionUnit, true, false));
            }
        }

        /// <summary>
        /// Gets the position decimal precision based on given unit.
        /// </summary>
        /// <param name="unit">The unit for the position's decimal precision being asked.</param>
        /// <returns>The decimal precision.</returns>
        public int GetPositionDecimalPrecision(Unit unit)
        {
            // Converts one of the given unit into motor units and returns the ceiling of its
            // base-10 logarithm, with 0 as the floor. If one unit is 1000 counts, log10 is 3 and
            // the result is 3. For 1500 counts, log10 is about 3.18, so the result is 4. For 0.5
            // counts the log is negative, so the result is 0.
            int ret = 0;
            MotorPositionConverter converter = PositionConverter;
            double x = 1;
            try
            {
                x = converter.ConvertFromBaseUnit(
                    converter.ConvertToBaseUnit(1, unit), motorPositionUnit);
            }
            finally
            {
                // The finally block runs even when a conversion throws; x is then still 1, ret
                // stays 0 and the exception propagates anyway. A NaN, zero or negative x also
                // fails logX > 0 and leaves 0.
                double logX = Math.Log10(x);
                if (logX > 0)
                {
                    ret = (int)Math.Ceiling(logX);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the velocity decimal precision based on given unit.
        /// </summary>
        /// <param name="unit">The unit for the velocity's decimal precision being asked.</param>
        /// <returns>The decimal precision.</returns>
        public int GetVelocityDecimalPrecision(Unit unit)
        {
            // Same calculation for velocity units: at 250 motor units per second per given unit,
            // log10 is about 2.4 and the result is 3.
            int ret = 0;
            MotorVelocityConverter converter = VelocityConverter;
            double x = 1;
            try
            {
                x = converter.ConvertFromBaseUnit(
                    converter.ConvertToBaseUnit(1, unit), motorVelocityUnit);
            }
            finally
            {
                double logX = Math.Log10(x);
                if (logX > 0)
                {
                    ret = (int)Math.Ceiling(logX);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the acceleration decimal precision based on given unit.
        /// </summary>
        /// <param name="unit">The unit for the acceleration's decimal precision being asked.</param>
        /// <returns>The decimal precision.</returns>
        public int GetAccelerationDecimalPrecision(Unit unit)
        {
            // Same calculation for acceleration units: 100 motor units per given unit gives log10
            // of 2 and a precision of 2.
            int ret = 0;
            MotorAccelerationConverter converter = AccelerationConverter;
            double x = 1;
            try
            {
                x = converter.ConvertFromBaseUnit(
                    converter.ConvertToBaseUnit(1, unit), motorAccelerationUnit);
            }
            finally
            {
                double logX = Math.Log10(x);
                if (logX > 0)
                {
                    ret = (int)Math.Ceiling(logX);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the actual position in the specified position unit.
        /// </summary>
        public double GetActualPositionInUnit(Unit unit)
        {
            // ActualPosition is NaN before homing unless absolute position is allowed, and that
            // NaN is what gets converted.
            return ConvertPosition(ActualPosition, motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the commanded position in the specified position unit.
        /// </summary>
        public double GetCommandedPositionInUnit(Unit unit)
        {
            return ConvertPosition(CommandedPosition, motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the positive position limit in the specified position unit.
        /// </summary>
        /// <param name="unit">The unit of measure to return the positive limit.</param>
        /// <returns>The positive position limit.</returns>
        public double GetPositionUpperLimitInUnit(Unit unit)
        {
            // The limits are stored in motor units and converted on every call through the shared
            // position UnitNumber.
            return ConvertPosition(PositionUpperLimit, motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the negative position limit in the specified position unit.
        /// </summary>
        /// <param name="unit">The unit of measure to return the negative limit.</param>
        /// <returns>The negative position limit.</returns>
        public double GetPositionLowerLimitInUnit(Unit unit)
        {
            return ConvertPosition(PositionLowerLimit, motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the axis velocity in the specified velocity unit.
        /// </summary>
        public double GetVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(Velocity,
                motorVelocityUnit, unit);
        }

        /// <summary>
        /// Sets the axis velocity from the specified value in the specified unit.
        /// </summary>
        public void SetVelocity(double value, Unit unit)
        {
            // The Velocity setter's range check runs on the converted value, so it applies in
            // motor units.
            Velocity = ConvertVelocity(value,
                unit, motorVelocityUnit);
        }

        /// <summary>
        /// Gets the maximum axis velocity in the specified velocity unit.
        /// </summary>
        public double GetMaxVelocityInUnit(Unit unit)
        {
            // Reading MaxVelocity may fill the effective value from the hardware limit as a side
            // effect.
            return ConvertVelocity(MaxVelocity,
                motorVelocityUnit, unit);
        }

        /// <summary>
        /// Sets the maximum axis velocity from the specified value in
        /// the specified unit.
        /// </summary>
        public void SetMaxVelocity(double value, Unit unit)
        {
            // Conversion comes first. The MaxVelocity setter's positivity check and its clamp,
            // applied only when initialized, then act on the motor-unit value.
            MaxVelocity = ConvertVelocity(value,
                unit, motorVelocityUnit);
        }

        /// <summary>
        /// Gets the axis default velocity in the specified velocity unit.
        /// </summary>
        public double GetDefaultVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(DefaultVelocity,
                motorVelocityUnit, unit);
        }

        /// <summary>
        /// Gets the axis acceleration in the specified acceleration unit.
        /// </summary>
        public double GetAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(Acceleration,
                motorAccelerationUnit, unit);
        }

        /// <summary>
        /// Sets the axis acceleration from the specified value in the
        /// specified unit.
        /// </summary>
        public void SetAcceleration(double value, Unit unit)
        {
            // As with velocity, the conversion happens first and the Acceleration range check
            // applies to the motor-unit result.
            Acceleration = ConvertAcceleration(value,
                unit, motorAccelerationUnit);
        }

        /// <summary>
        /// Gets the maximum axis acceleration in the specified acceleration
        /// unit.
        /// </summary>
        public double GetMaxAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(MaxAcceleration,
                motorAccelerationUnit, unit);
        }

        /// <summary>
        /// Sets the maximum axis acceleration from the specified value in
        /// the specified unit.
        /// </summary>
        public void SetMaxAcceleration(double value, Unit unit)
        {
            MaxAcceleration = ConvertAcceleration(value,
                unit, motorAccelerationUnit);
        }

        /// <summary>
        /// Gets the axis default acceleration in the specified acceleration
        /// unit.
        /// </summary>
        public double GetDefaultAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(DefaultAcceleration,
                motorAccelerationUnit, unit);
        }

        #endregion

        #region X_AXIS IAxisEvents Members

        /// <summary>
        /// Fired when the axis public position changed.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Fired when the axis position error is changed.
        /// </summary>
        public event EventHandler<PositionErrorChangedEventArgs>
            PositionErrorChanged;

        /// <summary>
        /// Fired when the axis status is changed.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs>
            StatusChanged;

        /// <summary>
        /// Fired when the axis velocity is changed.
        /// </summary>
        public event EventHandler<VelocityChangedEventArgs>
            VelocityChanged;

        /// <summary>
        /// Occurs when the axis is about to start moving to the
        /// specified position.
        /// </summary>
        public event EventHandler<MovingToPositionEventArgs> MovingToPosition;

        /// <summary>
        /// Occurs when the axis is about to move to the home position.
        /// </summary>
        public event EventHandler<MovingToHomeEventArgs> MovingToHome;

        /// <summary>
        /// Occurs when the axis has moved (asynchronously).
        /// </summary>
        public event EventHandler<MovedEventArgs> Moved;

        /// <summary>
        /// Occurs when the error mapping on the axis has been enabled or disabled.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances")]
        public event EventHandler<ValueChangedEventArgs<bool>>
            ErrorMappingEnabledChanged;

        /// <summary>
        /// Occurs when the error mapping on the axis has changed activity state (active or not active).
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances")]
        public event EventHandler<ValueChangedEventArgs<bool>>
            ErrorMappingActiveChanged;

        /// <summary>
        /// Occurs when the axis is about to move.
        /// </summary>
        public event EventHandler Moving;

        /// <summary>
        /// Raised from whichever thread changes IsMoving: a move or home worker, or the thread that
        /// calls MoveAtVelocity.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "OnMoving")]
        protected virtual void OnMoving(EventArgs e)
        {
            if (Moving != null)
            {
                Moving(this, e);
            }
        }

        /// <summary>
        /// Occurs when axis that was moving, has stopped.
        /// </summary>
        public event EventHandler NotMoving;

        /// <summary>
        /// Raised from the same threads. After a completed move it fires before PositionChanged and
        /// Moved.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "OnNotMoving")]
        protected virtual void OnNotMoving(EventArgs e)
        {
            if (NotMoving != null)
            {
                NotMoving(this, e);
            }
        }

        /// <summary>
        /// Occurs when the axis is about to be initialized.
        /// </summary>
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// Raises the <see cref="InitializeConfirmation" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.InitializeConfirmationEventArgs" /> instance containing the event data.</param>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if (InitializeConfirmation != null)
            {
                InitializeConfirmation(this, e);
            }
        }
        #endregion

        #region X_AXIS IUnitConverter Members

        /// <summary>
        /// Gets the physical position unit.
        /// </summary>
        public Unit PhysicalPositionUnit
        {
            // These physical unit and scalar properties return the values fixed at construction,
            // which default to cPhysicalUnit with a scalar of 1.0.
            get { return physicalPositionUnit; }
        }

        /// <summary>
        /// Gets the physical velocity unit.
        /// </summary>
        public Unit PhysicalVelocityUnit
        {
            get { return physicalVelocityUnit; }
        }

        /// <summary>
        /// Gets the physical acceleration unit.
        /// </summary>
        public Unit PhysicalAccelerationUnit
        {
            get { return physicalAccelerationUnit; }
        }

        /// <summary>
        /// Gets the physical position unit scalar.
        /// </summary>
        public double PhysicalPositionUnitScalar
        {
            get { return physicalPositionUnitScalar; }
        }

        /// <summary>
        /// Gets the physical velocity unit scalar.
        /// </summary>
        public double PhysicalVelocityUnitScalar
        {
            get { return physicalVelocityUnitScalar; }
        }

        /// <summary>
        /// Gets the physical acceleration unit scalar.
        /// </summary>
        public double PhysicalAccelerationUnitScalar
        {
            get { return physicalAccelerationUnitScalar; }
        }

        #endregion

        /// <summary>
        /// The same collection instance for the axis's lifetime. Systems added before Initialize
        /// are initialized by it; those added afterwards are not.
        /// </summary>
        public AxisCoordinateSystemCollection CoordinateSystems
        {
            get { return coordinateSystems; }
        }

        /// <summary>
        /// Occurs when a fault is set.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Compatible with .NET 2.0.")]
        public event EventHandler<FaultEventArgs> Fault;

        /// <summary>
        /// Occurs when the fault is cleared.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Compatible with .NET 2.0.")]
        public event EventHandler<FaultEventArgs> FaultCleared;

        #region Event helpers

        /// <summary>
        /// Called when absolute position changes.
        /// </summary>
        /// <param name="e">The <see cref="PositionChangedEventArgs"/> instance containing the event data.</param>
        protected void OnPositionChange(PositionChangedEventArgs e)
        {
            // Runs on the thread that changed the position, which may be a move or home worker or
            // the drift timer's pool thread. Handlers therefore cannot assume they run on the
            // caller's thread.
            if (PositionChanged != null)
            {
                PositionChanged(this, e);
            }
        }


        /// <summary>
        /// Called when velocity has changed.
        /// </summary>
        /// <param name="e">The <see cref="VelocityChangedEventArgs"/> instance containing the event data.</param>
        protected void OnVelocityChanged(VelocityChangedEventArgs e)
        {
            if (VelocityChanged != null)
            {
                VelocityChanged(this, e);
            }
        }
        #endregion Event helpers

        /// <summary>
        /// Releases managed and unmanaged resources used by the <see cref="MockAxis"/>.
        /// </summary>
        public void Dispose()
        {
            // The virtual overload does the work, and finalization is suppressed after it.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources held by the <see cref="MockAxis"/>.
        /// An overridden version of the this method is recommended
        /// if unmanaged resources are to be released or any other cleanup
        /// taken care of that should refrain from garbage collection because
        /// the object is in use or somehow else has gained a reference to the object.
        /// </summary>
        protected virtual void Dispose(bool disposeOfManagedResources)
        {
            if (log.IsTraceEnabled)
            {
                log.Trace("Dispose: " + disposeOfManagedResources.ToString());
            }

            // isDisposed makes repeated calls do nothing beyond writing a trace line.
            if (!isDisposed)
            {
                if (log.IsTraceEnabled)
                {
                    log.Trace("Resources not disposed.");
                }

                if (disposeOfManagedResources)
                {
                    /* Free managed resources. */
                    if (log.IsTraceEnabled)
                    {
                        log.Trace("Disposing of managed resources.");
                    }

                    // Abort the move and wait for its worker to stop using the events
                    abortMoveEvent.Set();
                    moveDoneEvent.WaitOne();
                    abortMoveEvent.Close();
                    // Make the move have been done for the dispose
                    moveDoneEvent.Close();

                    // Each UnitNumber is disposed only if a conversion created it, and the field
                    // is then nulled. A conversion after Dispose would create a new one.
                    if (positionUnitNumber != null)
                    {
                        positionUnitNumber.Dispose();
                        positionUnitNumber = null;
                    }

                    if (velocityUnitNumber != null)
                    {
                        velocityUnitNumber.Dispose();
                        velocityUnitNumber = null;
                    }

                    if (accelerationUnitNumber != null)
                    {
                        accelerationUnitNumber.Dispose();
                        accelerationUnitNumber = null;
                    }

                    // The drift timer is disposed, but the field keeps its reference.
                    if (velocityTimer != null)
                    {
                        velocityTimer.Dispose();
                    }
                }

                /* Free unmanaged resources if there are any. */
                if (log.IsTraceEnabled)
                {
                    log.Trace("Disposing of unmanaged resources.");
                }

                isDisposed = true;
            }
            else if (log.IsTraceEnabled)
            {
                log.Trace("Resources already disposed.");
            }
        }

        public bool IsHoming
        {
            // True only for the moment between two statements in the homing worker, so polling
            // will rarely see it set.
            get { return isHoming; }
        }

        /// <summary>
        /// Raises the <see cref="E:Movingto" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.MovingToPositionEventArgs" /> object containing the event data.</param>
        protected void OnBeforeMove(MovingToPositionEventArgs e)
        {
            // Handlers run synchronously on the caller's thread before any state changes. They can
            // set Cancel or Exception on the args, and MoveAsync reads both afterwards.
            if (MovingToPosition != null)
            {
                MovingToPosition(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MovingtoHome" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.MovingToHomeEventArgs" /> object containing the event data.</param>
        protected void OnBeforeMoveToHome(MovingToHomeEventArgs e)
        {
            // Same contract for homing: handlers run synchronously, and MoveToHomeAsync then reads
            // Cancel and Exception from the args.
            if (MovingToHome != null)
            {
                MovingToHome(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Move" /> event.
        /// </summary>
        /// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.MovedEventArgs" /> object containing the event data.</param>
        protected void OnAfterMove(MovedEventArgs e)
        {
            // Raised on worker completion, on the synchronous cancel and unhomed paths, and by
            // Halt. The worker's abort path raises none of its own and relies on Halt's.
            if (Moved != null)
            {
                Moved(this, e);
            }
        }

        /// <summary>
        /// One UnitNumber per quantity is created from its converter on first use and then reused.
        /// Each call stores the value in the source unit and reads it back in the target unit, so
        /// the instance keeps the last converted value between calls, and callers on different
        /// threads share it.
        /// </summary>
        private double ConvertPosition(double position,
            Unit fromUnit, Unit toUnit)
        {
            if (positionUnitNumber == null)
            {
                positionUnitNumber = new UnitNumber(PositionConverter);
            }

            positionUnitNumber.SetValue(position, fromUnit);
            return positionUnitNumber.GetValue(toUnit);
        }

        /// <summary>
        /// Same caching and store-then-read pattern as ConvertPosition, using the velocity
        /// converter.
        /// </summary>
        private double ConvertVelocity(double velocity,
            Unit fromUnit, Unit toUnit)
        {
            if (velocityUnitNumber == null)
            {
                velocityUnitNumber = new UnitNumber(VelocityConverter);
            }

            velocityUnitNumber.SetValue(velocity, fromUnit);
            return velocityUnitNumber.GetValue(toUnit);
        }

        /// <summary>
        /// Same pattern again, using the acceleration converter.
        /// </summary>
        private double ConvertAcceleration(double acceleration,
            Unit fromUnit, Unit toUnit)
        {
            if (accelerationUnitNumber == null)
            {
                accelerationUnitNumber = new UnitNumber(AccelerationConverter);
            }

            accelerationUnitNumber.SetValue(acceleration, fromUnit);
            return accelerationUnitNumber.GetValue(toUnit);
        }

        /// <summary>
        /// Implemented for interface compatibility
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two axes are equal when their runtime types are identical and both the id and the
            // label match, so a subclass instance never equals a plain MockAxis. Axes built
            // without an id all get int.MaxValue and differ only by label.
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }

            MockAxis other = (MockAxis)obj;

            return this.id.Equals(other.id) && this.idString.Equals(other.idString);
        }

        /// <summary>
        /// implemented for interface compatibility
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes only the id. Equal axes share an id, so equal objects hash alike, and all
            // axes built without an id share one hash value.
            return id.GetHashCode();
        }

        #region PrivateMembers

        /// <summary>
        /// Holds the enum's default until Initialize assigns Initialized.
        /// </summary>
        private HardwareDeviceState hardwareDeviceState;
        private bool isDisposed;
        private readonly NumberFormatInfo numberFormatInfo;
        private readonly int id;
        private readonly string idString;
        private readonly string label;

        // Position
        private double currentPosition;
        /// <summary>
        /// Set by the homing worker and never cleared. It gates MoveAsync and what ActualPosition
        /// reports.
        /// </summary>
        private bool isHomed;
        private bool isHoming;
        private bool isMoving;
        /// <summary>
        /// Stored in motor units; both are 0 unless a limit constructor or the setters change them.
        /// </summary>
        private double posUpperLimit;
        private double posLowerLimit;

        // Velocity
        private double currentVelocity;
        /// <summary>
        /// Hardware maxima, 1 by default. They bound Velocity, Acceleration and MoveAtVelocity, and
        /// the clamp on user maxima.
        /// </summary>
        private readonly double maxVelocity;

        // Acceleration
        private double currentAcceleration;
        private readonly double maxAcceleration;

        // Intrinsic Units
        private readonly Unit motorPositionUnit;
        private readonly Unit motorVelocityUnit;
        private readonly Unit motorAccelerationUnit;

        // Physical Units
        private readonly Unit physicalPositionUnit;
        private readonly Unit physicalVelocityUnit;
        private readonly Unit physicalAccelerationUnit;
        private readonly double physicalPositionUnitScalar;
        private readonly double physicalVelocityUnitScalar;
        private readonly double physicalAccelerationUnitScalar;

        // UnitNumber
        private UnitNumber positionUnitNumber;
        private UnitNumber velocityUnitNumber;
        private UnitNumber accelerationUnitNumber;
        /// <summary>
        /// NaN until set or first read. The effective value is the user value, clamped to the
        /// hardware maximum if the axis was initialized when the value was set.
        /// </summary>
        private double userMaxVelocity;
        private double effectiveMaxVelocity;
        private double userMaxAcceleration;
        private double effectiveMaxAcceleration;

        // Coordinate Systems
        private readonly AxisCoordinateSystemCollection coordinateSystems;

        private AxisMoveMode moveMode;
        /// <summary>
        /// False by default. It only changes what ActualPosition reports, not whether MoveAsync
        /// will run.
        /// </summary>
        private bool allowAbsolutePositionBeforeHome;

        private readonly ManualResetEvent moveDoneEvent;

        private bool errorMappingEnabled;

        private readonly ManualResetEvent abortMoveEvent;
        /// <summary>
        /// The running move or home worker, which clears this field itself; Halt tests it to decide
        /// whether to abort and raise Moved.
        /// </summary>
        private Thread moveThread;

        private readonly List<Fault> faults;
        private ReadOnlyCollection<Fault> readonlyFaults;

        //Velocity Timer - Fake out some position change to test move to end
        private Timer velocityTimer;

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(MockAxis));
        #endregion PrivateMembers
    }
}
