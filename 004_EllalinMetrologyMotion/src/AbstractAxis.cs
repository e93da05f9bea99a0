/*
 * Implements the shared behaviour of one stage axis, while a derived class supplies the
 * hardware-specific members. The constructor converts the configured limits and defaults into
 * motor units. Initialize then calls InitializeImplementation and passes the stored user maxima
 * and defaults through their setters so they are reconciled with the device values. The
 * Get...InUnit, Set... and Move... overloads convert between a caller's unit and the motor unit by
 * going through the converter's base unit. The blocking Move and MoveToHome wait on the derived
 * asynchronous calls and turn a failed or aborted StageAsyncResult into MoveFailedException.
 * Faults live in one locked list, with a second list marking simulated entries, and every add or
 * clear raises an event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    public abstract class AbstractAxis : IAxis
    {
        #region private fields

        /// <summary>
        /// Assigned once in the constructor after a null check and never replaced. Unit
        /// information, labels and device ids are all read from it on demand.
        /// </summary>
        private readonly AbstractAxisConfiguration configuration;
        /// <summary>
        /// Holds the entries of faults that were added as simulated. Only a fault still listed here
        /// can be cleared by a simulated RemoveFault, and a real AddFault of the same fault drops
        /// it from this list.
        /// </summary>
        private readonly List<Fault> simulatedFaults;
        private readonly AxisCoordinateSystemCollection coordinateSystems;
        /// <summary>
        /// Decides how MaxAcceleration combines the user maximum with the device maximum. The
        /// constructor sets both behaviours to MinOfDeviceAndUser, and derived classes can switch
        /// them through the protected properties.
        /// </summary>
        private MaxValueBehavior maxAccelerationBehavior;
        private MaxValueBehavior maxVelocityBehavior;
        /// <summary>
        /// The three converters are created lazily by their properties on first use. Dispose
        /// disposes only those that were actually created.
        /// </summary>
        private MotorPositionConverter positionConverter;
        private MotorVelocityConverter velocityConverter;
        private MotorAccelerationConverter accelerationConverter;
        private bool allowAbsolutePositionBeforeHome;
        /// <summary>
        /// Error mapping is applied only when this flag and supportsErrorMapping are both true; see
        /// ErrorMappingActive.
        /// </summary>
        private bool errorMappingEnabled;
        private AxisMoveMode moveMode;
        private bool supportsErrorMapping;
        /// <summary>
        /// The default and maximum fields hold user values in motor units. NaN means no user value
        /// was configured, and the getters then fall back to the device values.
        /// </summary>
        private double defaultAcceleration;
        private double defaultVelocity;
        private double maximumAcceleration;
        private double maximumVelocity;
        private bool isMoving;
        /// <summary>
        /// Position limits in motor units, taken from the configuration. They are NaN when not
        /// configured.
        /// </summary>
        private double lowerLimit;
        private double upperLimit;
        /// <summary>
        /// Guarded by its ICollection.SyncRoot in AddFault and RemoveFault. Faults exposes it
        /// read-only.
        /// </summary>
        private readonly List<Fault> faults;
        /// <summary>
        /// Lazily created read-only wrapper over faults, reused on every later call.
        /// </summary>
        private ReadOnlyCollection<Fault> readonlyFaults;

        #endregion private fields

        #region constructor

        /// <summary>
        /// Throws ArgumentNullException for a null config. Otherwise it converts every configured
        /// number-unit pair into the matching motor unit.
        /// </summary>
        protected AbstractAxis(AbstractAxisConfiguration config)
        {
            if(config == null)
            {
                throw new ArgumentNullException("config");
            }

            // Must be assigned before the conversions below, because the converter and unit
            // properties they call read configuration.
            this.configuration = config;
            
            // Initialize maximums and defaults to 'DeviceXXX'
            // Initialization will update the values if appropriate.
            this.maxAccelerationBehavior = MaxValueBehavior.MinOfDeviceAndUser;
            this.maxVelocityBehavior = MaxValueBehavior.MinOfDeviceAndUser;

            this.simulatedFaults = new List<Fault>();
            this.coordinateSystems = new AxisCoordinateSystemCollection();
            this.faults = new List<Fault>();

            // Open loop is the starting mode. ApplyMoveMode is not called here, so the derived
            // class is told about a mode only when MoveMode later changes.
            this.moveMode = AxisMoveMode.OpenLoop;
            this.supportsErrorMapping = configuration.SupportsErrorMapping;

            // Each configured pair is converted from its own unit into the motor unit, and an
            // unset (NaN) number stays NaN. Reading AccelerationConverter and the other converter
            // properties here already creates the cached converters.
            defaultAcceleration = ExtractNumberUnitPairValue(config.DefaultAcceleration, this.AccelerationConverter, AccelerationUnit);
            defaultVelocity = ExtractNumberUnitPairValue(config.DefaultVelocity, this.VelocityConverter, VelocityUnit);
            lowerLimit = ExtractNumberUnitPairValue(config.PositionLowerLimit, this.PositionConverter, PositionUnit);
            maximumAcceleration = ExtractNumberUnitPairValue(config.MaximumAcceleration, this.AccelerationConverter, this.AccelerationUnit);
            maximumVelocity = ExtractNumberUnitPairValue(config.MaximumVelocity, this.VelocityConverter, this.VelocityUnit);
            upperLimit = ExtractNumberUnitPairValue(config.PositionUpperLimit, this.PositionConverter, PositionUnit);
            // Starting Uninitialized keeps IsInitialized false until a derived class sets
            // HardwareDeviceState. Until then the Max setters only store the user field and never
            // touch the device.
            hardwareDeviceState = HardwareDeviceState.Uninitialized;
        }

        #endregion constructor

        #region public properties

        public AxisCoordinateSystemCollection CoordinateSystems
        {
            get { return this.coordinateSystems; }
        }

        /// <summary>
        /// The physical unit and scalar, together with their velocity and position counterparts,
        /// seed the converters. The motor units below are what the axis stores internally.
        /// </summary>
        public Unit PhysicalAccelerationUnit
        {
            get { return configuration.UnitInformation.PhysicalAccelerationUnit; }
        }

        public double PhysicalAccelerationUnitScalar
        {
            get { return configuration.UnitInformation.PhysicalAccelerationScalar; }
        }

        public Unit PhysicalPositionUnit
        {
            get { return configuration.UnitInformation.PhysicalPositionUnit; }
        }

        public double PhysicalPositionUnitScalar
        {
            get { return configuration.UnitInformation.PhysicalPositionScalar; }
        }

        public Unit PhysicalVelocityUnit
        {
            get { return configuration.UnitInformation.PhysicalVelocityUnit; }
        }

        public double PhysicalVelocityUnitScalar
        {
            get { return configuration.UnitInformation.PhysicalVelocityScalar; }
        }
        #region IAccelerationParameters implementation

        /// <summary>
        /// Built from the physical scalar and unit on first access and then cached for the life of
        /// the axis.
        /// </summary>
        public MotorAccelerationConverter AccelerationConverter
        {
            get
            {
                if(accelerationConverter == null)
                {
                    accelerationConverter = new MotorAccelerationConverter(this.PhysicalAccelerationUnitScalar, this.PhysicalAccelerationUnit);
                }
                return accelerationConverter;
            }
        }

        /// <summary>
        /// The motor unit in which Acceleration, DefaultAcceleration and MaxAcceleration are all
        /// expressed.
        /// </summary>
        public Unit AccelerationUnit
        {
            get { return configuration.UnitInformation.MotorAccelerationUnit; }
        }

        /// <summary>
        /// This class only stores and logs this flag; any effect on moves lies in derived code.
        /// </summary>
        public bool AllowAbsolutePositionBeforeHome
        {
            get
            {
                return allowAbsolutePositionBeforeHome;
            }
            set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing AllowAbsolutePositionBeforeHome from {1} to {2}",
                                    this.Label, allowAbsolutePositionBeforeHome, value);
                }
                allowAbsolutePositionBeforeHome = value;
            }
        }

        /// <summary>
        /// The effective default never exceeds the device default. With a device default of 500, a
        /// user value of 300 gives 300, a user value of 800 gives 500, and an unset user value
        /// gives 500.
        /// </summary>
        public double DefaultAcceleration
        {
            get
            {
                if(Double.IsNaN(defaultAcceleration))
                {
                    return DeviceDefaultAcceleration;
                }
                return Math.Min(this.DeviceDefaultAcceleration, defaultAcceleration);
            }
            // Private, and called only by Initialize to re-apply the configured value. It stores
            // motor units, and NaN is accepted to mean "use the device default".
            private set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing DefaultAcceleration from {1} (device) {2} (user) to {3} (user) {4}",
                                    Label, DeviceDefaultAcceleration, defaultAcceleration, value, AccelerationUnit);
                }

                if(!Double.IsNaN(value) && (value <= 0 || value > this.MaxAcceleration))
                {
                    string message = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.ValueMustBeGreaterThanZeroOrLessThanOrEqualToValue_Value");
                    message = string.Format(message, "MaxAcceleration");
                    throw new ArgumentOutOfRangeException("value", value, message);
                }
                defaultAcceleration = value;
            }
        }
        #endregion IAccelerationParameters implementation

        #region IVelocityParameters implementation

        /// <summary>
        /// Same rule as DefaultAcceleration: the user default is capped by the device default, and
        /// NaN falls back to the device default.
        /// </summary>
        public double DefaultVelocity
        {
            get
            {
                if(Double.IsNaN(defaultVelocity))
                {
                    return DeviceDefaultVelocity;
                }
                return Math.Min(this.DeviceDefaultVelocity, defaultVelocity);
            }
            // Called only by Initialize, with the stored user value converted to motor units.
            private set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing DefaultVelocity from {1} (device) {2} (user) to {3} (user) {4}",
                                    Label, DeviceDefaultVelocity, defaultVelocity, value, VelocityUnit);
                }

                if(!Double.IsNaN(value) && (value <= 0 || value > this.MaxVelocity))
                {
                    string message = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.ValueMustBeGreaterThanZeroOrLessThanOrEqualToValue_Value");
                    message = string.Format(message, "MaxVelocity");
                    throw new ArgumentOutOfRangeException("value", value, message);
                }
                defaultVelocity = value;
            }
        }
        #endregion IVelocityParameters implementation
        
        /// <summary>
        /// Active needs both hardware support and the user flag. For example, enabling mapping on
        /// an axis whose SupportsErrorMapping is false leaves this false.
        /// </summary>
        public bool ErrorMappingActive
        {
            get
            {
                return SupportsErrorMapping && ErrorMappingEnabled;
            }
        }

        public bool ErrorMappingEnabled
        {
            get
            {
                return errorMappingEnabled;
            }
            set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing ErrorMappingEnabled from {1} to {2}",
                                    Label, errorMappingEnabled, value);
                }

                // EnableErrorMapping runs only on a real change, so assigning the same value twice
                // calls the derived hook once. The change is logged either way.
                if(this.errorMappingEnabled != value)
                {
                    this.errorMappingEnabled = value;
                    EnableErrorMapping(errorMappingEnabled);
                }
            }
        }
        /// <summary>
        /// A base axis reports no external closed loop and ignores writes. Derived classes that
        /// support it override both accessors together with SupportsExternalClosedLoop.
        /// </summary>
        public virtual bool ExternalClosedLoopEnabled
        {
            get
            {
                return false;
            }
            set { /* Do Nothing. */ }
        }
        
        /// <summary>
        /// The wrapper is a live view over the same list. Callers see faults added or cleared later
        /// without fetching again, but they cannot change the list themselves.
        /// </summary>
        public ReadOnlyCollection<Fault> Faults
        {
            get
            {
                if(readonlyFaults == null)
                {
                    readonlyFaults = new ReadOnlyCollection<Fault>(faults);
                }
                return readonlyFaults;
            }
        }

        /// <summary>
        /// Whether or not the current position is on or past either limit (high/low).
        /// </summary>
        public bool InLimit
        {
            get { return IsLowLimit || IsHighLimit; }
        }

        public bool IsMoving
        {
            get
            {
                return isMoving;
            }
            // Moving or NotMoving fires only on a transition, so derived code can assign this on
            // every status poll without repeating events.
            protected set
            {
                if(this.isMoving != value)
                {
                    if(log.IsInfoEnabled)
                    {
                        log.InfoFormat("Axis {0} - Moving: {1}", this.Label, value);
                    }
                    this.isMoving = value;
                    if(this.isMoving)
                    {
                        OnMoving(EventArgs.Empty);
                    }
                    else
                    {
                        OnNotMoving(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Every log line and every MoveFailedException message is tagged with this label.
        /// </summary>
        public string Label
        {
            get
            {
                if(this.configuration == null)
                {
                    return "unknown";
                }
                return this.configuration.Label;
            }
        }

        /// <summary>
        /// Maximum Acceleration.
        /// Actual current value used should be stored in AccelerationSetting. 
        /// </summary>
        public double MaxAcceleration
        {
            // With no user maximum, UserOnly falls back to the default acceleration and
            // MinOfDeviceAndUser to the device maximum. With a user maximum of 300 and a device
            // maximum of 500, both modes return 300. With a device maximum of 200,
            // MinOfDeviceAndUser returns 200 while UserOnly still returns 300.
            get
            {
                if(Double.IsNaN(maximumAcceleration))
                {
                    // No upper bound specified, return either the min of the defaults or 
                    // the device's Maximum acceleration
                    if(maxAccelerationBehavior == MaxValueBehavior.UserOnly)
                    {
                        return DefaultAcceleration;
                    }

                    return this.DeviceMaxAcceleration;
                }
                
                // There is an upper bound defined.
                if(maxAccelerationBehavior == MaxValueBehavior.UserOnly)
                {
                    return maximumAcceleration;
                }

                return Math.Min(this.DeviceMaxAcceleration, maximumAcceleration);
            }
            set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing MaxAcceleration from {1} (device) {2} (user) to {3} (user) {4}",
                        Label, DeviceMaxAcceleration, maximumAcceleration, value,
                        AccelerationUnit);
                }

                // Zero and negative maxima are rejected with ArgumentOutOfRangeException. NaN is
                // allowed and stands for "fall back to the default acceleration".
                if(!Double.IsNaN(value) && value <= 0)
                {
                    string message = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.ValueMustBeGreaterThanZero");
                    throw new ArgumentOutOfRangeException("value", value, message);
                }

                if(Double.IsNaN(value))
                {
                    value = DefaultAcceleration;
                }
                
                // Compared against the effective maximum, so assigning the value already in force
                // does nothing, including the clamp below.
                if(value != MaxAcceleration)
                {
                    // current acceleration is larger than the maximum and we are not just resetting the
                    // maximum acceleration to the same value
                    if(IsInitialized && this.Acceleration > value)
                    {
                        if(log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Current acceleration is greater than the max acceleration. Setting current acceleration to equal max acceleration.", Label);
                        }
                        this.Acceleration = value;
                    }

                    // When the device can hold its own maximum, the value is written there and the
                    // user field keeps its old content. Otherwise the user field stores it, and
                    // the getter combines it with the device maximum on every read.
                    if(IsInitialized && this.DeviceSupportsSetMaxAcceleration)
                    {
                        DeviceMaxAcceleration = value;
                    }
                    else
                    {
                        maximumAcceleration = value;
                    }
                }
            }
        }

        /// <summary>
        /// Maximum Velocity.
        /// Actual current value used should be stored in VelocitySetting. 
        /// </summary>
        public double MaxVelocity
        {
            // Same selection as MaxAcceleration: a NaN user value means the default velocity under
            // UserOnly and the device maximum otherwise, and a set value is capped by the device
            // maximum unless the behaviour is UserOnly.
            get
            {
                if(Double.IsNaN(maximumVelocity))
                {
                    // No user max velocity specified, return either the min of defaults or 
                    // the device max velocity.
                    if(maxVelocityBehavior == MaxValueBehavior.UserOnly)
                    {
                        return DefaultVelocity;
                    }

                    return this.DeviceMaxVelocity;
                }

                // There is a user max velocity specified.
                if(maxVelocityBehavior == MaxValueBehavior.UserOnly)
                {
                    return maximumVelocity;
                }

                return Math.Min(this.DeviceMaxVelocity, maximumVelocity);
            }
            set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing MaxVelocity from {1} (device) {2} (user) to {3} (user) {4}",
                                    Label, DeviceMaxVelocity, maximumVelocity, value, VelocityUnit);
                }

                // Zero and negative maxima are rejected. NaN is replaced by DefaultVelocity before
                // the comparison below.
                if(!Double.IsNaN(value) && value <= 0)
                {
                    string message = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.ValueMustBeGreaterThanZero");
                    throw new ArgumentOutOfRangeException("value", value, message);
                }

                if(Double.IsNaN(value))
                {
                    value = DefaultVelocity;
                }

                if(value != MaxVelocity)
                {
                    // current velocity is larger than the maximum and we are not just resetting the
                    // maximum velocity to the same value
                    if(IsInitialized && this.Velocity > value)
                    {
                        if(log.IsDebugEnabled)
                        {
                            log.DebugFormat("Axis {0} - Current velocity is greater than the max velocity. Setting current velocity to equal max velocity.", Label);
                        }
                        this.Velocity = value;
                    }

                    // The value goes to the device when the device supports it and is initialized,
                    // and to the user field otherwise.
                    if(IsInitialized && this.DeviceSupportsSetMaxVelocity)
                    {
                        DeviceMaxVelocity = value;
                    }
                    else
                    {
                        maximumVelocity = value;
                    }
                }
            }
        }

        public AxisMoveMode MoveMode
        {
            get
            {
                return this.moveMode;
            }
            set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing MoveMode from {1} to {2}", 
                                    Label, moveMode, value);
                }

                // ApplyMoveMode is called only on a real change, with the mode already stored.
                if(this.moveMode != value)
                {
                    this.moveMode = value;
                    ApplyMoveMode(this.moveMode);
                }
            }
        }

        public MotorPositionConverter PositionConverter
        {
            get
            {
                if(positionConverter == null)
                {
                    positionConverter = new MotorPositionConverter(this.PhysicalPositionUnitScalar, this.PhysicalPositionUnit);
                }
                return positionConverter;
            }
        }

        /// <summary>
        /// Limits are held in motor units. Nothing here checks them against each other or against
        /// move targets.
        /// </summary>
        public virtual double PositionLowerLimit
        {
            get
            {
                return this.lowerLimit;
            }
            set
            {
                this.lowerLimit = value;
            }
        }

        public Unit PositionUnit
        {
            get { return configuration.UnitInformation.MotorPositionUnit; }
        }

        public virtual double PositionUpperLimit
        {
            get
            {
                return this.upperLimit;
            }
            set
            {
                this.upperLimit = value;
            }
        }

        public bool SupportsErrorMapping
        {
            get
            {
                return supportsErrorMapping;
            }
            // When support changes, the current enabled flag is passed to EnableErrorMapping
            // again, so the derived hook can apply or drop mapping to match ErrorMappingActive.
            protected set
            {
                if(log.IsDebugEnabled)
                {
                    log.DebugFormat("Axis {0} - Changing SupportsErrorMapping from {1} to {2}",
                                    Label, supportsErrorMapping, value);
                }

                if(supportsErrorMapping != value)
                {
                    supportsErrorMapping = value;
                    EnableErrorMapping(errorMappingEnabled);
                }
            }
        }

        public virtual bool SupportsExternalClosedLoop
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Lazily created on first access like the other converters and disposed in Dispose.
        /// </summary>
        public MotorVelocityConverter VelocityConverter
        {
            get
            {
                if(velocityConverter == null)
                {
                    velocityConverter = new MotorVelocityConverter(this.PhysicalVelocityUnitScalar, this.PhysicalVelocityUnit);
                }
                return velocityConverter;
            }
        }

        public Unit VelocityUnit
        {
            get { return configuration.UnitInformation.MotorVelocityUnit; }
        }

        #endregion public properties

        #region abstract members

        /// <summary>
        /// Get the Acceleration, in motor native unit. If the host does not provide 
        /// a way to read current value, returns the SetAcceleration value.
        /// </summary>
        public abstract double Acceleration { get; set; }




        /// <summary>
        /// Absolute encoder position, in motor native unit. This is the motion host's 
        /// actual position. Not abstractable.
        /// </summary>
        public abstract double ActualPosition { get; }

        /// <summary>
        /// Commanded position of the axis.
        /// </summary>
        /// <remarks>The commanded position is actual position plus 
        /// position error</remarks>
        /// <value>The position..</value>
        public abstract double CommandedPosition { get; }

        /// <summary>
        /// Expose the way to get homing method. Not implemented in axis APIs.
        /// </summary>
        public abstract HomingMethod HomingMethod { get; }

        /// <summary>
        /// Read together with IsLowLimit by InLimit.
        /// </summary>
        public abstract bool IsHighLimit { get; }

        /// <summary>
        /// Indicates if the home operation has completed successfully.
        /// </summary>
        public abstract bool IsHomed { get; }

        public abstract bool IsLowLimit { get; }

        public abstract bool OperationEnabled { get; set; }

        /// <summary>
        /// Position error, in motor native unit.
        /// </summary>
        public abstract double PositionError { get; }

        /// <summary>
        /// Get the Velocity, in motor native unit. If the host does not provide a 
        /// way to read current value, returns the SetVelocity value.
        /// </summary>
        public abstract double Velocity { get; set; }

        public abstract void Halt();

        /// <summary>
        /// Every position move ends here. The unit overloads convert to the motor unit first, and
        /// Move blocks on the result returned here.
        /// </summary>
        public abstract IAsyncResult MoveAsync(double position, AsyncCallback callback);

        public abstract void MoveAtVelocity(double velocity);

        /// <summary>
        /// Move to home position asynchronously.
        /// </summary>
        /// <param name="callback"></param>
        /// <returns>IAsyncResult, returns null if platform returns E_AXIS_ALREADY_REF</returns>
        public abstract IAsyncResult MoveToHomeAsync(AsyncCallback callback);

        /// <summary>
        /// The Device* members are what the derived controller reports. DefaultAcceleration,
        /// MaxAcceleration and their velocity counterparts combine them with the user fields.
        /// </summary>
        protected abstract double DeviceDefaultAcceleration { get; }

        protected abstract double DeviceDefaultVelocity { get; }

        protected abstract double DeviceMaxAcceleration { get; set; }

        protected abstract double DeviceMaxVelocity { get; set; }

        /// <summary>
        /// When true and the axis is initialized, the MaxAcceleration setter writes to
        /// DeviceMaxAcceleration instead of the user field.
        /// </summary>
        protected abstract bool DeviceSupportsSetMaxAcceleration { get; }

        protected abstract bool DeviceSupportsSetMaxVelocity { get; }

        /// <summary>
        /// Called by the MoveMode setter only when the mode changes.
        /// </summary>
        protected abstract void ApplyMoveMode(AxisMoveMode mode);

        /// <summary>
        /// Initialize calls this only while the axis is not initialized. It then checks
        /// IsInitialized again, so the limits are applied only if this method set
        /// HardwareDeviceState to Initialized.
        /// </summary>
        protected abstract void InitializeImplementation();
        #endregion abstract members

        #region public methods
        /// <summary>
        /// Converts in two steps: the motor-unit value goes into the converter's base unit and then
        /// into the requested unit. Both steps are skipped when the units already match.
        /// </summary>
        public double GetAccelerationInUnit(Unit unit)
        {
            double result = this.Acceleration;
            if (unit != this.AccelerationUnit)
            {
                result = this.AccelerationConverter.ConvertToBaseUnit(result, this.AccelerationUnit);
                result = this.AccelerationConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        /// <summary>
        /// Works out how many motor units make up one of the given unit, and returns how many
        /// decimal places that unit needs to show one motor unit. If one unit equals 1000 motor
        /// units, log10 is 3 and the result is 3. A ratio of 250 gives about 2.4, which is rounded
        /// up to 3. A ratio of 0.001 gives a negative log and the result 0.
        /// </summary>
        public int GetAccelerationDecimalPrecision(Unit unit)
        {
            int decimalPlaces = 0;
            MotorAccelerationConverter converter = this.AccelerationConverter;
            double ten = 1.0;
            try
            {
                ten = converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(1.0, unit), this.AccelerationUnit);
            }
            finally
            {
                // Runs in finally, so it also runs when the conversion throws, with ten still 1.0.
                // The exception still propagates to the caller.
                double log = Math.Log10(ten);
                if (log > 0.0)
                {
                    decimalPlaces = (int)Math.Ceiling(log);
                }
            }
            return decimalPlaces;
        }

        /// <summary>
        /// Same two-step conversion through the base unit, here applied to the encoder position
        /// with the position converter.
        /// </summary>
        public double GetActualPositionInUnit(Unit unit)
        {
            double result = this.ActualPosition;
            if (unit != this.PositionUnit)
            {
                result = this.positionConverter.ConvertToBaseUnit(result, this.PositionUnit);
                result = this.positionConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        /// <summary>
        /// Same conversion applied to the commanded position instead of the actual one.
        /// </summary>
        public double GetCommandedPositionInUnit(Unit unit)
        {
            double result = this.CommandedPosition;
            if (unit != this.PositionUnit)
            {
                result = this.positionConverter.ConvertToBaseUnit(result, this.PositionUnit);
                result = this.positionConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        /// <summary>
        /// Converts the effective default, which is already capped by the device default.
        /// </summary>
        public double GetDefaultAccelerationInUnit(Unit unit)
        {
            double result = this.DefaultAcceleration;
            if (unit != this.AccelerationUnit)
            {
                result = this.AccelerationConverter.ConvertToBaseUnit(result, this.AccelerationUnit);
                result = this.AccelerationConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        public double GetDefaultVelocityInUnit(Unit unit)
        {
            double result = this.DefaultVelocity;
            if (unit != this.VelocityUnit)
            {
                result = this.VelocityConverter.ConvertToBaseUnit(result, this.VelocityUnit);
                result = this.VelocityConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        /// <summary>
        /// Converts the effective maximum as chosen by MaxAcceleration, including the device cap.
        /// </summary>
        public double GetMaxAccelerationInUnit(Unit unit)
        {
            double result = this.MaxAcceleration;
            if (unit != this.AccelerationUnit)
            {
                result = this.AccelerationConverter.ConvertToBaseUnit(result, this.AccelerationUnit);
                result = this.AccelerationConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        public double GetMaxVelocityInUnit(Unit unit)
        {
            double result = this.MaxVelocity;
            if (unit != this.VelocityUnit)
            {
                result = this.VelocityConverter.ConvertToBaseUnit(result, this.VelocityUnit);
                result = this.VelocityConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        /// <summary>
        /// Same decimal-place rule as GetAccelerationDecimalPrecision, applied to position units.
        /// </summary>
        public int GetPositionDecimalPrecision(Unit unit)
        {
            int decimalPlaces = 0;
            MotorPositionConverter converter = this.PositionConverter;
            double ten = 1.0;
            try
            {        
                ten = converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(1.0, unit), this.PositionUnit);
            }
            finally
            {
                double log = Math.Log10(ten);
                if (log > 0.0)
                {
                    decimalPlaces = (int)Math.Ceiling(log);
                }
            }
            return decimalPlaces;
        }

        /// <summary>
        /// Converts the stored lower limit; a NaN limit stays NaN through the conversion.
        /// </summary>
        public double GetPositionLowerLimitInUnit(Unit unit)
        {
            double result = this.PositionLowerLimit;
            if (unit != this.PositionUnit)
            {
                result = this.positionConverter.ConvertToBaseUnit(result, this.PositionUnit);
                result = this.positionConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        public double GetPositionUpperLimitInUnit(Unit unit)
        {
            double result = this.PositionUpperLimit;
            if (unit != this.PositionUnit)
            {
                result = this.positionConverter.ConvertToBaseUnit(result, this.PositionUnit);
                result = this.positionConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        /// <summary>
        /// Reads the current Velocity from the derived class and converts it as the other getters
        /// do.
        /// </summary>
        public double GetVelocityInUnit(Unit unit)
        {
            double result = this.Velocity;
            if (unit != this.VelocityUnit)
            {
                result = this.VelocityConverter.ConvertToBaseUnit(result, this.VelocityUnit);
                result = this.VelocityConverter.ConvertFromBaseUnit(result, unit);
            }
            return result;
        }

        /// <summary>
        /// Same decimal-place rule, applied to velocity units.
        /// </summary>
        public int GetVelocityDecimalPrecision(Unit unit)
        {
            int decimalPlaces = 0;
            MotorVelocityConverter converter = this.VelocityConverter;
            double ten = 1.0;
            try
            {
                ten = converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(1.0, unit), this.VelocityUnit);
            }
            finally
            {
                double log = Math.Log10(ten);
                if (log > 0.0)
                {
                    decimalPlaces = (int)Math.Ceiling(log);
                }
            }
            return decimalPlaces;
        }

        /// <summary>
        /// Blocks the calling thread until the derived MoveAsync signals its wait handle. A null
        /// result means there is nothing to wait for, and the method returns at once without error.
        /// </summary>
        public virtual void Move(double position)
        {
            IAsyncResult result = MoveAsync(position, null);

            // Wait for move to complete, which is what the caller expects.
            if(result != null)
            {
                result.AsyncWaitHandle.WaitOne();

                // Only a StageAsyncResult carries a MoveResult. Any other IAsyncResult is treated
                // as success once it is signalled.
                StageAsyncResult stageAsyncResult = result as StageAsyncResult;
                if(stageAsyncResult != null)
                {
                    // An error is reported in preference to an abort when both flags are set, and
                    // both cases throw MoveFailedException with the axis label.
                    if(stageAsyncResult.MoveResult.HasError)
                    {
                        string error = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.MoveFailedError_Axis");
                        error = string.Format(error, Label);
                        throw new MoveFailedException(error);
                    }
                    if(stageAsyncResult.MoveResult.MoveAborted)
                    {
                        string error = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.MoveFailedAborted_Axis");
                        error = string.Format(error, Label);
                        throw new MoveFailedException(error);
                    }
                }
            }
        }

        /// <summary>
        /// Converts to the motor position unit and then calls the virtual Move, so an override of
        /// Move also covers unit-based calls.
        /// </summary>
        public void Move(double position, Unit unit)
        {
            if(unit != PositionUnit)
            {
                position = PositionConverter.ConvertToBaseUnit(position, unit);
                position = PositionConverter.ConvertFromBaseUnit(position, PositionUnit);
            }

            Move(position);
        }

        public IAsyncResult MoveAsync(double position)
        {
            return MoveAsync(position, null);
        }

        public IAsyncResult MoveAsync(double position, Unit unit)
        {
            return MoveAsync(position, unit, null);
        }

        /// <summary>
        /// The other MoveAsync overloads funnel into this one, which converts the position to the
        /// motor unit before calling the derived MoveAsync.
        /// </summary>
        public IAsyncResult MoveAsync(double position, Unit unit, AsyncCallback callback)
        {
            if(unit != PositionUnit)
            {
                position = PositionConverter.ConvertToBaseUnit(position, unit);
                position = PositionConverter.ConvertFromBaseUnit(position, PositionUnit);
            }

            return MoveAsync(position, callback);
        }

        /// <summary>
        /// Converts the velocity into the motor velocity unit before the derived MoveAtVelocity.
        /// </summary>
        public void MoveAtVelocity(double velocity, Unit unit)
        {
            if(unit != VelocityUnit)
            {
                velocity = VelocityConverter.ConvertToBaseUnit(velocity, unit);
                velocity = VelocityConverter.ConvertFromBaseUnit(velocity, VelocityUnit);
            }

            MoveAtVelocity(velocity);
        }

        /// <summary>
        /// Same wait-and-check as Move, but on the homing operation. A null result returns without
        /// waiting and without error.
        /// </summary>
        public virtual void MoveToHome()
        {
            IAsyncResult result = MoveToHomeAsync(null);

            // Wait for move to complete, which is what the caller expects.
            if(result != null)
            {
                result.AsyncWaitHandle.WaitOne();

                StageAsyncResult stageAsyncResult = result as StageAsyncResult;
                if(stageAsyncResult != null)
                {
                    if(stageAsyncResult.MoveResult.HasError)
                    {
                        string error = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.MoveFailedError_Axis"); 
                        error = string.Format(error, Label);
                        throw new MoveFailedException(error);
                    }
                    if(stageAsyncResult.MoveResult.MoveAborted)
                    {
                        string error = MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.MoveFailedAborted_Axis"); 
                        error = string.Format(error, Label);
                        throw new MoveFailedException(error);
                    }
                }
            }
        }

        public IAsyncResult MoveToHomeAsync()
        {
            return MoveToHomeAsync(null);
        }

        /// <summary>
        /// Converts to the motor unit and assigns through the abstract Acceleration, so any range
        /// check is the derived class's own. The value is not compared with MaxAcceleration here.
        /// </summary>
        public void SetAcceleration(double value, Unit unit)
        {
            if(log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - Setting acceleration to {1} {2}",
                                Label, value, unit);
            }

            if(unit != this.AccelerationUnit)
            {
                value = this.AccelerationConverter.ConvertToBaseUnit(value, unit);
                value = this.AccelerationConverter.ConvertFromBaseUnit(value, this.AccelerationUnit);
            }
            this.Acceleration = value;
        }

        /// <summary>
        /// Goes through the MaxAcceleration setter, so after conversion a zero or negative value
        /// throws and NaN falls back to the default. A lower maximum also pulls the running
        /// acceleration down.
        /// </summary>
        public void SetMaxAcceleration(double value, Unit unit)
        {
            if(log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - Setting max acceleration to {1} {2}",
                                Label, value, unit);
            }

            if(unit != this.AccelerationUnit)
            {
                value = this.AccelerationConverter.ConvertToBaseUnit(value, unit);
                value = this.AccelerationConverter.ConvertFromBaseUnit(value, this.AccelerationUnit);
            }
            this.MaxAcceleration = value;
        }

        /// <summary>
        /// Goes through the MaxVelocity setter, with the same rejection, NaN fallback and clamping
        /// of the running velocity.
        /// </summary>
        public void SetMaxVelocity(double value, Unit unit)
        {
            if(log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - Setting max velocity to {1} {2}",
                                Label, value, unit);
            }

            if(unit != this.VelocityUnit)
            {
                value = this.VelocityConverter.ConvertToBaseUnit(value, unit);
                value = this.VelocityConverter.ConvertFromBaseUnit(value, this.VelocityUnit);
            }
            this.MaxVelocity = value;
        }

        /// <summary>
        /// Converts and assigns the abstract Velocity directly, with no check against MaxVelocity
        /// here.
        /// </summary>
        public void SetVelocity(double value, Unit unit)
        {
            if(log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} - Setting velocity to {1} {2}",
                                Label, value, unit);
            }

            if(unit != this.VelocityUnit)
            {
                value = this.VelocityConverter.ConvertToBaseUnit(value, unit);
                value = this.VelocityConverter.ConvertFromBaseUnit(value, this.VelocityUnit);
            }
            this.Velocity = value;
        }
        #endregion public methods

        #region events
        #region Moved
        public event EventHandler<MovedEventArgs> Moved;
        
        /// <summary>
        /// Logs the outcome and then raises Moved synchronously on the caller's thread. Handlers
        /// therefore finish before this method returns.
        /// </summary>
        protected virtual void OnMoved(MovedEventArgs e)
        {
            if(log.IsInfoEnabled)
            {
                log.InfoFormat("Axis {0} - Moved - position: {1}; aborted: {2}; error: {3}",
                            Label, e.Position, e.MoveAborted, e.HasError);
            }

            if(Moved != null)
            {
                Moved(this, e);
            }
        }
        #endregion Moved

        #region MovingToPosition
        public event EventHandler<MovingToPositionEventArgs> MovingToPosition;

        /// <summary>
        /// Like the other raisers below, it calls the handlers only when at least one is attached,
        /// and it runs them synchronously.
        /// </summary>
        protected virtual void OnMovingToPosition(MovingToPositionEventArgs e)
        {
            if(MovingToPosition != null)
            {
                MovingToPosition(this, e);
            }
        }
        #endregion MovingToPosition

        #region MovingToHome
        public event EventHandler<MovingToHomeEventArgs> MovingToHome;

        protected virtual void OnMovingToHome(MovingToHomeEventArgs e)
        {
            if(MovingToHome != null)
            {
                MovingToHome(this, e);
            }
        }
        #endregion MovingToHome

        #region ErrorMappingActiveChanged
        public event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingActiveChanged;
        
        protected virtual void OnErrorMappingActiveChanged(ValueChangedEventArgs<bool> e)
        {
            if(ErrorMappingActiveChanged != null)
            {
                ErrorMappingActiveChanged(this, e);
            }
        }
        #endregion ErrorMappingActiveChanged

        #region ErrorMappingEnabledChanged
        public event EventHandler<ValueChangedEventArgs<bool>> ErrorMappingEnabledChanged;
        
        protected virtual void OnErrorMappingEnabledChanged(ValueChangedEventArgs<bool> e)
        {
            if(ErrorMappingEnabledChanged != null)
            {
                ErrorMappingEnabledChanged(this, e);
            }
        }
        #endregion ErrorMappingEnabledChanged

        #region Fault
        public event EventHandler<FaultEventArgs> Fault;

        /// <summary>
        /// AddFault calls this while it holds the fault list lock, so handlers run under that lock.
        /// </summary>
        protected virtual void OnFault(FaultEventArgs e)
        {
            if(Fault != null)
            {
                Fault(this, e);
            }
        }
        #endregion Fault

        #region FaultCleared
        public event EventHandler<FaultEventArgs> FaultCleared;

        /// <summary>
        /// RemoveFault calls this while it holds the same lock, after the fault has left the list.
        /// </summary>
        protected virtual void OnFaultCleared(FaultEventArgs e)
        {
            if(FaultCleared != null)
            {
                FaultCleared(this, e);
            }
        }
        #endregion FaultCleared

        #region InitializeConfirmation
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// Derived code can check HaveInitializeConfirmationListeners before deciding to raise
        /// this.
        /// </summary>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if(InitializeConfirmation != null)
            {
                InitializeConfirmation(this, e);
            }
        }
        #endregion InitializeConfirmation

        #region Moving
        public event EventHandler Moving;
        
        /// <summary>
        /// Raised by the IsMoving setter only on a change to true.
        /// </summary>
        protected virtual void OnMoving(EventArgs e)
        {
            if(Moving != null)
            {
                Moving(this, e);
            }
        }
        #endregion Moving

        #region NotMoving
        public event EventHandler NotMoving;

        /// <summary>
        /// Raised by the IsMoving setter only on a change to false.
        /// </summary>
        protected virtual void OnNotMoving(EventArgs e)
        {
            if(NotMoving != null)
            {
                NotMoving(this, e);
            }
        }
        #endregion NotMoving

        #region PositionChanged
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Logs the position and its unit at debug level before notifying listeners.
        /// </summary>
        protected virtual void OnPositionChanged(PositionChangedEventArgs e)
        {
            if(log.IsDebugEnabled)
            {
                log.DebugFormat("Axis {0} Position Changed: {1} {2}",
                                this.Label, e.Position, e.Unit);
            }

            if(PositionChanged != null)
            {
                PositionChanged(this, e);
            }
        }
        #endregion PositionChanged

        #region PositionErrorChanged
        public event EventHandler<PositionErrorChangedEventArgs> PositionErrorChanged;

        protected virtual void OnPositionErrorChanged(PositionErrorChangedEventArgs e)
        {
            if(PositionErrorChanged != null)
            {
                PositionErrorChanged(this, e);
            }
        }
        #endregion PositionErrorChanged

        #region StatusChanged
        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// To be called when the status has changed.  
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnStatusChanged(StatusChangedEventArgs e)
        {
            // Raised only when derived code calls this method.
            if(StatusChanged != null)
            {
                StatusChanged(this, e);
            }
        }
        #endregion StatusChanged

        #region VelocityChanged
        public event EventHandler<VelocityChangedEventArgs> VelocityChanged;
        
        protected virtual void OnVelocityChanged(VelocityChangedEventArgs e)
        {
            if(VelocityChanged != null)
            {
                VelocityChanged(this, e);
            }
        }
        #endregion VelocityChanged

        #endregion events

        #region Dispose
        /// <summary>
        /// Dispose() calls Dispose(true)
        /// </summary>
        public void Dispose()
        {
            // Runs the managed clean-up and then takes the object off the finalization queue,
            // because Dispose(true) has already done everything the finalizer would do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// NOTE: Leave out the finalizer altogether if this class doesn't 
        /// own unmanaged resources itself, but leave the other methods
        /// exactly as they are. 
        /// </summary>
        ~AbstractAxis()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        protected virtual void Dispose(bool disposeManaged)
        {
            // The flag is set before the work starts, so a second call returns at once.
            if(!isDisposed)
            {
                isDisposed = true;
                if(disposeManaged)
                {
                    // Dispose managed resources.
                    // There is no good way to detach from the following events that are raised by other objects:
                    // MotionPlatform, ErrorMappingData (in some derived classes).
                    this.Moved = null;
                    this.MovingToPosition = null;
                    this.MovingToHome = null;
                    this.ErrorMappingActiveChanged = null;
                    this.ErrorMappingEnabledChanged = null;
                    this.Fault = null;
                    this.FaultCleared = null;
                    this.PositionChanged = null;
                    this.PositionErrorChanged = null;
                    this.StatusChanged = null;
                    this.VelocityChanged = null;

                    // Each coordinate system in the collection is disposed along with the axis.
                    foreach (IAxisCoordinateSystem coordinateSystem in this.CoordinateSystems)
                    {
                        coordinateSystem.Dispose();
                    }

                    // A converter is disposed only if its lazy property ever created it.
                    if(this.positionConverter != null)
                    {
                        this.positionConverter.Dispose();
                    }
                    if(this.velocityConverter != null)
                    {
                        this.velocityConverter.Dispose();
                    }
                    if(this.accelerationConverter != null)
                    {
                        this.accelerationConverter.Dispose();
                    }
                }
                // Dispose unmanaged resources.
            }
        }
        #endregion



        #region Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice Members
        private HardwareDeviceState hardwareDeviceState;

        public int DeviceId
        {
            get
            {
                return this.configuration.AxisId;
            }
        }

        public string DeviceIdString
        {
            get
            {
                return this.configuration.AxisIdString;
            }
        }

        /// <summary>
        /// Derived classes set this. IsInitialized, the Max setters and Initialize all depend on
        /// it.
        /// </summary>
        public HardwareDeviceState HardwareDeviceState
        {
            get
            {
                return hardwareDeviceState;
            }
            protected set
            {
                hardwareDeviceState = value;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return (this.HardwareDeviceState == HardwareDeviceState.Initialized);
            }
        }

        /// <summary>
        /// Initializes the Axis.
        /// </summary>
        /// <remarks>When not inherited, invokes the InitializeImplementation.</remarks>
        public virtual void Initialize()
        {
            // A call on an already initialized axis does nothing.
            if(IsInitialized)
            {
                return;
            }

            InitializeImplementation();

            // If the implementation did not reach Initialized, the stored user values stay
            // untouched and nothing is written to the device.
            if(IsInitialized)
            {
                // Reset Max* variables which will update to Device* value if below or min of user speed, as appropriate.
                double max = maximumAcceleration;
                if (!Double.IsNaN(max))
                {
                    maximumAcceleration = Double.NaN;
                    MaxAcceleration = max;
                }
                max = maximumVelocity;
                if (!Double.IsNaN(max))
                {
                    maximumVelocity = Double.NaN;
                    MaxVelocity = max;
                }
                // Defaults are re-applied after the maxima. Once cleared, each field reads as the
                // device default until it is reassigned.
                double defaultValue = defaultAcceleration;
                if (!Double.IsNaN(defaultValue))
                {
                    defaultAcceleration = Double.NaN;
                    DefaultAcceleration = defaultValue;
                }
                defaultValue = defaultVelocity;
                if (!Double.IsNaN(defaultValue))
                {
                    defaultVelocity = Double.NaN;
                    DefaultVelocity = defaultValue;
                }

                // The running acceleration and velocity start at the effective defaults, which are
                // already capped by the device defaults.
                Acceleration = this.DefaultAcceleration;
                Velocity = this.DefaultVelocity;
            }
        }

        /// <summary>
        /// Resets the part, if possible.
        /// </summary>
        public virtual void Reset()
        {
            
        }

        /// <summary>
        /// Shuts down the Axis.
        /// </summary>
        public virtual void Shutdown()
        {
        }
        #endregion Ellalin.Metrology.Instrument.Interfaces.Component.IHardwareDevice Members

        #region protected fields

        /// <summary>
        /// Derived classes can switch this, for example to UserOnly, so that the device maximum
        /// stops capping the user maximum.
        /// </summary>
        protected MaxValueBehavior MaxAccelerationBehavior
        {
            get { return maxAccelerationBehavior; }
            set { maxAccelerationBehavior = value; }
        }

        protected MaxValueBehavior MaxVelocityBehavior
        {
            get { return maxVelocityBehavior; }
            set { maxVelocityBehavior = value; }
        }
        #endregion protected fields

        #region protected properties

        /// <summary>
        /// Gives derived classes access to the same configuration that the base class reads its
        /// units and ids from.
        /// </summary>
        protected AbstractAxisConfiguration Configuration
        {
            get { return this.configuration; }
        }

        /// <summary>
        /// indicates whether the InitializeConfirmation event has any listeners
        /// If so it will attempt to notify at the points where initialization 
        /// can fail (BCore.BySensor). If it doesn't have any listeners, the event 
        /// will not raise, but it will wait for the same number of seconds.
        /// </summary>
        protected bool HaveInitializeConfirmationListeners
        {
            get { return !(InitializeConfirmation == null); }
        }

        #endregion protected properties

        #region protected methods

        /// <summary>
        /// Estimates the amount of time the move will take, including acceleration and deceleration, using the max velocity and max
        /// acceleration settings
        /// </summary>
        /// <param name="distance">the distance to be moved</param>
        /// <param name="unit">the unit the distance is in</param>
        /// <returns>the estimated time in seconds</returns>
        public virtual double EstimateMoveTime(double distance, Unit unit)
        {
            // Only the magnitude of the distance matters. The rates used are the current
            // Acceleration and Velocity settings, read in units that match the distance unit.
            distance = Math.Abs(distance);
            Unit accelerationUnit = AxisUnitInfo.GetMatchingAccelerationUnit(unit);
            Unit velocityUnit = AxisUnitInfo.GetMatchingVelocityUnit(unit);
            double acceleration = this.GetAccelerationInUnit(accelerationUnit);
            double velocity = this.GetVelocityInUnit(velocityUnit);
            // This is the time to ramp from rest to the set velocity. For example, a = 2 and v = 4
            // give an accelTime of 2 s and an accelDist of 4. A 20-unit move then spends (20 - 8)
            // / 4 = 3 s at constant speed and takes 2 + 2 + 3 = 7 s.
            double accelTime = velocity / acceleration;

            // distance travelled while accelerating/decelerating
            // d = 1/2 * a * t^2
            double accelDist = acceleration * accelTime * accelTime / 2;

            // distance travelled while moving at max velocity
            // velocity is 2 * accel dist as we start and end at zero velocity and accelerate linearly
            double consTime = (distance - 2 * accelDist) / velocity;

            if(log.IsTraceEnabled)
            {
                log.TraceFormat("Move Distance: {0} {1}", distance, unit);
                log.TraceFormat("Max Velocity: {0} {1}", velocity, velocityUnit);
                log.TraceFormat("Max Acceleration: {0} {1}", acceleration, accelerationUnit);
                log.TraceFormat("Acceleration Time: {0} sec", accelTime);
                log.TraceFormat("Acceleration Distance: {0} {1}", accelDist, unit);
                log.TraceFormat("Constant Velocity Time: {0} sec", consTime);
            }

            // we don't reach constant velocity before having to decelerate
            if(consTime < 0)
            {
                // Here the profile is triangular: half the distance is covered while speeding up,
                // so d/2 = a t^2 / 2 and t = sqrt(d / a). For d = 4 and a = 2 that is about 1.41 s
                // per ramp, about 2.83 s in total.
                consTime = 0;
                accelTime = Math.Sqrt(distance / acceleration);
                if(log.IsTraceEnabled)
                {
                    log.Trace("Cannot achieve constant velocity, updating acceleration time");
                    log.TraceFormat("Acceleration Time: {0} sec", accelTime);
                }
            }

            if(log.IsTraceEnabled)
            {
                log.TraceFormat("Estimated move time: {0} sec", accelTime + accelTime + consTime);
            }

            // The total is the ramp up, the ramp down (the same length by symmetry) and the
            // constant-speed segment.
            return accelTime + accelTime + consTime;
        }

        protected void AddFault(Fault fault)
        {
            // Faults reported through this overload count as real, not simulated.
            AddFault(fault, false);
        }

        protected void AddFault(Fault fault, bool simulated)
        {
            // Fault.None is never stored and never reported.
            if(fault == Interfaces.Fault.None)
            {
                // No faults to add
                return;
            }

            // Locks on the list's SyncRoot so that concurrent adds and removes keep faults and
            // simulatedFaults consistent with each other.
            lock(((ICollection)faults).SyncRoot)
            {
                // skip if already have this fault
                if(faults.Contains(fault))
                {
                    // A real report of a fault that is already present as simulated turns it into
                    // a real fault. It stays in faults but can no longer be cleared by a simulated
                    // RemoveFault. A duplicate never fires the event again.
                    if(!simulated && simulatedFaults.Contains(fault))
                    {
                        simulatedFaults.Remove(fault);
                    }
                    return;
                }

                if(log.IsInfoEnabled)
                {
                    log.InfoFormat("Axis {0} - Add fault {1}", this.Label, fault);
                }

                // Add to the axis
                faults.Add(fault);
                // The fault goes into faults first and, when simulated, is also marked in
                // simulatedFaults. The Fault event then fires while the lock is still held.
                if(simulated)
                {
                    simulatedFaults.Add(fault);
                }
                // Setup the event args
                FaultEventArgs e = new FaultEventArgs(fault);

                // Raise the event
                OnFault(e);
            }

        }

        protected void RemoveFault(Fault fault)
        {
            // Clears through the real path, which removes any listed fault.
            RemoveFault(fault, false);
        }

        protected void RemoveFault(Fault fault, bool simulated)
        {
            lock (((ICollection)faults).SyncRoot)
            {
                // && binds tighter than ||, so this reads as (listed and not simulated) or
                // (simulated and still marked simulated). A fault that is not present is ignored
                // without an event.
                if (faults.Contains(fault) && !simulated || (simulated && simulatedFaults.Contains(fault)))
                {
                    if (log.IsInfoEnabled)
                    {
                        log.InfoFormat("Axis {0} - Remove fault {1}", this.Label, fault);
                    }

                    // Remove from the axis
                    faults.Remove(fault);
                    if(simulated)
                    {
                        simulatedFaults.Remove(fault);
                    }

                    // Setup the event args
                    FaultEventArgs e = new FaultEventArgs(fault);

                    // Raise the event
                    OnFaultCleared(e);
                }
            }
        }

        /// <summary>
        /// Hook for derived classes, called by the ErrorMappingEnabled and SupportsErrorMapping
        /// setters with the current enabled flag. The base version does nothing.
        /// </summary>
        protected virtual void EnableErrorMapping( bool enable )
        {
        }

        /// <summary>
        /// Returns NaN for an unset number without looking at its unit. Otherwise it converts from
        /// the pair's unit to the base unit and then to the target unit; for example, 5 in a unit
        /// worth 1000 base units, converted to a unit worth 1 base unit, yields 5000.
        /// </summary>
        protected static double ExtractNumberUnitPairValue(NumberUnitPair pair, UnitConverter converter, Unit unit)
        {
            if(converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            if(Double.IsNaN(pair.Number))
            {
                return Double.NaN;
            }
            else
            {
                return converter.ConvertFromBaseUnit(converter.ConvertToBaseUnit(pair.Number, pair.Unit), unit);
            }
        }
        #endregion protected methods

        #region private fields and properties

        /// <summary>
        /// MinOfDeviceAndUser caps the user maximum by the device maximum. UserOnly ignores the
        /// device maximum and, when there is no user maximum, falls back to the default value.
        /// </summary>
        protected enum MaxValueBehavior
        {
            MinOfDeviceAndUser,
            UserOnly
        }

        /// <summary>
        /// Set on the first Dispose call so that the clean-up runs only once.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// One logger is shared by all axes, and each message includes Label to tell the axes
        /// apart.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (AbstractAxis));

        #endregion private fields and properties
    }
}
