/*
 * Wraps a DS402 drive as one motion axis. Public calls are range-checked, converted from caller
 * units into drive counts through the motor scalars, and handed to the current one of three state
 * objects (profile position, profile velocity, homing), switching state first where needed. Drive
 * notifications flow the other way: device events are scaled back to motor units and re-raised,
 * mode changes reported by the drive switch the current state, emergency messages reach all three
 * states, and error-tracker entries become a reference-counted fault list. Initialize must run
 * before any move; it registers the handlers, reads the homed flag and leaves the axis in the
 * profile velocity state, and Dispose removes those handlers again.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.DS402;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion.Can
{
    /// <summary>
    /// <para>
    /// Defines the axis used by the MotorController.
    /// </para>
    /// </summary>
    public class CanAxis : IAxis
    {
        #region Private Member Data
        /// <summary>
        /// Captured once per instance from the culture that is current at construction; it is used
        /// only to format the id and numbers in log messages.
        /// </summary>
        private NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

        /// <summary>
        /// Every read and write of the axis goes through this drive; it is internal so other types
        /// in this assembly can reach it. It is null only between the private constructor and the
        /// public constructor that assigns it, and that constructor rejects null.
        /// </summary>
        internal DS402Device ds402Device;

        private string label;
        /// <summary>
        /// Last profile velocity in drive counts. Every read of Velocity refreshes it from the
        /// drive, and the Velocity setter fills it before the value is sent.
        /// </summary>
        private double moveVelocity;
        /// <summary>
        /// Acceleration in drive counts, that is the caller value divided by
        /// motorAccelerationUnitScalar. Unlike velocity, this class keeps it only in this field and
        /// never reads it back from the drive.
        /// </summary>
        private double acceleration;

        /// <summary>
        /// Numeric id used in log and exception text; it is int.MaxValue until a public constructor
        /// assigns the caller's value.
        /// </summary>
        private int id;
        private string idString;
        private HardwareDeviceState hardwareDeviceState;
        private bool isDisposed;

        /// <summary>
        /// Last known homed flag. Only IsHomed, OnAfterMove and SetInitialOperatingState refresh
        /// it, and only while the homing state is current; a matching emergency message clears it.
        /// Outside the homing state it can therefore lag behind the drive.
        /// </summary>
        private bool cachedIsHomed;
        private double defaultVelocity;
        private double defaultAcceleration;
        /// <summary>
        /// Backing flag for IsMoving. Changes go through the property setter, so Moving or
        /// NotMoving is raised once per transition.
        /// </summary>
        private bool isMoving;

        /// <summary>
        /// Units in which the public position, velocity and acceleration values are expressed.
        /// Multiplying drive counts by the matching motor scalar gives a value in these units.
        /// </summary>
        private Unit motorPositionUnit;
        private Unit motorVelocityUnit;
        private Unit motorAccelerationUnit;

        /// <summary>
        /// Physical units and scalars feed only the three converters. A physical unit of Unit.NoUnits
        /// makes the converter fall back to the matching count unit with scalar 1.
        /// </summary>
        private Unit physicalPositionUnit;
        private Unit physicalVelocityUnit;
        private Unit physicalAccelerationUnit;

        /// <summary>
        /// Factor between drive counts and motor units: reads multiply by it and writes divide by
        /// it. With 0.001, a drive position of 12345 reads as 12.345, and a requested 2.5 becomes
        /// 2500 counts.
        /// </summary>
        private double motorPositionUnitScalar;
        private double motorVelocityUnitScalar;
        private double motorAccelerationUnitScalar;

        private double physicalPositionUnitScalar;
        private double physicalVelocityUnitScalar;
        private double physicalAccelerationUnitScalar;

        /// <summary>
        /// Built lazily by ConvertPosition, ConvertVelocity and ConvertAcceleration, then reused
        /// for every later conversion; Dispose releases them.
        /// </summary>
        private UnitNumber positionUnitNumber;
        private UnitNumber velocityUnitNumber;
        private UnitNumber accelerationUnitNumber;

        /// <summary>
        /// Ceilings set by the caller, in motor units. NaN means no ceiling, and MaxVelocity or
        /// MaxAcceleration then use the drive limit alone.
        /// </summary>
        private double userMaxVelocity;
        private double userMaxAcceleration;

        // event handler for axis position demand value
        private EventHandler<PositionDemandValueChangedEventArgs> positionDemandValueChangedEventHandler;

        // event handler for axis position error
        private EventHandler<PositionErrorValueChangedEventArgs> positionErrorValueChangedEventHandler;

        // event handler for axis velocity demand value
        private EventHandler<VelocityDemandValueChangedEventArgs> velocityDemandValueChangedEventHandler;

        // event handler for statusword changed event.
        private EventHandler<StatuswordChangedEventArgs> statuswordChangedEventHandler;

        // event handler for mode of operations that this axis supports.
        private EventHandler<ModeOfOperationChangedEventArgs> modeOfOperationChangedHandler;

        // event handlers for error conditions.
        private EventHandler<CanEmcyReceivedEventArgs> emergencyMessageHandler;
       
        /// <summary>
        /// Taken from the drive during Initialize. Its added, removed and cleared events drive the
        /// fault list.
        /// </summary>
        private ICanErrorTracker errorTracker;
        private EventHandler<CanErrorEventArgs> errorAddedHandler;
        private EventHandler<CanErrorEventArgs> errorRemovedHandler;
        private EventHandler errorsClearedHandler;

        // list of command fault on axis.
        private List<Fault> faults = new List<Fault>();
        /// <summary>
        /// Read-only view over faults, created on the first read of Faults. It wraps the same list,
        /// so later additions and removals show through it.
        /// </summary>
        private ReadOnlyCollection<Fault> readonlyFaults;

        // state classes to help keep the rules straight
        private CanAxisState state;

        // the state classes for the different modes of operation the axis supports
        private CanAxisState profilePositionState;
        /// <summary>
        /// The three state objects are created once in the constructor and reused. The field state
        /// always refers to one of them, or to null after Dispose, and ReferenceEquals comparisons
        /// against them decide whether a switch is needed.
        /// </summary>
        private CanAxisState profileVelocityState;
        private CanAxisState homingState;

        // Coordinate systems
        AxisCoordinateSystemCollection coordinateSystems;
        /// <summary>
        /// When true, ActualPosition and PositionChanged report values and absolute moves are
        /// accepted before homing. When false, ActualPosition reads NaN and PositionChanged is
        /// suppressed until the axis is homed.
        /// </summary>
        private bool allowAbsolutePositionBeforeHome = false;

        /// <summary>
        /// Only stored by ErrorMappingEnabled. ErrorMappingActive stays false regardless, because
        /// SupportsErrorMapping always returns false.
        /// </summary>
        private bool errorMappingEnabled;
        #endregion Private Member Data

        #region Events
        /// <summary>
        /// An event that clients can use to be notified whenever the
        /// position value of the axis changes.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// An event that clients can use to be notified whenever the
        /// position error of the axis changes.
        /// </summary>
        public event EventHandler<PositionErrorChangedEventArgs> PositionErrorChanged;

        /// <summary>
        /// An event that clients can use to be notified whenever the
        /// status word of the axis changes.
        /// </summary>
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// An event that clients can use to be notified whenever the
        /// velocity of the axis changes.
        /// </summary>
        public event EventHandler<VelocityChangedEventArgs> VelocityChanged;

        /// <summary>
        /// An event that clients can use to be notified whenever an axis is about to move to a position.
        /// </summary>
        public event EventHandler<MovingToPositionEventArgs> MovingToPosition;

        /// <summary>
        /// An event that clients can use to be notified whenever an axis is about to move to home.
        /// </summary>
        public event EventHandler<MovingToHomeEventArgs> MovingToHome;

        /// <summary>
        /// An event that clients can use to be notified whenever an axis has moved to a position
        /// via an asynchronous or synchronous call.
        /// </summary>
        public event EventHandler<MovedEventArgs> Moved;
        
        public event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingEnabledChanged;
        public event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingActiveChanged;

        public event EventHandler Moving;

        /// <summary>
        /// The delegate is copied into a local before the null check, so a handler removed on
        /// another thread between the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnMoving(EventArgs e)
        {
            EventHandler handler = Moving;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler NotMoving;

        protected virtual void OnNotMoving(EventArgs e)
        {
            EventHandler handler = NotMoving;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            EventHandler<InitializeConfirmationEventArgs> handler = InitializeConfirmation;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Private Property
        #endregion Private Property

        #region Public Property
        /// <summary>
        /// Unit.NoUnits when no physical unit was supplied at construction; in that case the
        /// converters fall back to counts.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "<Pending>")]
        public Unit PhysicalPositionUnit
        {
            get { return physicalPositionUnit; }
        }
        public Unit PhysicalVelocityUnit
        {
            get { return physicalVelocityUnit; }
        }
        public Unit PhysicalAccelerationUnit
        {
            get { return physicalAccelerationUnit; }
        }
        /// <summary>
        /// Physical scalars are always copied from the constructor arguments, even when the
        /// matching unit was Unit.NoUnits. They stay at 1.0 only when the plain constructor is used.
        /// </summary>
        public double PhysicalPositionUnitScalar
        {
            get { return physicalPositionUnitScalar; }
        }
        public double PhysicalVelocityUnitScalar
        {
            get { return physicalVelocityUnitScalar; }
        }
        public double PhysicalAccelerationUnitScalar
        {
            get { return physicalAccelerationUnitScalar; }
        }
        #endregion Public Property

        #region Internal Property
        /// <summary>
        /// Current state object, exposed inside the assembly so other types there can compare it
        /// with the named states below.
        /// </summary>
        internal CanAxisState CurrentState
        {
            get { return this.state; }
        }

        internal CanAxisState ProfilePositionState
        {
            get { return this.profilePositionState; }
        }

        internal CanAxisState ProfileVelocityState
        {
            get { return this.profileVelocityState; }
        }

        internal CanAxisState HomingState
        {
            get { return this.homingState; }
        }
        #endregion Internal Property

        #region Public Methods
        private static readonly ILog log = LogManager.GetLogger(typeof(CanAxis));

        /// <summary>
        /// Coordinate systems added here are initialized in collection order at the end of the
        /// first successful Initialize.
        /// </summary>
        public AxisCoordinateSystemCollection CoordinateSystems { get { return coordinateSystems; } }
        /// <summary>
        /// Read on every use, so changing it affects ActualPosition, PositionChanged and absolute
        /// moves from the next call on.
        /// </summary>
        public bool AllowAbsolutePositionBeforeHome { get { return allowAbsolutePositionBeforeHome; } set { allowAbsolutePositionBeforeHome = value; } }

        /// <summary>
        /// Constructor.
        /// </summary>
        private CanAxis()
        {
            // Base constructor shared by all public ones. It sets the motor units to counts, the
            // physical units to none, every scalar to 1 and both user limits to NaN, then builds
            // the handler delegates and the three states. The chaining constructor fills in the
            // drive, id and label afterwards.
            this.id = int.MaxValue;
            this.idString = "";
            this.label = string.Empty;
            this.ds402Device = null;

            this.motorPositionUnit = Unit.MotorCounts;
            this.motorVelocityUnit = Unit.MotorCountsPerSecond;
            this.motorAccelerationUnit = Unit.MotorCountsPerSec2;

            this.physicalPositionUnit = Unit.NoUnits;
            this.physicalVelocityUnit = Unit.NoUnits;
            this.physicalAccelerationUnit = Unit.NoUnits;

            this.physicalPositionUnitScalar = 1.0;
            this.physicalVelocityUnitScalar = 1.0;
            this.physicalAccelerationUnitScalar = 1.0;

            this.motorPositionUnitScalar = 1.0;
            this.motorVelocityUnitScalar = 1.0;
            this.motorAccelerationUnitScalar = 1.0;

            this.userMaxVelocity = double.NaN;
            this.userMaxAcceleration = double.NaN;

            // Each device handler is built once and kept in a field, so the same delegate instance
            // is added in RegisterForDS402Events and removed in UnregisterDS402Events.
            this.positionDemandValueChangedEventHandler = new EventHandler<PositionDemandValueChangedEventArgs>(ds402Device_PositionDemandValueChanged);
            this.positionErrorValueChangedEventHandler = new EventHandler<PositionErrorValueChangedEventArgs>(ds402Device_PositionErrorValueChanged);
            this.velocityDemandValueChangedEventHandler = new EventHandler<VelocityDemandValueChangedEventArgs>(ds402Device_VelocityDemandValueChanged);
            this.statuswordChangedEventHandler = new EventHandler<StatuswordChangedEventArgs>(ds402Device_StatuswordChanged);
            this.modeOfOperationChangedHandler = new EventHandler<ModeOfOperationChangedEventArgs>(ds402Device_ModeOfOperationChanged);
            this.emergencyMessageHandler = new EventHandler<CanEmcyReceivedEventArgs>(ds402Device_EmergencyMessage);

            this.errorAddedHandler = new EventHandler<CanErrorEventArgs>(OnErrorAdded);
            this.errorRemovedHandler = new EventHandler<CanErrorEventArgs>(OnErrorRemoved);
            this.errorsClearedHandler = new EventHandler(OnErrorsCleared);

            // The states are created while ds402Device is still null and the label is still empty,
            // so their constructors receive an axis that has no drive yet.
            this.CreateAxisStates();

            this.coordinateSystems = new AxisCoordinateSystemCollection();

            this.positionUnitNumber = null;
            this.velocityUnitNumber = null;
            this.accelerationUnitNumber = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="drive">DS402 drive device used by CanAxis.</param>
        /// <param name="label">Label of CanAxis.</param>
        /// <param name="id">The id of this axis.</param>
        public CanAxis(DS402Device drive, int id, string deviceSid, string label)
            : this()
        {
            if (log.IsDebugEnabled) { log.Debug("CanAxis(DS402Device drive, int id, string label) : this()"); }

            // Null is rejected here, after the private constructor has already run. Every later
            // member dereferences ds402Device without checking it.
            if (drive == null)
            {
                throw new ArgumentNullException("drive");
            }

            this.id = id;
            this.idString = deviceSid;
            this.label = label;

            this.ds402Device = drive;

            // Called on the drive once, at construction and before Initialize.
            this.ds402Device.RequireFullPdoProcessing();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="drive">DS402 drive device used by CanAxis.</param>
        /// <param name="label">Label of CanAxis.</param>
        /// <param name="physicalPositionUnit">Physical position unit.</param>
        /// <param name="physicalVelocityUnit">Physical velocity unit.</param>
        /// <param name="physicalAccelerationUnit">Physical acceleration unit.</param>
        /// <param name="id">The ID of this axis.</param>
        public CanAxis(DS402Device drive, int id, string deviceSid, string label, Unit physicalPositionUnit, double physicalPositionScalar, Unit physicalVelocityUnit, double physicalVelocityScalar, Unit physicalAccelerationUnit, double physicalAccelerationScalar)
            : this(drive, id, deviceSid, label)
        {

            if (log.IsDebugEnabled) { log.Debug("CanAxis(DS402Device drive, int id, string label, Unit physicalPositionUnit, double physicalPositionScalar, Unit physicalVelocityUnit, double physicalVelocityScalar, Unit physicalAccelerationUnit, double physicalAccelerationScalar) : this(drive, id, label)"); }

            // A physical unit of Unit.NoUnits keeps the default Unit.NoUnits, so the converters fall
            // back to counts; the three scalars below are copied in every case.
            if (physicalPositionUnit != Unit.NoUnits)
            {
                this.physicalPositionUnit = physicalPositionUnit;
            }

            if (physicalVelocityUnit != Unit.NoUnits)
            {
                this.physicalVelocityUnit = physicalVelocityUnit;
            }

            if (physicalAccelerationUnit != Unit.NoUnits)
            {
                this.physicalAccelerationUnit = physicalAccelerationUnit;
            }

            this.physicalPositionUnitScalar = physicalPositionScalar;
            this.physicalVelocityUnitScalar = physicalVelocityScalar;
            this.physicalAccelerationUnitScalar = physicalAccelerationScalar;
        }

        /// <summary>
        /// Assembly-internal variant that takes both motor and physical settings from one
        /// AxisUnitInfo. Each unit, motor or physical, replaces its default only when the info
        /// gives a unit other than Unit.NoUnits, while all six scalars are copied as given.
        /// </summary>
        internal CanAxis(DS402Device drive, int id, string idString, string label, AxisUnitInfo unitInfo)
            : this(drive, id, idString, label)
        {
            if (log.IsDebugEnabled) { log.Debug("CanAxis(DS402Device drive, int id, string label, AxisUnitInfo unitInfo) : this(drive, id, label)"); }

            if (unitInfo.MotorPositionUnit != Unit.NoUnits)
            {
                this.motorPositionUnit = unitInfo.MotorPositionUnit;
            }

            if (unitInfo.MotorVelocityUnit != Unit.NoUnits)
            {
                this.motorVelocityUnit = unitInfo.MotorVelocityUnit;
            }

            if (unitInfo.MotorAccelerationUnit != Unit.NoUnits)
            {
                this.motorAccelerationUnit = unitInfo.MotorAccelerationUnit;
            }

            if (unitInfo.PhysicalPositionUnit != Unit.NoUnits)
            {
                this.physicalPositionUnit = unitInfo.PhysicalPositionUnit;
            }

            if (unitInfo.PhysicalVelocityUnit != Unit.NoUnits)
            {
                this.physicalVelocityUnit = unitInfo.PhysicalVelocityUnit;
            }

            if (unitInfo.PhysicalAccelerationUnit != Unit.NoUnits)
            {
                this.physicalAccelerationUnit = unitInfo.PhysicalAccelerationUnit;
            }

            this.motorPositionUnitScalar = unitInfo.MotorPositionScalar;
            this.motorVelocityUnitScalar = unitInfo.MotorVelocityScalar;
            this.motorAccelerationUnitScalar = unitInfo.MotorAccelerationScalar;

            this.physicalPositionUnitScalar = unitInfo.PhysicalPositionScalar;
            this.physicalVelocityUnitScalar = unitInfo.PhysicalVelocityScalar;
            this.physicalAccelerationUnitScalar = unitInfo.PhysicalAccelerationScalar;
        }

        /// <summary>
        /// <para>
        /// IsInitialized property indicates whether the axis is initialized for
        /// operation.
        /// </para>
        /// </summary>
        public bool IsInitialized
        {
            // True once Initialize has set the flag. The flag goes back only if Initialize's setup
            // step throws; Dispose leaves it unchanged.
            get { return this.hardwareDeviceState == HardwareDeviceState.Initialized; }
        }

        /// <summary>
        /// Indicates the hardware device state of the motion axis.
        /// </summary>
        public HardwareDeviceState HardwareDeviceState
        {
            get { return this.hardwareDeviceState; }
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
        /// <para>
        /// Initialize operates by retrieving all relevant states
        /// from the device and setting all internal variables to those
        /// values.  Additionally, the appropriate event handlers are registered
        /// for DS402Device events such as value changes.
        /// </para>
        /// </summary>
        public void Initialize()
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " Initialize()"); }

            // The drive is initialized only if it is not already, so repeated calls do not
            // reinitialize it. It must be ready before the steps below read its error tracker and
            // state.
            if (!ds402Device.IsInitialized)
            {
                ds402Device.Initialize();
            }

            // The setup runs only once; after a success, a further Initialize call only re-checks
            // the drive.
            if (!this.IsInitialized)
            {
                // The flag is set before registration and reverted in the catch if any step
                // throws. A failed Initialize therefore leaves the axis reported as not
                // initialized, and the original exception reaches the caller unchanged.
                this.hardwareDeviceState = HardwareDeviceState.Initialized;
                try
                {
                    // setup the error tracker
                    this.errorTracker = ds402Device.ErrorTracker;
                    this.RegisterErrorTrackerEvents();

                    RegisterForDS402Events();
                    // Reads the homed flag through the homing state and leaves the axis in the
                    // profile velocity state.
                    SetInitialOperatingState();
                }
                catch (Exception)
                {
                    this.UnregisterErrorTrackerEvents();
                    this.UnregisterDS402Events();
                    hardwareDeviceState = HardwareDeviceState.NotInitialized;
                    throw;
                }

                // this could fail, depending on the state of the drive when the software starts.
                if (this.Velocity > this.MaxVelocity)
                {
                    // These clamps run outside the try, so an exception here propagates while the
                    // axis is already marked initialized. Example with scalar 1: a drive profile
                    // velocity of 6000 and a MaxVelocity of 5000 make this write 5000.
                    this.Velocity = this.MaxVelocity;
                }

                // this could fail, depending on the state of the drive when the software ends.
                if (this.Acceleration > this.MaxAcceleration)
                {
                    // The acceleration field starts at 0 in this class, so this clamp acts only
                    // when a value was set before Initialize.
                    this.Acceleration = this.MaxAcceleration;
                }

                // Coordinate systems are initialized last, after the axis has its handlers, state
                // and clamped values.
                foreach (IAxisCoordinateSystem coordinateSystem in this.coordinateSystems)
                {
                    coordinateSystem.Initialize();
                }
            }
        }
    /// <summary>
        /// Reset is not used in CAN Axis.
        /// </summary>
        public void Reset()
        {
            return;
        }

        /// <summary>
        /// Shutdown is not used in CAN Axis.
        /// </summary>
        public void Shutdown()
        {
            return;
        }

        /// <summary>
        /// Label property returns the "human readable" label of the axis.
        /// </summary>
        public string Label
        {
            get { return this.label; }
        }
        #endregion Public Methods

        #region IAxisBase
        #region Properties
        /// <summary>
        /// PositionUnit property returns the current unit used for position
        /// and velocity units.
        /// </summary>
        public Unit PositionUnit
        {
            get { return this.motorPositionUnit; }
        }

        public MotorPositionConverter PositionConverter
        {
            get
            {
                // A new converter is built on every read. With no physical unit, Unit.MotorCounts
                // and scalar 1 are used instead.
                Unit pUnit = this.physicalPositionUnit;
                double pScalar = this.physicalPositionUnitScalar;

                if (pUnit == Unit.NoUnits)
                {
                    pUnit = Unit.MotorCounts;
                    pScalar = 1.0;
                }

                MotorPositionConverter converter = new MotorPositionConverter(pScalar, pUnit);

                return converter;
            }
        }

        public Unit VelocityUnit
        {
            get { return this.motorVelocityUnit; }
        }

        public MotorVelocityConverter VelocityConverter
        {
            get
            {
                // Same fallback as PositionConverter, using Unit.MotorCountsPerSecond.
                Unit pUnit = this.physicalVelocityUnit;
                double pScalar = this.physicalVelocityUnitScalar;

                if (pUnit == Unit.NoUnits)
                {
                    pUnit = Unit.MotorCountsPerSecond;
                    pScalar = 1.0;
                }

                MotorVelocityConverter converter = new MotorVelocityConverter(pScalar, pUnit);

                return converter;
            }
        }

        public Unit AccelerationUnit
        {
            get { return this.motorAccelerationUnit; }
        }

        public MotorAccelerationConverter AccelerationConverter
        {
            get
            {
                // Same fallback as PositionConverter, using Unit.MotorCountsPerSec2.
                Unit pUnit = this.physicalAccelerationUnit;
                double pScalar = this.physicalAccelerationUnitScalar;

                if (pUnit == Unit.NoUnits)
                {
                    pUnit = Unit.MotorCountsPerSec2;
                    pScalar = 1.0;
                }

                MotorAccelerationConverter converter = new MotorAccelerationConverter(pScalar, pUnit);

                return converter;
            }
        }

        /// <summary>
        /// IsHomed property indicates whether the axis is homed.
        /// </summary>
        public bool IsHomed
        {
            get
            {
                // Outside the homing state the cached flag is returned unchanged, so reading
                // IsHomed never switches state.
                var result = cachedIsHomed;

                // Only query the device if we are in the homing state since this could be an expensive SDO call.
                if (object.ReferenceEquals(state, homingState))
                {
                    result = state.IsHomed;

                    cachedIsHomed = result;
                }

                return result;
            }
        }

        /// <summary>
        /// ActualPosition property returns the position unit for the axis.
        /// </summary>
        public double ActualPosition
        {
            get
            {
                // Reads NaN until the axis is homed, unless absolute positions are allowed before
                // homing. CommandedPosition and the relative-move targets in Move and MoveAsync
                // inherit that NaN.
                if (!this.IsHomed && !this.allowAbsolutePositionBeforeHome)
                {
                    return double.NaN;
                }
                else
                {
                    // Drive counts multiplied by the motor scalar, for example 12345 counts ×
                    // 0.001 = 12.345.
                    return ds402Device.Position * this.motorPositionUnitScalar;
                }
            }
        }

        /// <summary>
        /// CommandedPosition property returns the "commanded"
        /// position unit for the axis.  The "commanded" position is the position
        /// that the drive calculates that it is between the start and finish
        /// coordinates of a move.
        /// </summary>
        public double CommandedPosition
        {
            get
            {
                // Returns exactly ActualPosition, including NaN before homing. Move and MoveAsync
                // use it as the start point when they work out absolute and relative targets.
                return this.ActualPosition;
            }
        }

        /// <summary>
        /// PositionUpperLimit property returns the upper position limit
        /// (software) of the axis in position unit.
        /// </summary>
        public double PositionUpperLimit
        {
            get 
            {
                // Drive limit in counts, scaled to motor units on every read.
                return ds402Device.SoftwarePositionLimitMax * this.motorPositionUnitScalar;
            }

            set
            {
                // The value is converted to counts and rounded half away from zero before the int
                // cast, which on its own would truncate. With scalar 0.001, 1.2345 becomes 1234.5
                // and then 1235, and -1.2345 becomes -1234.5 and then -1235.
                double tempValue = value / this.motorPositionUnitScalar;

                if (tempValue < 0)
                {
                    tempValue = (int)(tempValue - 0.5);
                }
                else
                {
                    tempValue = (int)(tempValue + 0.5);
                }

                ds402Device.SoftwarePositionLimitMax = (int)tempValue;
            }
        }

        /// <summary>
        /// PositionLowerLimit property returns the lower position limit
        /// (software) of the axis in position unit.
        /// </summary>
        public double PositionLowerLimit
        {
            get 
            {
                return ds402Device.SoftwarePositionLimitMin * this.motorPositionUnitScalar;
            }

            set
            {
                // Uses the same rounding as PositionUpperLimit before writing the lower limit.
                double tempValue = value / this.motorPositionUnitScalar;

                if (tempValue < 0)
                {
                    tempValue = (int)(tempValue - 0.5);
                }
                else
                {
                    tempValue = (int)(tempValue + 0.5);
                }

                this.ds402Device.SoftwarePositionLimitMin = (int)tempValue;
            }
        }

        /// <summary>
        /// PositionError property returns the position error of
        /// the axis.  Position error is the difference between the command
        /// position and the actual position.
        /// </summary>
        public double PositionError
        {
            // Position error from the drive in counts, scaled to motor units on every read.
            get { return this.ds402Device.PositionError * this.motorPositionUnitScalar; }
        }

        /// <summary>
        /// Velocity property returns the velocity unit.
        /// </summary>
        public double Velocity
        {
            get
            {
                // Each read fetches the profile velocity from the drive and refreshes
                // moveVelocity, so the result also reflects values written to the drive elsewhere.
                this.moveVelocity = ds402Device.ProfileVelocity;
                return this.moveVelocity * this.motorVelocityUnitScalar;
            }
            set
            {
                // Zero, negative values and anything above MaxVelocity are rejected before any
                // conversion. No direction is set here; MoveAtVelocity carries the sign.
                if (value <= 0 || value > this.MaxVelocity)
                {
                    throw new ArgumentOutOfRangeException("value", value, "value is less then or equal to zero or greater then MaxVelocity");
                }

                this.moveVelocity = value / this.motorVelocityUnitScalar;
                // The cast to uint truncates: with scalar 0.01, 12.345 becomes 1234.5 counts and
                // 1234 is written.
                ds402Device.ProfileVelocity = (uint)this.moveVelocity;
            }

        }

        /// <summary>
        /// MaxVelocity property returns the current maximum velocity limit for the axis
        /// in velocity unit.
        /// </summary>
        public double MaxVelocity
        {
            get
            {
                // The effective limit is the smaller of the drive limit and the caller limit.
                // Example: a drive limit of 5000 counts/s with scalar 0.01 gives 50; a caller
                // limit of 30 makes it 30, and a caller limit of NaN leaves it at 50.
                double maxVelocity = ds402Device.MaxProfileVelocity * this.motorVelocityUnitScalar;
                if (double.IsNaN(userMaxVelocity) == false)
                {
                    maxVelocity = Math.Min(maxVelocity, userMaxVelocity);
                }

                return maxVelocity;
            }
            set
            {
                // NaN is accepted so the caller limit can be removed; zero and negative values are
                // rejected.
                if (!double.IsNaN(value) && value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Must be greater than zero.");
                }

                userMaxVelocity = value;
                // Only an initialized axis pulls its current velocity down to the new limit
                // straight away; otherwise Initialize applies the same clamp later.
                if (IsInitialized && this.Velocity > this.MaxVelocity)
                {
                    this.Velocity = this.MaxVelocity;
                }
            }
        }

        /// <summary>
        /// DefaultVelocity returns the devices default velocity in velocity unit.
        /// </summary>
        public double DefaultVelocity
        {
            // Only stored; nothing in this class applies DefaultVelocity to the drive.
            get { return this.defaultVelocity; }
            set { this.defaultVelocity = value; }
        }

        /// <summary>
        /// Acceleration property returns the current acceleration
        /// in acceleration unit.
        /// </summary>
        public double Acceleration
        {
            get
            {
                // Reads the field, not the drive, so it returns the last value set here, or 0 if
                // none was set.
                return this.acceleration * this.motorAccelerationUnitScalar;
            }

            set 
            {
                // Zero, negative values and values above MaxAcceleration are rejected; accepted
                // values are stored in counts.
                if (value <= 0 || value > MaxAcceleration)
                {
                    throw new ArgumentOutOfRangeException("value", value, "value is less than or equal to zero, or greater than MaxAcceleration");
                }

                this.acceleration = value / this.motorAccelerationUnitScalar;
            }
        }

        /// <summary>
        /// MaxAcceleration property returns the maximum acceleration of the axis
        /// in acceleration unit.
        /// </summary>
        public double MaxAcceleration
        {
            get
            {
                // Same rule as MaxVelocity: the smaller of the scaled drive limit and the caller
                // limit, with NaN meaning the drive limit alone.
                double maxAcceleration = ds402Device.MaxProfileAcceleration * this.motorAccelerationUnitScalar;
                if (double.IsNaN(userMaxAcceleration) == false)
                {
                    maxAcceleration = Math.Min(maxAcceleration, userMaxAcceleration);
                }

                return maxAcceleration;
            }
            set
            {
                // NaN removes the caller limit; zero and negative values are rejected.
                if (!double.IsNaN(value) && value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Must be greater than zero.");
                }

                userMaxAcceleration = value;
                // As with MaxVelocity, the current acceleration is clamped at once only when the
                // axis is initialized.
                if (IsInitialized && this.Acceleration > this.MaxAcceleration)
                {
                    this.Acceleration = this.MaxAcceleration;
                }
            }
        }

        /// <summary>
        /// DefaultAcceleration returns the default acceleration of the axis
        /// in acceleration unit.
        /// </summary>
        public double DefaultAcceleration
        {
            get { return this.defaultAcceleration; }
            set { this.defaultAcceleration = value; }
        }

        /// <summary>
        /// Indicates if the axis is in its allowed limits.
        /// </summary>
        public bool InLimit
        {
            get
            {
                // True when the statusword read from the drive on this access has the 0x0800 bit
                // set.
                return (ds402Device.Statusword & 0x0800) == 0x0800;
            }
        }

        /// <summary>
        /// True if the axis is in its low limit.
        /// </summary>
        public bool IsLowLimit
        {
            get
            {
                // The low limit is reported when any bit of this mask is set in the manufacturer
                // status register. IsHighLimit tests its own mask the same way.
                uint lowLimit = 0x00020400;     

                // it's enough to check if any bit is 1.
                if ((ds402Device.ManufacturerStatusRegister & lowLimit) != 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True if the axis is in its high limit.
        /// </summary>
        public bool IsHighLimit
        {
            get
            {
                uint highLimit = 0x00010200;      
                
                // it's enough to check if any bit is 1.
                if ((ds402Device.ManufacturerStatusRegister & highLimit) != 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool OperationEnabled
        {
            get
            {
                // Tests statusword bit 0x0004; OnStatusWordChanged applies the same test to the
                // event arguments.
                return (ds402Device.Statusword & 0x0004) == 0x0004;
            }

            set
            {
                // A controlword is written only when the drive state differs from the request:
                // 0x000F to enable and 0x0007 to disable. Setting the value the drive is already
                // in sends nothing.
                if (value)
                {
                    if (ds402Device.State != DeviceState.OperationEnabled)
                    {
                        ds402Device.SetControlword(0x000F);
                    }
                }
                else
                {
                    if (ds402Device.State == DeviceState.OperationEnabled)
                    {
                        ds402Device.SetControlword(0x0007);
                    }
                }
            }
        }

        public AxisMoveMode MoveMode
        {
            get
            {
                // Delegates to the current state object, so after Dispose, when state is null,
                // both accessors throw.
                return this.state.MoveMode;
            }

            set
            {
                this.state.MoveMode = value;
            }
        }

        public HomingMethod HomingMethod
        {
            get
            {
                // Casts the drive's raw homing method value to the enum without checking that it
                // is a defined member.
                return (HomingMethod)ds402Device.HomingMethod;
            }
        }

        public bool SupportsErrorMapping
        {
            get { return false; }
        }

        public bool ErrorMappingEnabled
        {
            get { return errorMappingEnabled; }
            set
            {
                errorMappingEnabled = value;
            }
        }

        public bool ErrorMappingActive
        {
            // Always false, because SupportsErrorMapping always returns false.
            get { return this.SupportsErrorMapping && this.ErrorMappingEnabled; }
        }

        /// <summary>
        /// A collection of Faults on this motion axis.
        /// </summary>
        public ReadOnlyCollection<Fault> Faults
        {
            get
            {
                // The wrapper is created once and reused for every later read.
                if (readonlyFaults == null)
                {
                    readonlyFaults = new ReadOnlyCollection<Fault>(faults);
                }

                return readonlyFaults;
            }
        }

        public bool IsMoving
        {
            get
            {
                return isMoving;
            }
            protected internal set
            {
                // Events fire only on a real change, so setting the same value twice raises
                // nothing the second time.
                if (this.isMoving != value)
                {
                    this.isMoving = value;
                    if (this.isMoving)
                    {
                        this.OnMoving(EventArgs.Empty);
                    }
                    else
                    {
                        this.OnNotMoving(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the axis supports closed loop using an external encoder.
        /// </summary>
        public virtual bool SupportsExternalClosedLoop
        {
            get { return false; }
        }

        /// <summary>
        /// Enables or disables external closed loop mode if the axis supports it.
        /// </summary>
        public virtual bool ExternalClosedLoopEnabled
        {
            get
            {
                return false;
            }
            set
            {
                // ignore because this axis does not support closed loop control
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// <para>
        /// MoveAtVelocity sets the axis into velocity,
        /// sets the velocity, then starts moving
        /// at the specified velocity on the axis until halted.
        /// </para>
        /// </summary>
        /// <param name="velocity">The velocity the axis will move at once the command is issued.</param>
        public void MoveAtVelocity(double velocity)
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " MoveAtVelocity: " + velocity.ToString(this.numberFormatInfo)); }
            // check the value, must be the same sign and smaller in absolute value
            if (velocity < -this.MaxVelocity || velocity > this.MaxVelocity)
            {
                // Accepts any value within plus or minus MaxVelocity, including zero; the Velocity
                // setter and its stricter check are not used on this path.
                throw new ArgumentOutOfRangeException("velocity");
            }

            velocity = velocity / this.motorVelocityUnitScalar;
            // Truncates toward zero: -12.7 counts gives Abs 12.7, then (int) 12, then × Sign -1,
            // so the result is -12.
            int internalVelocity = (int)Math.Abs(velocity) * Math.Sign(velocity);

            if (!this.IsInitialized)
            {
                throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis ID: " + this.id.ToString() + " is not initialized.");
            }

            // The axis switches to the velocity state before the null check below.
            if (!object.ReferenceEquals(this.state, this.profileVelocityState))
            {
                this.ChangeState(this.profileVelocityState);
            }

            if (this.state == null)
            {
                throw new CanAxisException(CanAxisExceptionType.InvalidState, "Axis ID: " + this.id.ToString() + " state is null.");
            }

            // The state carries out the move with a signed count value, so the sign selects the
            // direction.
            this.state.MoveAtVelocity(internalVelocity);
        }

        /// <summary>
        /// <para>
        /// MoveAtVelocity overload sets the axis into velocity,
        /// at the desired velocity.
        /// </para>
        /// </summary>
        /// <param name="velocity">The velocity the axis will move at.</param>
        /// <param name="unit">unit</param>
        public void MoveAtVelocity(double velocity, Unit unit)
        {
            // Converts from the caller's unit into motor units; the other overload then converts
            // motor units to counts.
            velocity = this.ConvertVelocity(velocity, unit, this.motorVelocityUnit);
            this.MoveAtVelocity(velocity);
        }

        /// <summary>
        /// MoveToHome synchronously moves the axis to the home position.
        /// </summary>
        public void MoveToHome()
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " MoveToHome()"); }

            if (!this.IsInitialized)
            {
                throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis ID: " + this.id.ToString() + " is not initialized.");
            }

            if (!object.ReferenceEquals(this.state, this.homingState))
            {
                this.ChangeState(this.homingState);
            }

            if (this.state == null)
            {
                throw new CanAxisException(CanAxisExceptionType.InvalidState, "Axis ID: " + this.id.ToString() + " state is null.");
            }

            // A MovingToHome listener may set Cancel and an Exception. A cancelled request still
            // raises Moved with Cancel set, so Moved listeners see an outcome for every request.
            MovingToHomeEventArgs e = new MovingToHomeEventArgs();
            this.OnBeforeMoveToHome(e);
            if (!e.Cancel)
            {
                state.MoveToHome();
            }
            else
            {
                MovedEventArgs args = null;
                // The reported position is CommandedPosition only when the cached flag says the
                // axis is homed; otherwise it is NaN.
                if (cachedIsHomed)
                {
                    args = new MovedEventArgs(this.CommandedPosition, this.motorPositionUnit, e.Cancel, false);
                }
                else
                {
                    args = new MovedEventArgs(double.NaN, this.motorPositionUnit, e.Cancel, false);
                }

                this.OnAfterMove(args);
            }

            // The listener's exception is thrown only for a cancelled request, and only after
            // Moved has been raised.
            if (e.Cancel && e.Exception != null)
            {
                throw e.Exception;
            }
        }   

        /// <summary>
        /// <para>
        /// Move synchronously moves the axis to the specified position.
        /// </para>
        /// </summary>
        /// <param name="position">The position to move to.</param>
        public void Move(double position)
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " Move: " + position.ToString(this.numberFormatInfo) + " " + motorPositionUnit.ToString()); }

            if (!this.IsInitialized)
            {
                throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis ID: " + this.id.ToString() + " is not initialized.");
            }
            if (!object.ReferenceEquals(this.state, this.profilePositionState))
            {
                this.ChangeState(this.profilePositionState);
            }

            if (this.state == null)
            {
                throw new CanAxisException(CanAxisExceptionType.InvalidState, "Axis ID: " + this.id.ToString() + " state is null.");
            }

            double relativePosition, absolutePosition;

            // Absolute mode takes the argument as the target and derives the distance: commanded
            // 10 and target 25 give a relative move of 15. Relative mode takes the argument as the
            // distance: commanded 10 and argument 5 give an absolute target of 15. Before homing
            // CommandedPosition is NaN, so listeners then see a NaN absolute value, and relative
            // moves are not blocked.
            if (this.MoveMode == AxisMoveMode.Absolute)
            {
                // Absolute moves require a homed axis unless AllowAbsolutePositionBeforeHome is
                // set. The state is already profile position at this point, so IsHomed returns the
                // cached flag rather than querying the drive.
                if (!this.IsHomed && !this.allowAbsolutePositionBeforeHome)
                {
                    throw new MotionAxisNotHomedException();
                }

                absolutePosition = position;
                relativePosition = absolutePosition - this.CommandedPosition;
            }
            else
            {
                absolutePosition = this.CommandedPosition + position;
                relativePosition = position;
            }

            MovingToPositionEventArgs e = new MovingToPositionEventArgs(absolutePosition, relativePosition, this.motorPositionUnit);
            this.OnBeforeMove(e);
            if (!e.Cancel)
            {
                // The original argument, not the absolute or relative value, is converted to
                // counts with truncation toward zero and handed to the state. For example, 2.5009
                // with scalar 0.001 becomes 2500.
                position = position / this.motorPositionUnitScalar;
                int internalPosition = (int)Math.Abs(position) * Math.Sign(position);

                state.Move(internalPosition);
            }
            else
            {

                MovedEventArgs args = null;
                if (cachedIsHomed)
                {
                    args = new MovedEventArgs(this.CommandedPosition, this.motorPositionUnit, e.Cancel, false);
                }
                else
                {
                    args = new MovedEventArgs(double.NaN, this.motorPositionUnit, e.Cancel, false);
                }

                this.OnAfterMove(args);
            }

            if (e.Cancel && e.Exception != null)
            {
                throw e.Exception;
            }
        }

        /// <summary>
        /// <para>
        /// Move overload synchronously moves the axis to the specified position.
        /// </para>
        /// </summary>
        /// <param name="position">The position to move to.</param>
        /// <param name="unit">unit</param>
        public void Move(double position, Unit unit)
        {
            position = this.ConvertPosition(position, unit, this.motorPositionUnit);
            this.Move(position);
        }

        /// <summary>
        /// <para>
        /// Halt stops axis motion at the deceleration rate
        /// previously set.
        /// </para>
        /// </summary>
        public void Halt()
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " Halt()"); }

            // Delegates to the current state. After Dispose has cleared the state, the drive is
            // halted directly instead.
            if(state != null)
                state.Halt();
            else
                ds402Device.Halt();
        }

        /// <summary>
        /// Gets the number of decimals used when converting a position from
        /// the motor position unit to the specified unit.
        /// </summary>
        /// <param name="unit">The unit the desired precision.</param>
        /// <returns>The precision.</returns>
        public int GetPositionDecimalPrecision(Unit unit)
        {
            // Finds how many decimals a value in the given unit needs. One of that unit is
            // converted through the converter's base unit into the motor position unit, and the
            // base-10 logarithm of the result is rounded up. Example: 1000 gives 3, 250 gives
            // log10 2.398 and so 3, and 1 or less gives 0.
            int decimalCount = 0;
            MotorPositionConverter converter = this.PositionConverter;
            double reverseDecimal = 1;
            try
            {
                reverseDecimal = converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(1, unit), this.motorPositionUnit);
            }
            finally
            {
                // The finally block also runs when a conversion throws; the exception still
                // propagates afterwards, so a count is returned only on success.
                double exponent = Math.Log10(reverseDecimal);
                if (exponent > 0)
                    decimalCount = (int)Math.Ceiling(exponent);
            }

            return decimalCount;
        }

        /// <summary>
        /// Gets the number of decimals used when converting a velocity from
        /// the motor velocity unit to the specified unit.
        /// </summary>
        /// <param name="unit">The unit the desired precision.</param>
        /// <returns>The precision.</returns>
        public int GetVelocityDecimalPrecision(Unit unit)
        {
            // Same calculation as GetPositionDecimalPrecision, using the velocity converter and
            // the motor velocity unit.
            int decimalCount = 0;
            MotorVelocityConverter converter = this.VelocityConverter;
            double reverseDecimal = 1;
            try
            {
                reverseDecimal = converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(1, unit), this.motorVelocityUnit);
            }
            finally
            {
                double exponent = Math.Log10(reverseDecimal);
                if (exponent > 0)
                    decimalCount = (int)Math.Ceiling(exponent);
            }

            return decimalCount;
        }

        /// <summary>
        /// Gets the number of decimals used when converting a acceleration from
        /// the motor acceleration unit to the specified unit.
        /// </summary>
        /// <param name="unit">The unit the desired precision.</param>
        /// <returns>The precision.</returns>
        public int GetAccelerationDecimalPrecision(Unit unit)
        {
            // Same calculation as GetPositionDecimalPrecision, using the acceleration converter
            // and the motor acceleration unit.
            int decimalCount = 0;
            MotorAccelerationConverter converter = this.AccelerationConverter;
            double reverseDecimal = 1;
            try
            {
                reverseDecimal = converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(1, unit), this.motorAccelerationUnit);
            }
            finally
            {
                double exponent = Math.Log10(reverseDecimal);
                if (exponent > 0)
                    decimalCount = (int)Math.Ceiling(exponent);
            }

            return decimalCount;
        }

        /// <summary>
        /// Gets the actual position in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The actual position in the requested unit.</returns>
        public double GetActualPositionInUnit(Unit unit)
        {
            return ConvertPosition(ActualPosition, this.motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the commanded position in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The commanded position in the requested unit.</returns>
        public double GetCommandedPositionInUnit(Unit unit)
        {
            return ConvertPosition(CommandedPosition, this.motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the position upper limit in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The position upper limit in the requested unit.</returns>
        public double GetPositionUpperLimitInUnit(Unit unit)
        {
            return ConvertPosition(PositionUpperLimit, this.motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the position lower limit in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The position lower limit in the requested unit.</returns>
        public double GetPositionLowerLimitInUnit(Unit unit)
        {
            return ConvertPosition(PositionLowerLimit, this.motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the position error in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The position error in the requested unit.</returns>
        public double GetPositionErrorInUnit(Unit unit)
        {
            return ConvertPosition(PositionError, this.motorPositionUnit, unit);
        }

        /// <summary>
        /// Gets the velocity in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The velocity in the requested unit.</returns>
        public double GetVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(Velocity, this.motorVelocityUnit, unit);
        }

        /// <summary>
        /// Sets the velocity in the given unit.
        /// </summary>
        /// <param name="value">The velocity.</param>
        /// <param name="unit">The unit.</param>
        public void SetVelocity(double value, Unit unit)
        {
            // Converts into motor units and then goes through the Velocity setter, so the same
            // range check and uint truncation apply.
            this.Velocity = this.ConvertVelocity(value, unit, this.motorVelocityUnit);
        }

        /// <summary>
        /// Gets the max velocity in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The max velocity in the requested unit.</returns>
        public double GetMaxVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(MaxVelocity, this.motorVelocityUnit, unit);
        }

        /// <summary>
        /// Sets the max velocity in the given unit.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        public void SetMaxVelocity(double value, Unit unit)
        {
            // Goes through MaxVelocity, so NaN removes the caller limit, and an initialized axis
            // has its current velocity clamped.
            this.MaxVelocity = this.ConvertVelocity(value, unit, this.motorVelocityUnit);
        }

        /// <summary>
        /// Sets the homing offset to the given unit.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        public void SetHomeOffset(double value, Unit unit)
        {
            // Converts to motor units, then to counts by dividing by the motor scalar, and the int
            // cast truncates toward zero. With scalar 0.001, 2.0009 becomes 2000.9 and 2000 is
            // written, unlike the rounding used for the position limits.
            double homeOffset = this.ConvertPosition(value, unit, motorPositionUnit) / this.motorPositionUnitScalar;
            this.ds402Device.HomeOffset = (int)homeOffset;
        }

        /// <summary>
        /// Gets the velocity in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The velocity in the requested unit.</returns>
        public double GetDefaultVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(DefaultVelocity, this.motorVelocityUnit, unit);
        }

        /// <summary>
        /// Gets the acceleration in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The acceleration in the requested unit.</returns>
        public double GetAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(Acceleration, this.motorAccelerationUnit, unit);
        }

        /// <summary>
        /// Sets the acceleration in the given unit.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        public void SetAcceleration(double value, Unit unit)
        {
            // Goes through the Acceleration setter, so the range check against MaxAcceleration
            // applies.
            this.Acceleration = this.ConvertAcceleration(value, unit, this.motorAccelerationUnit);
        }

        /// <summary>
        /// Gets the max acceleration in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The max acceleration in the requested unit.</returns>
        public double GetMaxAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(MaxAcceleration, this.motorAccelerationUnit, unit);
        }

        /// <summary>
        /// Sets the max acceleration in the given unit.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        public void SetMaxAcceleration(double value, Unit unit)
        {
            this.MaxAcceleration = this.ConvertAcceleration(value, unit, this.motorAccelerationUnit);
        }

        /// <summary>
        /// Gets the default acceleration in the requested unit.
        /// </summary>
        /// <param name="unit">The unit for position.</param>
        /// <returns>The default acceleration in the requested unit.</returns>
        public double GetDefaultAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(DefaultAcceleration, this.motorAccelerationUnit, unit);
        }

        #endregion
        #endregion IAxisBase

        #region Private Methods

        #region Event handlers

        /// <summary>
        /// Virtual event handler for when the velocity value of the
        /// axis changes.
        /// </summary>
        /// <param name="sender">The object invokeing this event.</param>
        /// <param name="e">Event arguments.</param>
        private void ds402Device_VelocityDemandValueChanged(object sender, VelocityDemandValueChangedEventArgs e)
        {
            // The drive reports demand velocity in counts; OnVelocityChanged scales it to motor
            // units before listeners see it.
            this.OnVelocityChanged(new VelocityChangedEventArgs(e.VelocityDemandValue));
        }

        /// <summary>
        /// Virtual event handler for when the position value of the
        /// axis changes.
        /// </summary>
        /// <param name="sender">The object invokeing this event.</param>
        /// <param name="e">Event arguments.</param>
        private void ds402Device_PositionDemandValueChanged(object sender, PositionDemandValueChangedEventArgs e)
        {
            // The position demand arrives in counts and is tagged with the motor unit;
            // OnPositionChanged scales it and may drop it before homing.
            this.OnPositionChanged(new PositionChangedEventArgs(e.PositionDemandValue, this.motorPositionUnit));
        }

        private void ds402Device_PositionErrorValueChanged(object sender, PositionErrorValueChangedEventArgs e)
        {
            // The position error arrives in counts; OnPositionErrorChanged scales it to motor
            // units.
            this.OnPositionErrorChanged(new PositionErrorChangedEventArgs(e.PositionErrorValue, this.motorPositionUnit));
        }

        /// <summary>
        /// Virtual event handler for when the statusword value of the
        /// axis changes.
        /// </summary>
        /// <param name="sender">The object invokeing this event.</param>
        /// <param name="e">Event arguments.</param>
        private void ds402Device_StatuswordChanged(object sender, StatuswordChangedEventArgs e)
        {
            this.OnStatusWordChanged(new StatusChangedEventArgs(e.Statusword));
        }

        /// <summary>
        /// Virtual event handler for changes in the mode of operation for this axis.
        /// </summary>
        /// <param name="sender">The object invoking this event.</param>
        /// <param name="e">Event arguments.</param>
        private void ds402Device_ModeOfOperationChanged(object sender, ModeOfOperationChangedEventArgs e)
        {
            // Keeps the axis state in step with the mode the drive reports. A report of the mode
            // already in use is a no-op because of the identity checks. A current state that says
            // it cannot change is halted before the switch, and modes other than these three leave
            // the state as it is.
            switch (e.Mode)
            {
                case ModesOfOperation.HomingMode:
                    if (!object.ReferenceEquals(this.state, this.homingState))
                    {

                        if ((this.state != null) && (this.state.CanChangeState == false))
                        {
                            // gently stop whatever is running for this change.
                            this.Halt();
                        }

                        this.ChangeState(this.homingState);
                    }
                    break;
                case ModesOfOperation.ProfilePositionMode:
                    if (!object.ReferenceEquals(this.state, this.profilePositionState))
                    {
                        if ((this.state != null) && (this.state.CanChangeState == false))
                        {
                            // gently stop whatever is running for this change.
                            this.Halt();
                        }
                        this.ChangeState(this.profilePositionState);
                    }
                    break;
                case ModesOfOperation.ProfileVelocityMode:
                    if (!object.ReferenceEquals(this.state, this.profileVelocityState))
                    {
                        if ((this.state != null) && (this.state.CanChangeState == false))
                        {
                            // gently stop whatever is running for this change.
                            this.Halt();
                        }
                        this.ChangeState(this.profileVelocityState);
                    }
                    break;
                default:
                    // ignore for now, no others should be relevant
                    break;
            }
        }

        /// <summary>
        /// Virtual event handler for when an emergency message is
        /// returned by the drive.
        /// </summary>
        /// <param name="sender">The object invokeing this event.</param>
        /// <param name="e">Event arguments.</param>
        private void ds402Device_EmergencyMessage(object sender, CanEmcyReceivedEventArgs e)
        {
            // When the error code is 0x3120, the cached homed flag is cleared,
            // which stops absolute moves and position events until a later homing move sets it
            // again.
            if (e.Emergency.ErrorCode == 0x3120)
            {
                this.cachedIsHomed = false;
            }

            // Every state receives the message, whichever one is current.
            if (this.homingState != null)
            {
                this.homingState.HandleEmergency(e.Emergency);
            }

            if (this.profilePositionState != null)
            {
                this.profilePositionState.HandleEmergency(e.Emergency);
            }

            if (this.profileVelocityState != null)
            {
                this.profileVelocityState.HandleEmergency(e.Emergency);
            }
        }

        /// <summary>
        /// Relays Moved from the homing and profile-position states to OnAfterMove. The velocity
        /// state is not subscribed, so velocity moves raise no Moved through this path.
        /// </summary>
        private void OnStateAfterMove(object sender, MovedEventArgs e)
        {
            if (log.IsDebugEnabled) { log.Debug("On State After Move -- sender is " + sender.GetType().ToString()); }
            this.OnAfterMove(e);
        }

        // Error tracker event handlers
        private void OnErrorAdded(object sender, CanErrorEventArgs e)
        {
            // Error codes that map to Fault.None are ignored. Others are added even if already
            // present, so a fault lasts until every matching error has been removed.
            Fault fault = CanErrorConverter.ErrorToFault(e.Error.ErrorCode);
            if (fault == Interfaces.Fault.None)
            {
                return;
            }

            this.AddFault(fault);
        }

        private void OnErrorRemoved(object sender, CanErrorEventArgs e)
        {
            // Uses the same mapping as OnErrorAdded, so each removal cancels one earlier addition
            // of the same fault.
            Fault fault = CanErrorConverter.ErrorToFault(e.Error.ErrorCode);
            if (fault == Interfaces.Fault.None)
            {
                return;
            }

            this.RemoveFault(fault);
        }

        /// <summary>
        /// Empties the list one entry at a time through RemoveFault, so FaultCleared is raised once
        /// per distinct fault when its last copy goes. With [A, A, B], the first removal raises
        /// nothing, the second raises A and the third raises B. Monitor is re-entrant, so
        /// RemoveFault taking the same SyncRoot on this thread does not block.
        /// </summary>
        private void OnErrorsCleared(object sender, EventArgs e)
        {
            bool lockTaken = false;
            object syncRoot = ((System.Collections.ICollection)faults).SyncRoot;
            try
            {
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                while (faults.Count > 0)
                {
                    this.RemoveFault(faults[0]);
                }

            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(syncRoot);
                }
            }
        }

        #endregion

        /// <summary>
        /// RegisterForDS402Events registers for the DS402Device events
        /// </summary>
        private void RegisterForDS402Events()
        {
            if (log.IsDebugEnabled) { log.DebugFormat("RegisterForDS402Events() - ID: {0}", id); }

            // Adds each stored delegate once; only Initialize's one-time setup calls this method.
            ds402Device.PositionDemandValueChanged += positionDemandValueChangedEventHandler;
            ds402Device.PositionErrorValueChanged += positionErrorValueChangedEventHandler;
            ds402Device.VelocityDemandValueChanged += velocityDemandValueChangedEventHandler;
            ds402Device.StatuswordChanged += statuswordChangedEventHandler;
            ds402Device.ModeOfOperationChanged += modeOfOperationChangedHandler;

            ds402Device.EmergencyMessage += emergencyMessageHandler;
        }

        private void RegisterErrorTrackerEvents()
        {
            if (log.IsDebugEnabled) { log.DebugFormat("RegisterErrorTrackerEvents() - ID: {0}", id); }

            // A drive without an error tracker is accepted; the axis then never records faults.
            if (this.errorTracker == null)
            {
                if (log.IsDebugEnabled) { log.Debug("RegisterErrorTrackerEvents() - error tracker is null"); }
                return;
            }

            this.errorTracker.ErrorAdded += this.errorAddedHandler;
            this.errorTracker.ErrorRemoved += this.errorRemovedHandler;
            this.errorTracker.ErrorsCleared += this.errorsClearedHandler;
        }

        /// <summary>
        /// UnregisterDS402Events unregisters for the DS402Device events.
        /// </summary>
        private void UnregisterDS402Events()
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " UnregisterDS402Events()"); }

            // Handlers are removed only while the axis counts as initialized, which is the
            // condition under which Initialize added them.
            if (this.IsInitialized)
            {
                if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " Unregistering event handlers."); }
                ds402Device.PositionDemandValueChanged -= positionDemandValueChangedEventHandler;
                ds402Device.PositionErrorValueChanged -= positionErrorValueChangedEventHandler;
                ds402Device.VelocityDemandValueChanged -= velocityDemandValueChangedEventHandler;
                ds402Device.StatuswordChanged -= statuswordChangedEventHandler;
                ds402Device.ModeOfOperationChanged -= modeOfOperationChangedHandler;

                ds402Device.EmergencyMessage -= emergencyMessageHandler;
            }
            else
            {
                if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " Not initialized, no event handlers to unregister."); }
            }
        }

        private void UnregisterErrorTrackerEvents()
        {
            if (log.IsDebugEnabled) { log.DebugFormat("UnregisterErrorTrackerEvents() - ID: {0}", id); }

            if (this.errorTracker == null)
            {
                if (log.IsDebugEnabled) { log.Debug("UnregisterErrorTrackerEvents() - error tracker is null"); }
                return;
            }

            this.errorTracker.ErrorAdded -= this.errorAddedHandler;
            this.errorTracker.ErrorRemoved -= this.errorRemovedHandler;
            this.errorTracker.ErrorsCleared -= this.errorsClearedHandler;
        }

        ///<summary>
        /// OnPositionChanged fires the PositionChanged event.
        ///</summary>
        ///<param name="e">A PositionChangedEventArgs object containing information on the new position value.</param>
        protected void OnPositionChanged(PositionChangedEventArgs e)
        {
            // Uses the cached flag rather than IsHomed, so the event path never queries the drive.
            // Until the axis is homed, or absolute positions are allowed, updates are dropped
            // rather than deferred.
            if (cachedIsHomed || allowAbsolutePositionBeforeHome)
            {
                if (this.PositionChanged != null)
                {
                    if (e != null)
                    {
                        // The arguments are scaled in place from counts to motor units, so scaling
                        // the same instance again would apply the factor twice.
                        e.Position = e.Position * this.motorPositionUnitScalar;
                    }

                    this.PositionChanged(this, e);
                }
            }
            else
            {
                // do not fire position changed event until homed or we have specified we can move without homing.
            }
        }

        protected void OnPositionErrorChanged(PositionErrorChangedEventArgs e)
        {
            if(this.PositionErrorChanged != null)
            {
                if(e != null)
                {
                    // Same in-place scaling of the arguments as OnPositionChanged.
                    e.PositionError = e.PositionError * this.motorPositionUnitScalar;
                }
                this.PositionErrorChanged(this, e);
            }
        }

        /// <summary>
        /// OnStatusWordChanged fires the StatusChanged event.
        /// </summary>
        /// <param name="e">A StatusChangedEventArgs object containing information on the new status word value.</param>
        protected void OnStatusWordChanged(StatusChangedEventArgs e)
        {
            if (this.StatusChanged != null)
            {
                if (e != null)
                {
                    // The same bit test as OperationEnabled, applied to the statusword carried by
                    // the event.
                    bool operationEnabled = ((e.StatusWord & 0x0004) == 0x0004);
                    e.SetOperationEnabled(operationEnabled);
                }

                this.StatusChanged(this, e);
            }
        }

        /// <summary>
        /// OnVelocityChanged fires the VelocityChanged event.
        /// </summary>
        /// <param name="e">A VelocityChangedEventArgs object instance containing information on the new velocity value.</param>
        protected void OnVelocityChanged(VelocityChangedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                // The log value is computed in a separate variable so the arguments are not scaled
                // twice; the real scaling below happens only when the event has listeners.
                double value = double.NaN;
                if (e != null)
                {
                    value = e.Velocity * this.motorVelocityUnitScalar;
                }
                log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " OnVelocityChanged(" + value.ToString() + ")");
            }

            if (this.VelocityChanged != null)
            {
                if (e != null)
                {
                    e.Velocity = e.Velocity * this.motorVelocityUnitScalar;
                }

                this.VelocityChanged(this, e);
            }
        }

        /// <summary>
        /// Put the drive in operation mode and set the operating state.
        /// </summary>
        private void SetInitialOperatingState()
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " SetInitialOperatingState()"); }

            // First check if we have already homed.
            ChangeState(homingState);

            // The axis switches to the homing state only to read its homed flag, waiting 250 ms
            // after activation before the read. It then moves on to the profile velocity state.
            System.Threading.Thread.Sleep(250);

            cachedIsHomed = this.state.IsHomed;
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " Is Homed: " + cachedIsHomed.ToString()); }

            ChangeState(profileVelocityState);

            // Controlword 0x0006 is written only when the drive state is still unknown; a drive in
            // any known state is left as it is.
            if (ds402Device.State == DeviceState.Unknown)
            {
                ds402Device.SetControlword(0x0006);
            }
        }

        /// <summary>
        /// ChangeState changes the state of the axis to the specified state.
        /// </summary>
        /// <param name="newState">The new state of the axis.</param>
        internal void ChangeState(CanAxisState newState)
        {
            if (log.IsDebugEnabled) { log.Debug("Label: " + this.label + " ChangeState: " + newState); }

            // Null is rejected before the old state is deactivated, so a failed call leaves the
            // current state active.
            if (newState == null)
            {
                throw new ArgumentNullException("newState");
            }

            if (this.state != null)
            {
                this.state.Deactivate();
            }

            this.state = newState;
            // The new state receives the cached homed flag; that flag is the only homing
            // information passed on a switch.
            this.state.Activate(cachedIsHomed);
        }

        /// <summary>
        /// Create the axis states.
        /// </summary>
        private void CreateAxisStates()
        {
            if (log.IsDebugEnabled) { log.Debug("Label: " + this.label + " CreateAxisStates"); }
            this.profilePositionState = new ProfilePositionState(this);
            this.profileVelocityState = new ProfileVelocityState(this);
            this.homingState = new HomingState(this);

            // Only the homing and profile-position states forward their Moved events, and these
            // subscriptions are kept for the life of the states.
            this.homingState.Moved += new EventHandler<MovedEventArgs>(OnStateAfterMove);
            this.profilePositionState.Moved += new EventHandler<MovedEventArgs>(OnStateAfterMove);
        }

        /// <summary>
        /// OnBeforeMove fires the MovingToPosition event.
        /// </summary>
        /// <param name="e">A MovingToPositionEventArgs object instance containing the until-then calculated position information.</param>
        protected void OnBeforeMove(MovingToPositionEventArgs e)
        {
            if (this.MovingToPosition != null)
            {
                if (log.IsDebugEnabled) { log.Debug("Before Move -- Axis ID: " + this.id.ToString()); }
                this.MovingToPosition(this, e);
            }
        }

        protected void OnBeforeMoveToHome(MovingToHomeEventArgs e)
        {
            if (this.MovingToHome != null)
            {
                if (log.IsDebugEnabled) { log.Debug("Before Move To Home -- Axis ID: " + this.id.ToString()); }
                this.MovingToHome(this, e);
            }
        }

        /// <summary>
        /// OnAfterMove fires the Moved event.
        /// </summary>
        /// <param name="e">A MovedEventArgs object instance containing information on the resulting position.</param>
        protected void OnAfterMove(MovedEventArgs e)
        {
            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " OnAfterMove()"); }
            // After a move in the homing state, the homed flag is re-read from that state, so a
            // successful home enables positions and absolute moves. Moves in other states leave
            // the cached flag as it is.
            if (object.ReferenceEquals(state, homingState))
            {
                this.cachedIsHomed = state.IsHomed;
            }

            if (this.Moved != null)
            {
                if (log.IsDebugEnabled) { log.Debug("After Move -- Axis ID: " + this.id.ToString()); }
                this.Moved(this, e);
            }
        }

        #region IAxisAsync

        /// <summary>
        /// <para>
        /// MoveToHomeAsync asynchronously moves the axis to the home position.
        /// </para>
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "<Pending>")]
        public IAsyncResult MoveToHomeAsync()
        {
            return this.MoveToHomeAsync(null);
        }

        /// <summary>
        /// <para>
        /// MoveToHomeAsync asynchronously moves the axis to the home position.
        /// </para>
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "<Pending>")]
        public IAsyncResult MoveToHomeAsync(AsyncCallback callback)
        {
            // Returns the state's IAsyncResult, or null when a MovingToHome listener cancels. In
            // that case Moved is raised at once and the listener's exception, if any, is then
            // thrown.
            IAsyncResult ar = null;

            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " MoveToHomeAsync()"); }

            if (!this.IsInitialized)
            {
                throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis ID: " + this.id.ToString() + " is not initialized.");
            }

            if (!object.ReferenceEquals(this.state, this.homingState))
            {
                this.ChangeState(this.homingState);
            }

            if (this.state == null)
            {
                throw new CanAxisException(CanAxisExceptionType.InvalidState, "Axis ID: " + this.id.ToString() + " state is null.");
            }

            MovingToHomeEventArgs e = new MovingToHomeEventArgs();
            this.OnBeforeMoveToHome(e);
            if (!e.Cancel)
            {
                ar = this.state.MoveToHomeAsync(callback);
            }
            else
            {
                MovedEventArgs args = null;
                if (cachedIsHomed)
                {
                    args = new MovedEventArgs(this.CommandedPosition, this.motorPositionUnit, e.Cancel, false);
                }
                else
                {
                    args = new MovedEventArgs(double.NaN, this.motorPositionUnit, e.Cancel, false);
                }

                this.OnAfterMove(args);

                if (e.Exception != null)
                {
                    throw e.Exception;
                }
            }

            return ar;
        }

        /// <summary>
        /// <para>
        /// Move asynchronously moves the motion axis to the specified
        /// position.
        /// </para>
        /// </summary>
        /// <param name="position">The position to move to.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "<Pending>")]
        public IAsyncResult MoveAsync(double position)
        {
            return MoveAsync(position, null);
        }

        /// <summary>
        /// <para>
        /// Move asynchronously moves the motion axis to the specified
        /// position.
        /// </para>
        /// </summary>
        /// <param name="position">The position to move to.</param>
        /// <param name="callback">callback.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "<Pending>")]
        public IAsyncResult MoveAsync(double position, AsyncCallback callback)
        {
            // Follows the same flow as Move, except that the state starts the move with the
            // callback and its IAsyncResult is returned. A cancelled request returns null.
            IAsyncResult ar = null;

            if (log.IsDebugEnabled) { log.Debug("ID: " + this.id.ToString(this.numberFormatInfo) + " MoveAsync: " + position.ToString(this.numberFormatInfo)); }

            if (!this.IsInitialized)
            {
                throw new CanAxisException(CanAxisExceptionType.NotInitialized, "Axis ID: " + this.id.ToString() + " is not initialized.");
            }

            if (!object.ReferenceEquals(this.state, this.profilePositionState))
            {
                this.ChangeState(this.profilePositionState);
            }

            if (this.state == null)
            {
                throw new CanAxisException(CanAxisExceptionType.InvalidState, "Axis ID: " + this.id.ToString() + " state is null.");
            }

            double relativePosition, absolutePosition;

            if (this.MoveMode == AxisMoveMode.Absolute)
            {
                if (!this.IsHomed && !this.allowAbsolutePositionBeforeHome)
                {
                    throw new MotionAxisNotHomedException();
                }

                absolutePosition = position;
                relativePosition = absolutePosition - this.CommandedPosition;
            }
            else
            {
                // The relative branch tests homing explicitly and sets NaN; that matches Move,
                // where CommandedPosition is NaN in the same case.
                if (this.IsHomed || this.allowAbsolutePositionBeforeHome)
                {
                    absolutePosition = this.CommandedPosition + position;
                }
                else
                {
                    absolutePosition = double.NaN;
                }

                relativePosition = position;
            }

            MovingToPositionEventArgs e = new MovingToPositionEventArgs(absolutePosition, relativePosition, this.motorPositionUnit);
            this.OnBeforeMove(e);

            if (!e.Cancel)
            {
                position = position / this.motorPositionUnitScalar;
                // Converts to counts with truncation toward zero, as in Move.
                int internalPosition = (int)Math.Abs(position) * Math.Sign(position);
                ar = state.MoveAsync(internalPosition, callback);
            }
            else
            {
                MovedEventArgs args = null;
                if (cachedIsHomed)
                {
                    args = new MovedEventArgs(this.CommandedPosition, this.motorPositionUnit, e.Cancel, false);
                }
                else
                {
                    args = new MovedEventArgs(double.NaN, this.motorPositionUnit, e.Cancel, false);
                }

                this.OnAfterMove(args);

                if (e.Exception != null)
                {
                    throw e.Exception;
                }
            }

            return ar;
        }

        /// <summary>
        /// <para>
        /// Move asynchronously moves the motion axis to the specified
        /// position.
        /// </para>
        /// </summary>
        /// <param name="position">The position to move to.</param>
        /// <param name="unit">unit.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "<Pending>")]
        public IAsyncResult MoveAsync(double position, Unit unit)
        {
            return MoveAsync(position, unit, null);
        }

        /// <summary>
        /// <para>
        /// Move asynchronously moves the motion axis to the specified
        /// position.
        /// </para>
        /// </summary>
        /// <param name="position">The position to move to.</param>
        /// <param name="unit">unit.</param>
        /// <param name="callback">callback.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "<Pending>")]
        public IAsyncResult MoveAsync(double position, Unit unit, AsyncCallback callback)
        {
            // Converts the caller's unit into motor units first; the callback overload then
            // converts to counts.
            position = this.ConvertPosition(position, unit, this.motorPositionUnit);
            return this.MoveAsync(position, callback);
        }
        #endregion IAxisAsync

        #region Unit Conversion
        private double ConvertPosition(double position, Unit fromUnit, Unit toUnit)
        {
            // The UnitNumber is created once from the position converter and reused. Each call
            // sets the value in the source unit and reads it back in the target unit.
            if (this.positionUnitNumber == null)
            {
                this.positionUnitNumber = new UnitNumber(this.PositionConverter);
            }

            this.positionUnitNumber.SetValue(position, fromUnit);

            return this.positionUnitNumber.GetValue(toUnit);
        }

        private double ConvertVelocity(double value, Unit fromUnit, Unit toUnit)
        {
            if (this.velocityUnitNumber == null)
            {
                this.velocityUnitNumber = new UnitNumber(this.VelocityConverter);
            }

            this.velocityUnitNumber.SetValue(value, fromUnit);

            return this.velocityUnitNumber.GetValue(toUnit);
        }

        private double ConvertAcceleration(double value, Unit fromUnit, Unit toUnit)
        {
            if (this.accelerationUnitNumber == null)
            {
                this.accelerationUnitNumber = new UnitNumber(this.AccelerationConverter);
            }

            this.accelerationUnitNumber.SetValue(value, fromUnit);

            return this.accelerationUnitNumber.GetValue(toUnit);
        }
        #endregion

        #region Faults
        // since the faults can change from a thread, the access to the collection must 
        // be protected.
        private void FireFault(FaultEventArgs args)
        {
            // AddFault calls this while it holds the faults lock, so Fault handlers run inside
            // that lock.
            if (this.Fault != null)
            {
                this.Fault(this, args);
            }
        }

        private void FireFaultCleared(FaultEventArgs args)
        {
            if (this.FaultCleared != null)
            {
                this.FaultCleared(this, args);
            }
        }

        public event EventHandler<FaultEventArgs> Fault;
        public event EventHandler<FaultEventArgs> FaultCleared;

        private void OnErrorMappingEnabledChanged(ValueChangedEventArgs<bool> e)
        {
            if (ErrorMappingEnabledChanged != null)
            {
                ErrorMappingEnabledChanged(this, e);
            }
        }

        private void OnErrorMappingActiveChanged(ValueChangedEventArgs<bool> e)
        {
            if (ErrorMappingActiveChanged != null)
            {
                ErrorMappingActiveChanged(this, e);
            }
        }

        /// <summary>
        /// The list keeps duplicates as a count. Adding A twice raises Fault once, and FaultCleared
        /// for A comes only after both copies have been removed.
        /// </summary>
        private void AddFault(Fault fault)
        {
            bool lockTaken = false;
            object syncRoot = ((System.Collections.ICollection)faults).SyncRoot;
            try
            {
                // put a lock around this
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                // check and see if the fault already exists.
                bool first = (faults.Contains(fault) == false);
                faults.Add(fault);

                // only fire the fault event if this is the first one added.
                if (first) 
                {
                    FaultEventArgs args = new FaultEventArgs(fault);
                    this.FireFault(args);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(syncRoot);
                }
            }
        }

        private void RemoveFault(Fault fault)
        {
            bool lockTaken = false;
            object syncRoot = ((System.Collections.ICollection)faults).SyncRoot;
            try
            {
                // put a lock around this
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                // check and see if this is the last instance of the fault.
                faults.Remove(fault);
                // Remove drops one copy, and the event fires once no copy remains. If the fault
                // was not in the list at all, Remove does nothing and FaultCleared is still
                // raised.
                if (faults.Contains(fault) == false)
                {
                    FaultEventArgs args = new FaultEventArgs(fault);
                    // last instance of fault, so fire event.
                    this.FireFaultCleared(args);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(syncRoot);
                }
            }
        }
        #endregion Faults
        #endregion Private Methods

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(bool disposeOfManagedResources)
        {
            if (log.IsTraceEnabled) log.Trace("Dispose: " + disposeOfManagedResources);

            // The isDisposed guard makes repeated Dispose calls do nothing beyond logging.
            if (!isDisposed)
            {
                if (log.IsTraceEnabled) log.Trace("Resources not disposed.");
                if (disposeOfManagedResources)
                {
                    if (log.IsTraceEnabled) log.Trace("Disposing of managed resources.");

                    // Error-tracker handlers are removed first, then the drive handlers, which are
                    // removed only if the axis counts as initialized.
                    this.UnregisterErrorTrackerEvents();
                    this.UnregisterDS402Events();

                    this.positionDemandValueChangedEventHandler = null;
                    this.positionErrorValueChangedEventHandler = null;
                    this.velocityDemandValueChangedEventHandler = null;
                    this.statuswordChangedEventHandler = null;
                    this.modeOfOperationChangedHandler = null;
                    this.emergencyMessageHandler = null;
                    this.errorAddedHandler = null;
                    this.errorRemovedHandler = null;
                    this.errorsClearedHandler = null;

                    this.errorTracker = null;
                    // Afterwards Halt falls back to the drive. The move methods then find both the
                    // current state and their target state null, skip ChangeState, and throw
                    // CanAxisException with InvalidState.
                    this.state = null;
                    this.profileVelocityState = null;
                    this.profilePositionState = null;
                    this.homingState = null;

                    // Only these three public events are cleared; subscribers to the other events
                    // stay attached.
                    this.PositionChanged = null;
                    this.PositionErrorChanged = null;
                    this.VelocityChanged = null;

                    // Releases the converters created lazily by the conversion helpers.
                    if (this.accelerationUnitNumber != null)
                    {
                        this.accelerationUnitNumber.Dispose();
                        this.accelerationUnitNumber = null;
                    }

                    if (this.positionUnitNumber != null)
                    {
                        this.positionUnitNumber.Dispose();
                        this.positionUnitNumber = null;
                    }

                    if (this.velocityUnitNumber != null)
                    {
                        this.velocityUnitNumber.Dispose();
                        this.velocityUnitNumber = null;
                    }
                }
                if (log.IsTraceEnabled) log.Trace("Disposing of unmanaged resources.");

                // Set after both branches, so a call with false also marks the axis as disposed.
                this.isDisposed = true;
            }
            else
            {
                if (log.IsTraceEnabled) log.Trace("Resources already disposed.");
            }
        }
        #endregion
    }
}
