/*
 * Wraps one motion axis, or another coordinate system stacked on one, and re-expresses its
 * positions, speeds and accelerations in its own units, with an optional zero offset, sign
 * inversion and min/max range. Reads pass through the FromBase conversion helpers, and writes and
 * move commands pass through the ToBase helpers. All of them share three UnitNumber converters
 * built once from the innermost axis. Events raised by the wrapped axis are re-raised with this
 * object as sender and with positions remapped. SetRange stores the mapping and checks it against
 * the hardware limits when the axis is initialized, and Initialize replays it. Dispose unhooks the
 * events and releases the converters, after which no conversion can run.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// Keeps no motion state of its own: every position, speed and limit is read from or written to
    /// the wrapped device when asked. The only state held here is the choice of units and the zero,
    /// range and inversion mapping.
    /// </summary>
    public class AxisCoordinateSystem : ILayeredAxisCoordinateSystem
    {
        /// <summary>
        /// Captured from the current culture at construction and used only to format numbers in
        /// debug log messages.
        /// </summary>
        private readonly NumberFormatInfo numberFormatInfo;
        private static readonly ILog log = LogManager.GetLogger(typeof(AxisCoordinateSystem));
        /// <summary>
        /// Set by Dispose(bool) on its first run so that any later Dispose call does nothing but
        /// log.
        /// </summary>
        private bool isDisposed;
        #region Fields

        /// <summary>
        /// The wrapped device, which is either a hardware IAxis or another IAxisCoordinateSystem;
        /// this is how coordinate systems stack. Dispose sets it to null, and after that members
        /// that read it fail.
        /// </summary>
        private IAxisBase axis;
        private readonly String label;
        private readonly Int32 id;
        /// <summary>
        /// Holds the deviceSid passed to the constructor and is what DeviceIdString returns.
        /// </summary>
        private readonly String idString;

        /// <summary>
        /// User units. Velocity and acceleration start as the units matching the position unit, and
        /// each can then be changed on its own.
        /// </summary>
        private Unit positionUnit;
        private Unit velocityUnit;
        private Unit accelerationUnit;

        /// <summary>
        /// Stateful converters built from the innermost axis's converters. Each conversion writes a
        /// value in and reads it back out in another unit, so every position, velocity or
        /// acceleration conversion in this class goes through one of these.
        /// </summary>
        private UnitNumber positionUnitNumber;
        private UnitNumber velocityUnitNumber;
        private UnitNumber accelerationUnitNumber;

        /// <summary>
        /// Offset in the current position unit that is subtracted from the converted axis position,
        /// so user position 0 lies at this point on the axis.
        /// </summary>
        private Double zeroPos;
        /// <summary>
        /// NaN means no user range is set and the limit getters fall back to the axis limits.
        /// Otherwise these are the user-unit bounds returned by those getters and checked by Move
        /// and MoveAsync.
        /// </summary>
        private Double minPos;
        private Double maxPos;
        /// <summary>
        /// When true, user positions run opposite to axis positions. The axis lower and upper
        /// limits then swap roles, and so do the positive and negative direction faults.
        /// </summary>
        private bool invertPositions;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets up the state shared with the public constructor: no range, a label of "Default"
        /// when none is given, and velocity and acceleration units derived from the position unit.
        /// An unknown position unit makes GetMatchingVelocityUnit throw ArgumentException here.
        /// </summary>
        private AxisCoordinateSystem(Int32 id, String deviceSid, String label, Unit units)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("AxisCoordinateSystem(string label, Unit units)");
                // Unregistered events are stubbed out as a consequence of not unregistering them at dispose.
                UnusedEvents(); // Use this so not to have to modify suppressions.
            }

            this.minPos = Double.NaN;
            this.maxPos = Double.NaN;

            this.axis = null;

            this.numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

            this.label = label;
            // A null label and an empty label both become "Default".
            if (String.IsNullOrEmpty(label))
            {
                this.label = "Default";
            }
            this.id = id;
            this.idString = deviceSid;
            this.positionUnit = units;
            // For example, MM gives MM_PER_SEC here and MM_PER_SEC_SEC on the next line.
            this.velocityUnit = GetMatchingVelocityUnit(units);
            this.accelerationUnit = GetMatchingAccelerationUnit(units);
        }

        /// <summary>
        /// Wraps axis after the private constructor has set the units; axis must not be null. The
        /// UnitNumber converters are created before the events are hooked, because every relay
        /// handler converts values through them.
        /// </summary>
        public AxisCoordinateSystem(IAxisBase axis, Int32 id, String deviceSid, String label, Unit unit)
            : this(
                  id,
                  deviceSid,
                  label,
                  unit
                  )
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("AxisCoordinateSystem(IAxis axis, string label, Unit unit)");
            }

            if (axis == null)
                throw new ArgumentNullException("axis");

            this.axis = axis;

            CreateUnitNumbers(axis);

            // Hooked last, once axis and the converters are in place, since a relayed event reads
            // both.
            RegisterForEvents();
        }

        #endregion

        #region ILayeredAxisCoordinateSystem Members

        #region IHardwareDevice Members

        /// <summary>
        /// Reads the innermost IAxis through the Axis property rather than the directly wrapped
        /// device.
        /// </summary>
        public Boolean IsInitialized
        {
            get { return Axis.IsInitialized; }
        }

        /// <summary>
        /// Device state also comes from the innermost axis, so every layer of a stack reports the
        /// same state.
        /// </summary>
        public HardwareDeviceState HardwareDeviceState
        {
            get { return Axis.HardwareDeviceState; }
        }

        public Int32 DeviceId
        {
            get { return this.id; }
        }

        public String DeviceIdString
        {
            get { return this.idString; }
        }

        /// <summary>
        /// Initializes the innermost axis and then reapplies the stored range. SetRange checks a
        /// range against the hardware only while the axis is initialized, so a range set before
        /// initialization is checked for the first time here.
        /// </summary>
        public void Initialize()
        {
            Axis.Initialize();

            // Reapply the range that the user had set.
            if (!Double.IsNaN(maxPos) || !Double.IsNaN(minPos))
            {
                // Passes the current fields back in; an ArgumentException thrown by SetRange when
                // the range no longer fits the hardware passes out of Initialize.
                SetRange(zeroPos, minPos, maxPos, invertPositions);
            }
        }

        /// <summary>
        /// Reset and Shutdown go straight to the innermost axis and change none of the mapping kept
        /// here.
        /// </summary>
        public void Reset()
        {
            Axis.Reset();
        }

        public void Shutdown()
        {
            Axis.Shutdown();
        }

        #endregion

        #region IAxisCoordinateSystem Members

        #region IAxisBase Members

        /// <summary>
        /// The label of this coordinate system; BaseLabel gives the label of the innermost axis.
        /// </summary>
        public String Label
        {
            get { return label; }
        }

        public Unit PositionUnit
        {
            get { return this.positionUnit; }
        }

        /// <summary>
        /// These converters belong to the innermost axis and work in its terms, not in this
        /// system's chosen units.
        /// </summary>
        public Ellalin.Metrology.Analysis.Interop.UnitConverters.MotorPositionConverter PositionConverter
        {
            get { return this.Axis.PositionConverter; }
        }

        public Unit VelocityUnit
        {
            get { return this.velocityUnit; }
        }

        public Ellalin.Metrology.Analysis.Interop.UnitConverters.MotorVelocityConverter VelocityConverter
        {
            get { return this.Axis.VelocityConverter; }
        }

        public Unit AccelerationUnit
        {
            get { return this.accelerationUnit; }
        }

        public Ellalin.Metrology.Analysis.Interop.UnitConverters.MotorAccelerationConverter AccelerationConverter
        {
            get { return this.Axis.AccelerationConverter; }
        }

        /// <summary>
        /// Reads the directly wrapped device, which may itself be another coordinate system, unlike
        /// the IsInitialized family, which reads the innermost axis.
        /// </summary>
        public Boolean IsHomed
        {
            get { return axis.IsHomed; }
        }

        /// <summary>
        /// Maps the wrapped axis position to user units with zero and inversion applied. Example:
        /// axis in MM, user unit MICRONS, zero 500 and inversion on; if the converter turns 2 MM
        /// into 2000, the zero gives 1500 and the inversion gives -1500.
        /// </summary>
        public Double ActualPosition
        {
            get
            {
                Double axisPosition = this.axis.ActualPosition;
                Double position = ConvertPositionFromBase(axisPosition, true, true);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Position: {0} {1} == {2} {3}",
                            axisPosition.ToString(this.numberFormatInfo),
                            this.axis.PositionUnit,
                            position.ToString(this.numberFormatInfo),
                            this.positionUnit);
                    log.Debug(msg);
                }

                return position;
            }
        }

        /// <summary>
        /// Uses the same mapping as ActualPosition, applied to the position the axis was last
        /// commanded to rather than the one it reports.
        /// </summary>
        public Double CommandedPosition
        {
            get
            {
                Double axisCommandedPosition = this.axis.CommandedPosition;
                Double position = ConvertPositionFromBase(axisCommandedPosition, true, true);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Commanded Position: {0} {1} == {2} {3}",
                            axisCommandedPosition.ToString(this.numberFormatInfo),
                            this.axis.PositionUnit,
                            position.ToString(this.numberFormatInfo),
                            this.positionUnit);
                    log.Debug(msg);
                }

                return position;
            }
        }

        /// <summary>
        /// With a user range set, the getter returns maxPos as stored. Otherwise it maps an axis
        /// limit, taking the axis lower limit when inverted, because inversion turns the most
        /// negative axis position into the most positive user position.
        /// </summary>
        public Double PositionUpperLimit
        {
            get
            {
                Double limit;
                if (!Double.IsNaN(maxPos))
                {
                    limit = maxPos;

                    if (log.IsDebugEnabled)
                    {
                        String msg = String.Format(
                                "Axis Position Upper Limit: {0} {1}",
                                limit.ToString(this.numberFormatInfo),
                                this.positionUnit);
                        log.Debug(msg);
                    }
                }
                else
                {
                    Double axisLimit;
                    if (invertPositions)
                    {
                        // Example: axis lower limit -10, zero 0, inversion on and equal units; the
                        // conversion gives -10 and the inversion turns it into 10, the user upper
                        // limit.
                        axisLimit = axis.PositionLowerLimit;
                    }
                    else
                    {
                        axisLimit = axis.PositionUpperLimit;
                    }
                    limit = ConvertPositionFromBase(axisLimit, true, true);

                    if (log.IsDebugEnabled)
                    {
                        String msg = String.Format(
                                "Axis Position Upper Limit: {0} {1} == {2} {3}",
                                axisLimit.ToString(this.numberFormatInfo),
                                this.axis.PositionUnit,
                                limit.ToString(this.numberFormatInfo),
                                this.positionUnit);
                        log.Debug(msg);
                    }
                }

                return limit;
            }

            // Writes the mapped value to the matching axis limit, which is the lower one when
            // inverted. It then lowers maxPos only if a range is set and the new value is below
            // it, so a larger value never widens the stored range.
            set
            {
                Double limit = ConvertPositionToBase(value, true, true);

                if (invertPositions)
                {
                    axis.PositionLowerLimit = limit;
                }
                else
                {
                    axis.PositionUpperLimit = limit;
                }

                if (!Double.IsNaN(maxPos) &&
                    value < maxPos)
                {
                    maxPos = (value);
                }
            }
        }

        /// <summary>
        /// Mirror of PositionUpperLimit. It returns the stored minPos when a range is set.
        /// Otherwise it maps the axis upper limit when inverted and the lower limit when not.
        /// </summary>
        public Double PositionLowerLimit
        {
            get
            {
                Double limit;
                if (!Double.IsNaN(minPos))
                {
                    limit = minPos;

                    if (log.IsDebugEnabled)
                    {
                        String msg = String.Format(
                                "Axis Position Lower Limit: {0} {1}",
                                limit.ToString(this.numberFormatInfo),
                                this.positionUnit); 
                        log.Debug(msg);
                    }
                }
                else
                {
                    Double axisLimit;
                    if (invertPositions)
                    {
                        axisLimit = axis.PositionUpperLimit;
                    }
                    else
                    {
                        axisLimit = axis.PositionLowerLimit;
                    }
                    limit = ConvertPositionFromBase(axisLimit, true, true);

                    if (log.IsDebugEnabled)
                    {
                        String msg = String.Format(
                                "Axis Position Lower Limit: {0} {1} == {2} {3}",
                                axisLimit.ToString(this.numberFormatInfo),
                                this.axis.PositionUnit,
                                limit.ToString(this.numberFormatInfo),
                                this.positionUnit);
                        log.Debug(msg);
                    }
                }

                return limit;
            }

            // Writes to the axis upper limit when inverted. minPos is raised only when a range is
            // set and the new value lies above it, so this setter can only shrink the stored
            // range.
            set
            {
                Double limit = ConvertPositionToBase(value, true, true);

                if (invertPositions)
                {
                    axis.PositionUpperLimit = limit;
                }
                else
                {
                    axis.PositionLowerLimit = limit;
                }

                if (!Double.IsNaN(minPos) &&
                    value > minPos)
                {
                    minPos = (value);
                }
            }
        }

        /// <summary>
        /// Converts the axis position error with unit conversion and inversion only, since the zero
        /// offset does not apply to a difference.
        /// </summary>
        public Double PositionError
        {
            get
            {
                Double axisError = axis.PositionError;
                Double error = ConvertPositionFromBase(axisError, false, true);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Position Error: {0} {1} == {2} {3}",
                            axisError.ToString(this.numberFormatInfo),
                            this.axis.PositionUnit,
                            error.ToString(this.numberFormatInfo),
                            this.positionUnit);
                    log.Debug(msg);
                }

                return error;
            }
        }

        /// <summary>
        /// Velocities are converted by unit alone in both directions; the zero offset and inversion
        /// are not applied to them.
        /// </summary>
        public Double Velocity
        {
            get
            {
                Double axisVelocity = axis.Velocity;
                Double velocity = ConvertVelocityFromBase(axisVelocity);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Velocity: {0} {1} == {2} {3}",
                            axisVelocity.ToString(this.numberFormatInfo),
                            this.axis.VelocityUnit,
                            velocity.ToString(this.numberFormatInfo),
                            this.velocityUnit);
                    log.Debug(msg);
                }

                return velocity;
            }
            set
            {
                Double velocity = ConvertVelocityToBase(value);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Set Axis Velocity: {0} {1} == {2} {3}",
                            value.ToString(this.numberFormatInfo),
                            this.axis.VelocityUnit,
                            velocity.ToString(this.numberFormatInfo),
                            this.velocityUnit);
                    log.Debug(msg);
                }

                axis.Velocity = velocity;
            }
        }

        /// <summary>
        /// Converted by unit only, in both directions, just as Velocity is.
        /// </summary>
        public Double MaxVelocity
        {
            get
            {
                Double axisMaxVelocity = axis.MaxVelocity;
                Double maxVelocity = ConvertVelocityFromBase(axisMaxVelocity);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Max Velocity: {0} {1} == {2} {3}",
                            axisMaxVelocity.ToString(this.numberFormatInfo),
                            this.axis.VelocityUnit,
                            maxVelocity.ToString(this.numberFormatInfo),
                            this.velocityUnit);
                    log.Debug(msg);
                }

                return maxVelocity;
            }
            set
            {
                Double maxVelocity = ConvertVelocityToBase(value);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Set Axis Max Velocity: {0} {1} == {2} {3}",
                            maxVelocity.ToString(this.numberFormatInfo),
                            this.axis.VelocityUnit,
                            value.ToString(this.numberFormatInfo),
                            this.velocityUnit);
                    log.Debug(msg);
                }

                axis.MaxVelocity = maxVelocity;
            }
        }

        /// <summary>
        /// Read-only; the default comes from the axis and is only converted into this system's
        /// velocity unit.
        /// </summary>
        public Double DefaultVelocity
        {
            get
            {
                Double axisDefaultVelocity = axis.DefaultVelocity;
                Double defaultVelocity = ConvertVelocityFromBase(axisDefaultVelocity);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Default Velocity: {0} {1} == {2} {3}",
                            axisDefaultVelocity.ToString(this.numberFormatInfo),
                            this.axis.VelocityUnit,
                            defaultVelocity.ToString(this.numberFormatInfo),
                            this.velocityUnit);
                    log.Debug(msg);
                }

                return defaultVelocity;
            }
        }

        /// <summary>
        /// Acceleration values are converted by unit only, through the acceleration converter, in
        /// both directions.
        /// </summary>
        public Double Acceleration
        {
            get
            {
                Double axisAcceleration = axis.Acceleration;
                Double acceleration = ConvertAccelerationFromBase(axisAcceleration);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Acceleration: {0} {1} == {2} {3}",
                            axisAcceleration.ToString(this.numberFormatInfo),
                            this.axis.AccelerationUnit,
                            acceleration.ToString(this.numberFormatInfo),
                            this.accelerationUnit);
                    log.Debug(msg);
                }

                return acceleration;
            }
            set
            {
                Double acceleration = ConvertAccelerationToBase(value);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Set Axis Acceleration: {0} {1} == {2} {3}",
                            value.ToString(this.numberFormatInfo),
                            this.axis.AccelerationUnit,
                            acceleration.ToString(this.numberFormatInfo),
                            this.accelerationUnit);
                    log.Debug(msg);
                }

                axis.Acceleration = acceleration;
            }
        }

        /// <summary>
        /// Converted by unit only, like Acceleration; the setter writes the converted value to the
        /// wrapped axis.
        /// </summary>
        public Double MaxAcceleration
        {
            get
            {
                Double axisMaxAcceleration = axis.MaxAcceleration;
                Double maxAcceleration = ConvertAccelerationFromBase(axisMaxAcceleration);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Max Acceleration: {0} {1} == {2} {3}",
                            axisMaxAcceleration.ToString(this.numberFormatInfo),
                            this.axis.AccelerationUnit,
                            maxAcceleration.ToString(this.numberFormatInfo),
                            this.accelerationUnit);
                    log.Debug(msg);
                }

                return maxAcceleration;
            }
            set
            {
                Double maxAcceleration = ConvertAccelerationToBase(value);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Set Axis Max Acceleration: {0} {1} == {2} {3}",
                            maxAcceleration.ToString(this.numberFormatInfo),
                            this.axis.AccelerationUnit,
                            value.ToString(this.numberFormatInfo),
                            this.accelerationUnit);
                    log.Debug(msg);
                }

                axis.MaxAcceleration = maxAcceleration;
            }
        }

        /// <summary>
        /// Read-only; the axis default is converted into this system's acceleration unit and
        /// nothing more.
        /// </summary>
        public Double DefaultAcceleration
        {
            get
            {
                Double axisDefaultAcceleration = axis.DefaultAcceleration;
                Double defaultAcceleration = ConvertAccelerationFromBase(axisDefaultAcceleration);

                if (log.IsDebugEnabled)
                {
                    String msg = String.Format(
                            "Axis Default Acceleration: {0} {1} == {2} {3}",
                            axisDefaultAcceleration.ToString(this.numberFormatInfo),
                            this.axis.AccelerationUnit,
                            defaultAcceleration.ToString(this.numberFormatInfo),
                            this.accelerationUnit);
                    log.Debug(msg);
                }

                return defaultAcceleration;
            }
        }

        /// <summary>
        /// Limit switch flags are passed through from the innermost axis as it reports them.
        /// </summary>
        public Boolean InLimit
        {
            get { return Axis.InLimit; }
        }

        public Boolean IsLowLimit
        {
            get { return Axis.IsLowLimit; }
        }

        public Boolean IsHighLimit
        {
            get { return Axis.IsHighLimit; }
        }

        /// <summary>
        /// Both read and write go to the innermost axis rather than the directly wrapped device.
        /// </summary>
        public Boolean OperationEnabled
        {
            get { return Axis.OperationEnabled; }
            set { Axis.OperationEnabled = value; }
        }

        /// <summary>
        /// Move and MoveAsync read this to decide whether to bounds-check the target. In MoveAsync
        /// it also decides whether the zero offset is applied.
        /// </summary>
        public AxisMoveMode MoveMode
        {
            get { return Axis.MoveMode; }
            set { Axis.MoveMode = value; }
        }

        public HomingMethod HomingMethod
        {
            get { return Axis.HomingMethod; }
        }

        /// <summary>
        /// Read and written on the innermost axis; nothing here checks it before a move.
        /// </summary>
        public Boolean AllowAbsolutePositionBeforeHome
        {
            get { return Axis.AllowAbsolutePositionBeforeHome; }
            set { Axis.AllowAbsolutePositionBeforeHome = value; }
        }

        public Boolean SupportsErrorMapping
        {
            get { return Axis.SupportsErrorMapping; }
        }

        /// <summary>
        /// Error mapping state lives on the innermost axis; this layer only passes it through and
        /// relays its change events.
        /// </summary>
        public Boolean ErrorMappingEnabled
        {
            get { return Axis.ErrorMappingEnabled; }
            set { Axis.ErrorMappingEnabled = value; }
        }

        public Boolean ErrorMappingActive
        {
            get { return Axis.ErrorMappingActive; }
        }

        /// <summary>
        /// When positions are inverted, swaps each positive encoder, hard-limit and soft-limit
        /// fault with its negative counterpart and back. A fault on the axis's positive side is
        /// therefore reported on the user's negative side. Other faults and the list order are
        /// kept. Without inversion, the axis collection is returned as it is.
        /// </summary>
        public ReadOnlyCollection<Fault> Faults
        {
            get
            {
                ReadOnlyCollection<Fault> faults = axis.Faults;
                if ( invertPositions )
                {
                    // The two lists are paired by index: entry ix in one list is the
                    // opposite-direction fault of entry ix in the other.
                    List<Fault> positiveList = new List<Fault>();
                    positiveList.Add(Interfaces.Fault.PositiveEncoderError);
                    positiveList.Add(Interfaces.Fault.PositiveHardLimit);
                    positiveList.Add(Interfaces.Fault.PositiveSoftLimit);
                    List<Fault> negativeList = new List<Fault>();
                    negativeList.Add(Interfaces.Fault.NegativeEncoderError);
                    negativeList.Add(Interfaces.Fault.NegativeHardLimit);
                    negativeList.Add(Interfaces.Fault.NegativeSoftLimit);

                    // This first pass only decides whether any directional fault is present, so a
                    // list without one is returned with no copy made.
                    Boolean hasFault = false;
                    for (Int32 ix=0; ix < positiveList.Count; ix++)
                    {
                        if ( faults.Contains(positiveList[ix]) )
                        {
                            hasFault = true;
                            break;
                        }
                        if ( faults.Contains(negativeList[ix]) )
                        {
                            hasFault = true;
                            break;
                        }
                    }
                    if (hasFault)
                    {
                        // Example: axis faults [PositiveHardLimit, NegativeSoftLimit] become
                        // [NegativeHardLimit, PositiveSoftLimit] in a new read-only collection.
                        List<Fault> invertedFaults = new List<Fault>();
                        for (Int32 ix = 0; ix < faults.Count; ix++)
                        {
                            Fault fault = faults[ix];
                            Int32 index = positiveList.IndexOf(fault);
                            if (index >= 0)
                            {
                                fault = negativeList[index];
                            }
                            else
                            {
                                index = negativeList.IndexOf(fault);
                                if (index >= 0)
                                {
                                    fault = positiveList[index];
                                }
                            }
                            invertedFaults.Add(fault);
                        }
                        faults = new ReadOnlyCollection<Fault>(invertedFaults);
                    }
                }
                return faults;
            }
        }

        /// <summary>
        /// Reads the directly wrapped device.
        /// </summary>
        public Boolean IsMoving
        {
            get { return axis.IsMoving; }
        }

        public Boolean SupportsExternalClosedLoop
        {
            get { return axis.SupportsExternalClosedLoop; }
        }

        public Boolean ExternalClosedLoopEnabled
        {
            get { return axis.ExternalClosedLoopEnabled; }
            set { axis.ExternalClosedLoopEnabled = value; }
        }

        #region IAxisBase Methods

        /// <summary>
        /// Takes the velocity in this system's velocity unit and converts it by unit only;
        /// inversion does not change its sign.
        /// </summary>
        public void MoveAtVelocity(Double velocity)
        {
            velocity = ConvertVelocityToBase(velocity);
            axis.MoveAtVelocity(velocity);
        }

        /// <summary>
        /// Converts straight from the given unit to the axis velocity unit, without passing through
        /// this system's velocity unit.
        /// </summary>
        public void MoveAtVelocity(Double velocity, Unit unit)
        {
            velocity = ConvertVelocity(velocity, unit, this.axis.VelocityUnit);
            axis.MoveAtVelocity(velocity);
        }

        /// <summary>
        /// Homing is passed through with no conversion; listeners on MovingToHome here are told
        /// through OnAxisBeforeMoveToHome.
        /// </summary>
        public void MoveToHome()
        {
            axis.MoveToHome();
        }

        public IAsyncResult MoveToHomeAsync()
        {
            return MoveToHomeAsync(null);
        }

        /// <summary>
        /// The returned IAsyncResult and the callback belong to the wrapped device's asynchronous
        /// homing.
        /// </summary>
        public IAsyncResult MoveToHomeAsync(AsyncCallback callback)
        {
            return axis.MoveToHomeAsync(callback);
        }

        /// <summary>
        /// Checks an absolute target against the user-unit limits, then maps it to axis units with
        /// zero and inversion and commands the move. A NaN limit leaves that side unbounded. The
        /// combined range message is chosen when both limits are known, and a one-sided message
        /// only when the other limit is NaN.
        /// </summary>
        public void Move(Double position)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat(this.numberFormatInfo, 
                    "Move - Position: {0} {1}; Label: {2}; DeviceSID: {3}", 
                    position, this.positionUnit, label, this.idString);
            }

            // Bounds check if the move is an absolute move.
            if (MoveMode == AxisMoveMode.Absolute)
            {
                // The limit getters return the stored range when one is set and the mapped axis
                // limits otherwise, so this check works the same way in both cases. Example:
                // limits 0 and 10 with position 12 give above = true and the range message.
                Double lowLimit = PositionLowerLimit;
                Boolean ll = !Double.IsNaN(lowLimit);
                Boolean below = ll && position < lowLimit;

                Double highLimit = PositionUpperLimit;
                Boolean hl = !Double.IsNaN(highLimit);
                Boolean above = hl && position > highLimit;

                if (ll &&
                    hl &&
                    (below || above))
                {
                    throw new ArgumentOutOfRangeException("position", position, "The destination of the move must be in range [PositionLowerLimit, PositionUpperLimit].");
                }

                if (ll &&
                    below)
                {
                    throw new ArgumentOutOfRangeException("position", position, "The destination of the move must be greater than or equal to PositionLowerLimit.");
                }

                if (hl &&
                    above)
                {
                    throw new ArgumentOutOfRangeException("position", position, "The destination of the move must be less than or equal to PositionUpperLimit.");
                }
            }

            position = ConvertPositionToBase(position, MoveMode == AxisMoveMode.Absolute, true);
            axis.Move(position);
        }

        /// <summary>
        /// Converts from the given unit into this system's position unit first, so the bounds check
        /// in Move still works in user units.
        /// </summary>
        public void Move(Double position, Unit unit)
        {
            position = ConvertPosition(position, unit, this.positionUnit);
            Move(position);
        }


        public IAsyncResult MoveAsync(Double position)
        {
            return MoveAsync(position, null);
        }

        /// <summary>
        /// Applies the same bounds check as Move to absolute targets. A relative target is a
        /// distance, so only inversion and unit conversion apply and the zero offset is left out.
        /// For example, with zero 500, inversion on and equal units, a relative 5 reaches the axis
        /// as -5, while an absolute 5 reaches it as 495.
        /// </summary>
        public IAsyncResult MoveAsync(Double position, AsyncCallback callback)
        {
            if (MoveMode == AxisMoveMode.Absolute)
            {
                // Bounds check if the move is an absolute move.
                Double lowLimit = PositionLowerLimit;
                Boolean ll = !Double.IsNaN(lowLimit);
                Boolean below = ll && position < lowLimit;

                Double highLimit = PositionUpperLimit;
                Boolean hl = !Double.IsNaN(highLimit);
                Boolean above = hl && position > highLimit;

                if (ll &&
                    hl &&
                    (below || above))
                {
                    throw new ArgumentOutOfRangeException("position", position, "The destination of the move must be in range [PositionLowerLimit, PositionUpperLimit].");
                }

                if (ll &&
                    below)
                {
                    throw new ArgumentOutOfRangeException("position", position, "The destination of the move must be greater than or equal to PositionLowerLimit.");
                }

                if (hl &&
                    above)
                {
                    throw new ArgumentOutOfRangeException("position", position, "The destination of the move must be less than or equal to PositionUpperLimit.");
                }

                position = ConvertPositionToBase(position, true, true);
            }
            else
            {
                position = ConvertPositionToBase(position, false, true);
            }


            return axis.MoveAsync(position, callback);
        }

        public IAsyncResult MoveAsync(Double position, Unit unit)
        {
            return MoveAsync(position, unit, null);
        }

        /// <summary>
        /// Converts into this system's position unit first, so the check and mapping in
        /// MoveAsync(Double, AsyncCallback) apply to the converted value.
        /// </summary>
        public IAsyncResult MoveAsync(Double position, Unit unit, AsyncCallback callback)
        {
            position = ConvertPosition(position, unit, this.positionUnit);
            return MoveAsync(position, callback);
        }

        /// <summary>
        /// Passed straight to the wrapped device; nothing here waits for the axis to stop.
        /// </summary>
        public void Halt()
        {
            axis.Halt();
        }

        /// <summary>
        /// Precision comes from the wrapped device for the given unit; nothing is converted here.
        /// </summary>
        public Int32 GetPositionDecimalPrecision(Unit unit)
        {
            return axis.GetPositionDecimalPrecision(unit);
        }

        public Int32 GetVelocityDecimalPrecision(Unit unit)
        {
            return axis.GetVelocityDecimalPrecision(unit);
        }

        public Int32 GetAccelerationDecimalPrecision(Unit unit)
        {
            return axis.GetAccelerationDecimalPrecision(unit);
        }

        /// <summary>
        /// Reads ActualPosition in user units and then converts by unit only, so the zero and
        /// inversion stay applied in the result.
        /// </summary>
        public Double GetActualPositionInUnit(Unit unit)
        {
            return ConvertPosition(ActualPosition, this.positionUnit, unit);
        }

        public Double GetCommandedPositionInUnit(Unit unit)
        {
            return ConvertPosition(CommandedPosition, this.positionUnit, unit);
        }

        /// <summary>
        /// Returns the same value as PositionUpperLimit, stored range or mapped axis limit,
        /// expressed in the requested unit.
        /// </summary>
        public Double GetPositionUpperLimitInUnit(Unit unit)
        {
            return ConvertPosition(PositionUpperLimit, this.positionUnit, unit);
        }

        public Double GetPositionLowerLimitInUnit(Unit unit)
        {
            return ConvertPosition(PositionLowerLimit, this.positionUnit, unit);
        }

        /// <summary>
        /// Converts from this system's velocity unit, which the Velocity getter has already
        /// produced, into the requested unit.
        /// </summary>
        public Double GetVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(Velocity, this.velocityUnit, unit);
        }

        /// <summary>
        /// Converts the value into this system's velocity unit and then goes through the Velocity
        /// setter, so it reaches the axis through two unit conversions.
        /// </summary>
        public void SetVelocity(Double value, Unit unit)
        {
            this.Velocity = ConvertVelocity(value, unit, this.velocityUnit);
        }

        public Double GetMaxVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(MaxVelocity, this.velocityUnit, unit);
        }

        /// <summary>
        /// Goes through the MaxVelocity setter after conversion into this system's velocity unit.
        /// </summary>
        public void SetMaxVelocity(Double value, Unit unit)
        {
            this.MaxVelocity = ConvertVelocity(value, unit, this.velocityUnit);
        }

        public Double GetDefaultVelocityInUnit(Unit unit)
        {
            return ConvertVelocity(DefaultVelocity, this.velocityUnit, unit);
        }

        public Double GetAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(Acceleration, this.accelerationUnit, unit);
        }

        /// <summary>
        /// Goes through the Acceleration setter after conversion into this system's acceleration
        /// unit.
        /// </summary>
        public void SetAcceleration(Double value, Unit unit)
        {
            this.Acceleration = ConvertAcceleration(value, unit, this.accelerationUnit);
        }

        public Double GetMaxAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(MaxAcceleration, this.accelerationUnit, unit);
        }

        /// <summary>
        /// Goes through the MaxAcceleration setter after conversion into this system's acceleration
        /// unit.
        /// </summary>
        public void SetMaxAcceleration(Double value, Unit unit)
        {
            this.MaxAcceleration = ConvertAcceleration(value, unit, this.accelerationUnit);
        }

        public Double GetDefaultAccelerationInUnit(Unit unit)
        {
            return ConvertAcceleration(DefaultAcceleration, this.accelerationUnit, unit);
        }

        #endregion

        #region IAxisBase Events

        /// <summary>
        /// Raised by the relay handlers with this object as sender. Positions in the
        /// PositionChanged, MovingToPosition and Moved arguments are in this system's units and
        /// mapping.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        public event EventHandler<PositionErrorChangedEventArgs> PositionErrorChanged;

        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public event EventHandler<VelocityChangedEventArgs> VelocityChanged;

        public event EventHandler<MovingToPositionEventArgs> MovingToPosition;

        public event EventHandler<MovingToHomeEventArgs> MovingToHome;

        public event EventHandler<MovedEventArgs> Moved;

        public event EventHandler<FaultEventArgs> Fault;

        public event EventHandler<FaultEventArgs> FaultCleared;

        public event EventHandler<ValueChangedEventArgs<Boolean>> ErrorMappingEnabledChanged;

        public event EventHandler<ValueChangedEventArgs<Boolean>> ErrorMappingActiveChanged;

        public event EventHandler Moving;

        public event EventHandler NotMoving;

        private void UnusedEvents()
        {
            // Stub out unregistered events so not to have to suppress on event definition.
            var positionErrorHandlers = PositionErrorChanged;
            var statusHandlers = StatusChanged;
        }

        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;

        /// <summary>
        /// Raises InitializeConfirmation with this object as sender; a derived class can override
        /// it.
        /// </summary>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if (InitializeConfirmation != null)
            {
                InitializeConfirmation(this, e);
            }
        }

        #endregion

        #endregion

        #region ILayeredAxisCoordinateSystem Methods

        /// <summary>
        /// Identity of the innermost axis, as opposed to Label, DeviceId and DeviceIdString, which
        /// belong to this coordinate system.
        /// </summary>
        public String BaseLabel
        {
            get { return this.Axis.Label; }
        }

        public Int32 BaseId
        {
            get { return this.Axis.DeviceId; }
        }

        public String BaseIdString
        {
            get { return this.Axis.DeviceIdString; }
        }

        /// <summary>
        /// Finds the hardware axis beneath this system. It uses the wrapped device if that is an
        /// IAxis, and otherwise asks the wrapped coordinate system for its Axis, so a stack of
        /// coordinate systems is walked down to its IAxis. Returns null when the wrapped device is
        /// neither, and after Dispose.
        /// </summary>
        public IAxis Axis
        {
            get
            {
                IAxis axis = this.axis as IAxis;

                if (Object.Equals(null, axis))
                {
                    IAxisCoordinateSystem acs = this.axis as IAxisCoordinateSystem;
                    if (acs != null)
                    {
                        axis = acs.Axis;
                    }
                }

                return axis;
            }
        }

        /// <summary>
        /// Expressed in the current position unit; ChangePositionUnit rescales it when that unit
        /// changes.
        /// </summary>
        public Double ZeroPosition
        {
            get { return this.zeroPos; }
        }

        /// <summary>
        /// Set only by the SetRange overloads.
        /// </summary>
        public Boolean IsInverted
        {
            get { return invertPositions; }
        }

        /// <summary>
        /// Rejects a unit that the position converter does not list as valid, logging the error and
        /// rethrowing it. Otherwise it re-expresses the zero and range in the new unit so they keep
        /// marking the same physical points. For example, zero 1.5 in MM becomes 1500 after a
        /// change to MICRONS, if the converter scales that way.
        /// </summary>
        public void ChangePositionUnit(Unit newUnits)
        {
            try
            {
                CheckForValidPositionUnits(newUnits);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Cannot change position unit to " + newUnits, e);
                }
                // Rethrown with no state changed, so the old unit and mapping stay in force.
                throw;
            }
            //Modify the mapping parameters to be coherent with the new user unit.
            if (this.positionUnit != Unit.NoUnits)
            {
                zeroPos = ConvertPosition(this.zeroPos, this.positionUnit, newUnits);
                if (!Double.IsNaN(minPos))
                {
                    minPos = ConvertPosition(this.minPos, this.positionUnit, newUnits);
                }
                if (!Double.IsNaN(maxPos))
                {
                    maxPos = ConvertPosition(this.maxPos, this.positionUnit, newUnits);
                }
            }

            // When the old unit was NONE the conversion above is skipped, so zero and range keep
            // their numbers and are read in the new unit from here on.
            this.positionUnit = newUnits;
        }

        /// <summary>
        /// The new unit is only validated and stored, since no stored value depends on the velocity
        /// unit.
        /// </summary>
        public void ChangeVelocityUnit(Unit newUnits)
        {
            try
            {
                CheckForValidVelocityUnits(newUnits);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Cannot change velocity unit to " + newUnits, e);
                }
                throw;
            }

            this.velocityUnit = newUnits;
        }

        /// <summary>
        /// Like ChangeVelocityUnit, the new unit is only validated and stored; no stored value
        /// depends on the acceleration unit.
        /// </summary>
        public void ChangeAccelerationUnit(Unit newUnits)
        {
            try
            {
                CheckForValidAccelerationUnits(newUnits);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Cannot change acceleration unit to " + newUnits, e);
                }
                throw;
            }

            this.accelerationUnit = newUnits;
        }

        /// <summary>
        /// Stores a zero, range and inversion for this system. If the axis is initialized, two
        /// checks run. The requested span must fit the axis span, and both bounds, mapped back to
        /// axis units, must lie within the axis limits, each within a tolerance. If a check fails,
        /// zero, range and inversion are restored and ArgumentException is thrown. An uninitialized axis
        /// accepts any range with min below max, and Initialize checks it later.
        /// </summary>
        public void SetRange(
            Double zeroPosition,
            Double minPosition,
            Double maxPosition,
            Boolean invert)
        {
            //Boundary checks.
            if (minPosition >= maxPosition)
            {
                // Equal bounds are rejected too. A NaN bound makes the comparison false and gets
                // past this check.
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("CS \"{0}\" - SetRange, Min >= Max - minPosition: {1}; maxPosition: {2}", 
                        label, minPosition, maxPosition);
                }
                throw new ArgumentException("minPosition must be less than maxPosition");
            }

            // Temporarily save off the current range information.
            Double prevZeroPos = zeroPos;
            Double prevMinPos = minPos;
            Double prevMaxPos = maxPos;
            Boolean prevInvert = invertPositions;

            // Clear out range information such that mapping calculations are not effected.
            zeroPos = 0.0;
            minPos = Double.NaN;
            maxPos = Double.NaN;
            // With zero 0 and no inversion, the limit getters used below read the plain axis
            // limits in user units, without the old range.
            invertPositions = false;

            // Both hardware checks depend on the directly wrapped device being initialized and are
            // skipped when it is not.
            if (this.axis.IsInitialized)
            {
                //Test against the axis hardware range.
                Double axisRange = PositionUpperLimit - PositionLowerLimit;
                // Example: axis limits 0 and 100 in MM with a user unit of MM give axisRange 100.
                // Min -10 and max 200 give range 210, which exceeds it, so the range is rejected.
                Double range = maxPosition - minPosition;
                // One axis position unit expressed in user units, less Double.Epsilon, used as the
                // tolerance when comparing the two spans.
                Double tolerance = this.ConvertPositionFromBase(
                    1, false, false) - Double.Epsilon;
                // A NaN axis span means the axis reports no limit on at least one side, and the
                // span check is skipped. The failing comparison is the one logged as range >
                // axisRange.
                if (!Double.IsNaN(axisRange) &&
                    NumberComparer.CompareAbs(axisRange, range, tolerance) < 0)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("CS \"{0}\" - SetRange, range > axisRange - range: {1}; " +
                            "axisRange: {2}", label, range, axisRange);
                    }

                    zeroPos = prevZeroPos;
                    minPos = prevMinPos;
                    maxPos = prevMaxPos;
                    invertPositions = prevInvert;

                    throw new ArgumentException(
                        "minPosition and maxPosition specify a range that is greater than the IAxis range.");
                }
            }

            // The new mapping must be stored before the second check, because
            // ConvertPositionToBase reads these fields.
            zeroPos = zeroPosition;
            minPos = minPosition;
            maxPos = maxPosition;
            invertPositions = invert;

            if (this.axis.IsInitialized)
            {
                // Example: zero 50, no inversion, equal units, min -20 and max 20 map to 30 and 70
                // in axis units. These lie inside axis limits 0 and 100, so the range is accepted.
                Double minPosBase = this.ConvertPositionToBase(
                    this.minPos, true, true);
                Double maxPosBase = this.ConvertPositionToBase(
                    this.maxPos, true, true);
                // This tolerance is one user position unit expressed in axis units, less
                // Double.Epsilon.
                Double tolerance = this.ConvertPositionToBase(
                    1, false, false) - Double.Epsilon;

                //Test against the axis hardware range.
                Boolean outsideMin = !Double.IsNaN(axis.PositionLowerLimit) &&
                    NumberComparer.CompareAbs(minPosBase, axis.PositionLowerLimit, tolerance) < 0;
                Boolean outsideMax = !Double.IsNaN(axis.PositionUpperLimit) &&
                    NumberComparer.CompareAbs(minPosBase, axis.PositionUpperLimit, tolerance) > 0;
                Boolean outsideMinMax = !Double.IsNaN(axis.PositionLowerLimit) &&
                    NumberComparer.CompareAbs(maxPosBase, axis.PositionLowerLimit, tolerance) < 0;
                Boolean outsideMaxMax = !Double.IsNaN(axis.PositionUpperLimit) &&
                    NumberComparer.CompareAbs(maxPosBase, axis.PositionUpperLimit, tolerance) > 0;
                // A bound found outside any axis limit that is not NaN restores the previous zero,
                // range and inversion and throws.
                if (outsideMin || outsideMax || outsideMinMax || outsideMaxMax)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("CS \"{0}\" - SetRange, axis mapping - min as base: {1}; " +
                            "max as base: {2}; axisMin: {3}; axisMax: {4}", label,
                            minPosBase, maxPosBase, axis.PositionLowerLimit, axis.PositionUpperLimit);
                    }

                    zeroPos = prevZeroPos;
                    minPos = prevMinPos;
                    maxPos = prevMaxPos;
                    invertPositions = prevInvert;

                    throw new ArgumentException(
                        "zeroPosition, minPosition and maxPosition do not map into the underlying IAxis.");
                }
            }
        }

        /// <summary>
        /// Sets the zero and inversion with no range and no hardware check, so the limit getters go
        /// back to mapping the axis limits.
        /// </summary>
        public void SetRange(
            Double zeroPosition,
            Boolean invert)
        {
            this.zeroPos = zeroPosition;
            this.minPos = Double.NaN;;
            this.maxPos = Double.NaN;
            this.invertPositions = invert;
        }

        /// <summary>
        /// Converts by unit only, since the zero is stored in the position unit.
        /// </summary>
        public Double GetZeroPositionInUnit(Unit unit)
        {
            return ConvertPosition(this.zeroPos, this.positionUnit, unit);
        }

        /// <summary>
        /// Null when the wrapped device is a hardware axis rather than another coordinate system.
        /// </summary>
        public IAxisCoordinateSystem BaseCoordinateSystem
        {
            get { return this.axis as IAxisCoordinateSystem; }
        }

        #region Dispose() Pattern Members

        /// <summary>
        /// Calls Dispose(true) and tells the garbage collector that no finalization is needed for
        /// this object.
        /// </summary>
        public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      // The bulk of the clean-up code is implemented in Dispose(bool)
      protected virtual void Dispose(bool disposeOfManagedResources)
      {
        // Only the first call does any work; later calls just log.
        if (log.IsTraceEnabled) log.Trace("Dispose: " + disposeOfManagedResources);
        if (!this.isDisposed)
        {
          if (log.IsTraceEnabled) log.Trace("Resources not disposed.");
          if (disposeOfManagedResources)
          {
            // Get rid of managed resources.
            if (log.IsTraceEnabled) log.Trace("Disposing of managed resources.");
            // Events are removed while axis is still set, because UnregisterEvents reads the field
            // and does nothing once it is null.
            UnregisterEvents();
            this.axis = null;

            // Releasing the converters here means any conversion attempted after Dispose fails.
            if ( this.positionUnitNumber != null )
            {
                this.positionUnitNumber.Dispose();
                this.positionUnitNumber = null;
            }

            if ( this.velocityUnitNumber != null )
            {
                this.velocityUnitNumber.Dispose();
                this.velocityUnitNumber = null;
            }

            if ( this.accelerationUnitNumber != null )
            {
                this.accelerationUnitNumber.Dispose();
                this.accelerationUnitNumber = null;
            }
          }

          // Clean up unmanaged resources.
          if (log.IsTraceEnabled) log.Trace("Disposing of unmanaged resources.");

          this.isDisposed = true;
        }
        else
        {
          if (log.IsTraceEnabled) log.Trace("Resources already disposed.");
        }
      }

      #endregion

      #endregion

        #endregion

        #endregion

        #region Private Methods

        #region Event Relay Methods
        /// <summary>
        /// Builds new arguments in user units only when someone listens here, and raises the event
        /// with this object as sender.
        /// </summary>
        private void OnAxisPositionChanged(Object sender, PositionChangedEventArgs e)
        {
            if (PositionChanged != null)
            {
                Double position = ConvertPositionFromBase(e.Position, true, true);
                PositionChangedEventArgs args = new PositionChangedEventArgs(position, this.positionUnit);
                PositionChanged(this, args);
            }
        }

        /// <summary>
        /// Velocity is converted by unit only, with no inversion, in line with the Velocity
        /// property.
        /// </summary>
        private void OnAxisVelocityChanged(Object sender, VelocityChangedEventArgs e)
        {
            if (VelocityChanged != null)
            {
                Double velocity = ConvertVelocityFromBase(e.Velocity);
                VelocityChanged(this, new VelocityChangedEventArgs(velocity));
            }
        }

        /// <summary>
        /// Relays a notice sent before a move. The target is converted with zero and inversion, and
        /// the distance with inversion only, because a distance has no origin. A NaN target stays
        /// NaN. Cancel and Exception set by the listeners here are copied back into the axis's
        /// arguments, so the axis sees their answer.
        /// </summary>
        private void OnAxisBeforeMove(Object sender, MovingToPositionEventArgs e)
        {
            if (MovingToPosition != null)
            {
                Double position = double.NaN;
                if (!double.IsNaN(e.Position))
                    position = ConvertPositionFromBase(e.Position, true, true);
                Double distance = ConvertPositionFromBase(e.Distance, false, true);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Before Move - Label: {0}; DeviceSID: {1}; Position: {2} {4}; Distance: {3} {4}", label, this.idString, position, distance, this.positionUnit);
                }

                MovingToPositionEventArgs args = new MovingToPositionEventArgs(position, distance, this.positionUnit);
                MovingToPosition(this, args);

                e.Cancel = args.Cancel;
                e.Exception = args.Exception;
            }
        }

        /// <summary>
        /// Homing has no position to convert; only Cancel and Exception are copied back into the
        /// axis's arguments.
        /// </summary>
        private void OnAxisBeforeMoveToHome(Object sender, MovingToHomeEventArgs e)
        {
            if (MovingToHome != null)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("Before Move To Home - Label: {0}; DeviceSID: {1}", label, this.idString);
                }

                MovingToHomeEventArgs args = new MovingToHomeEventArgs();
                MovingToHome(this, args);

                e.Cancel = args.Cancel;
                e.Exception = args.Exception;
            }
        }

        /// <summary>
        /// MoveAborted and HasError are carried over unchanged. Only the position is remapped, and
        /// a NaN position stays NaN.
        /// </summary>
        private void OnAxisAfterMove(Object sender, MovedEventArgs e)
        {
            if (Moved != null)
            {
                Double position = double.NaN;
                if (!double.IsNaN(e.Position))
                    position = ConvertPositionFromBase(e.Position, true, true);

                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("After Move - Label: {0}; DeviceSID: {1}; Position {2} {3}", label, this.idString, position, this.positionUnit);
                }

                MovedEventArgs args = new MovedEventArgs(position, this.positionUnit, e.MoveAborted, e.HasError);
                Moved(this, args);
            }
        }

        /// <summary>
        /// Boolean changes carry no units, so the same arguments are forwarded and only the sender
        /// is replaced.
        /// </summary>
        private void OnAxisErrorMappingActiveChanged(Object sender, ValueChangedEventArgs<Boolean> e)
        {
            if (ErrorMappingActiveChanged != null)
            {
                ErrorMappingActiveChanged(this, e);
            }
        }

        private void OnAxisErrorMappingEnabledChanged(Object sender, ValueChangedEventArgs<Boolean> e)
        {
            if (ErrorMappingEnabledChanged != null)
            {
                ErrorMappingEnabledChanged(this, e);
            }
        }

        /// <summary>
        /// Fault arguments are forwarded as received, with this object as sender.
        /// </summary>
        private void OnFault(Object sender, FaultEventArgs args)
        {
            if (Fault != null)
            {
                Fault(this, args);
            }
        }

        private void OnFaultCleared(Object sender, FaultEventArgs args)
        {
            if (FaultCleared != null)
            {
                FaultCleared(this, args);
            }
        }

        /// <summary>
        /// Moving and NotMoving carry no data and are forwarded with the same arguments.
        /// </summary>
        private void OnMoving(Object sender, EventArgs args)
        {
            if (Moving != null)
            {
                Moving(this, args);
            }
        }

        private void OnNotMoving(Object sender, EventArgs args)
        {
            if (NotMoving != null)
            {
                NotMoving(this, args);
            }
        }

        /// <summary>
        /// Forwards the axis's confirmation request, passing on the same arguments object with this
        /// object as sender.
        /// </summary>
        private void OnInitializeConfirmation(Object sender, InitializeConfirmationEventArgs args)
        {
            if (InitializeConfirmation != null)
            {
                InitializeConfirmation(this, args);
            }
        }
        #endregion

        /// <summary>
        /// Builds the three converters from the innermost axis. That is the argument itself if it
        /// is an IAxis; otherwise the argument must be a coordinate system, and its Axis is used.
        /// </summary>
        private void CreateUnitNumbers(IAxisBase axisBase)
        {
            IAxis axis = axisBase as IAxis;
            if (axis == null)
            {
                axis = (axisBase as IAxisCoordinateSystem).Axis;
            }

            this.positionUnitNumber = new UnitNumber(axis.PositionConverter);
            this.velocityUnitNumber = new UnitNumber(axis.VelocityConverter);
            this.accelerationUnitNumber = new UnitNumber(axis.AccelerationConverter);
        }

        /// <summary>
        /// Called once from the constructor. Each handler added here has a matching removal in
        /// UnregisterEvents, and the two lists must stay in step, or a handler would keep this
        /// object attached to the axis after Dispose.
        /// </summary>
        private void RegisterForEvents()
        {
            if (!Object.Equals(null, this.axis))
            {
                this.axis.PositionChanged += OnAxisPositionChanged;
                this.axis.VelocityChanged += OnAxisVelocityChanged;
                this.axis.Moved += OnAxisAfterMove;
                this.axis.MovingToPosition += OnAxisBeforeMove;
                this.axis.MovingToHome += OnAxisBeforeMoveToHome;
                this.axis.Fault += OnFault;
                this.axis.FaultCleared += OnFaultCleared;
                this.axis.ErrorMappingActiveChanged += OnAxisErrorMappingActiveChanged;
                this.axis.ErrorMappingEnabledChanged += OnAxisErrorMappingEnabledChanged;
                this.axis.Moving +=OnMoving;
                this.axis.NotMoving += OnNotMoving; 
                this.axis.InitializeConfirmation += OnInitializeConfirmation;
            }
        }

        /// <summary>
        /// Called only from Dispose(bool) while axis is still set; it removes exactly the handlers
        /// that RegisterForEvents added.
        /// </summary>
        private void UnregisterEvents()
        {
            if (!Object.Equals(null, this.axis))
            {
                this.axis.PositionChanged -= OnAxisPositionChanged;
                this.axis.VelocityChanged -= OnAxisVelocityChanged;
                this.axis.Moved -= OnAxisAfterMove;
                this.axis.MovingToPosition -= OnAxisBeforeMove;
                this.axis.MovingToHome -= OnAxisBeforeMoveToHome;
                this.axis.Fault -= OnFault;
                this.axis.FaultCleared -= OnFaultCleared;
                this.axis.ErrorMappingActiveChanged -= OnAxisErrorMappingActiveChanged;
                this.axis.ErrorMappingEnabledChanged -= OnAxisErrorMappingEnabledChanged;
                this.axis.Moving -= OnMoving;
                this.axis.NotMoving -= OnNotMoving;
                this.axis.InitializeConfirmation -= OnInitializeConfirmation;
            }
        }

        #region Unit Conversion Methods

        //Conversion method of interest.
        private Double ConvertPosition(Double position, Unit fromUnit, Unit toUnit)
        {
            // The shared UnitNumber holds the value between these two calls: writing it in one
            // unit and reading it in another gives the conversion, so the pair must not be split.
            this.positionUnitNumber.SetValue(position, fromUnit);
            return this.positionUnitNumber.GetValue(toUnit);
        }

        /// <summary>
        /// Axis to user: convert the unit, subtract the zero if asked, then negate if asked and
        /// inverted. Distances pass applyZero false, since an offset does not apply to a
        /// difference.
        /// </summary>
        private Double ConvertPositionFromBase(
            Double position, 
            Boolean applyZero, 
            Boolean applyInvert)
        {
            Double cor = ConvertPosition(position, this.axis.PositionUnit, this.positionUnit);
            if (applyZero)
            {
                cor = cor - zeroPos;
            }
            if (applyInvert && invertPositions )
            {
                cor = cor * -1.0;
            }
            return cor;
        }

        /// <summary>
        /// Reverse of ConvertPositionFromBase, with the steps in reverse order: negate, add the
        /// zero, then convert the unit. Example: user -1500 MICRONS with zero 500 and inversion
        /// gives 1500, then 2000, then 2 on an MM axis if the converter scales that way.
        /// </summary>
        private Double ConvertPositionToBase(
            Double position, 
            Boolean applyZero, 
            Boolean applyInvert)
        {
            Double cor = position;
            if (applyInvert && invertPositions)
            {
                cor = cor * -1.0;
            }
            if (applyZero)
            {
                cor = cor + zeroPos;
            }
            cor = ConvertPosition(cor, this.positionUnit, this.axis.PositionUnit);
            return cor;
        }

        /// <summary>
        /// Velocity and acceleration conversions change units only and share their UnitNumber the
        /// same way ConvertPosition does.
        /// </summary>
        private Double ConvertVelocity(Double velocity, Unit fromUnit, Unit toUnit)
        {
            this.velocityUnitNumber.SetValue(velocity, fromUnit);
            return this.velocityUnitNumber.GetValue(toUnit);
        }

        /// <summary>
        /// Axis velocity unit to this system's velocity unit; used by every getter and relayed
        /// event that reports a velocity.
        /// </summary>
        private Double ConvertVelocityFromBase(Double velocity)
        {
            return ConvertVelocity(velocity, this.axis.VelocityUnit, this.velocityUnit);
        }

        /// <summary>
        /// This system's velocity unit to the axis velocity unit; used by every setter and by
        /// MoveAtVelocity.
        /// </summary>
        private Double ConvertVelocityToBase(Double velocity)
        {
            return ConvertVelocity(velocity, this.velocityUnit, this.axis.VelocityUnit);
        }

        private Double ConvertAcceleration(Double acceleration, Unit fromUnit, Unit toUnit)
        {
            this.accelerationUnitNumber.SetValue(acceleration, fromUnit);
            return this.accelerationUnitNumber.GetValue(toUnit);
        }

        /// <summary>
        /// Axis acceleration unit to this system's acceleration unit; the ToBase helper below goes
        /// the other way for setters.
        /// </summary>
        private Double ConvertAccelerationFromBase(Double acceleration)
        {
            return ConvertAcceleration(acceleration, this.axis.AccelerationUnit, this.accelerationUnit);
        }

        private Double ConvertAccelerationToBase(Double acceleration)
        {
            return ConvertAcceleration(acceleration, this.accelerationUnit, this.axis.AccelerationUnit);
        }

        #endregion

        /// <summary>
        /// Linear search of the units that the position converter accepts. It returns on the first
        /// match and throws ArgumentException if none matches.
        /// </summary>
        private void CheckForValidPositionUnits(Unit unit)
        {
            Unit[] units = this.positionUnitNumber.UnitMngr.ValidUnits;
            foreach (Unit validUnit in units)
            {
                if (validUnit == unit)
                {
                    return;
                }
            }
            throw new ArgumentException(unit + " is not a valid position unit.", "unit");
        }

        /// <summary>
        /// Same check against the units accepted by the velocity converter.
        /// </summary>
        private void CheckForValidVelocityUnits(Unit unit)
        {
            Unit[] units = this.velocityUnitNumber.UnitMngr.ValidUnits;
            foreach (Unit validUnit in units)
            {
                if (validUnit == unit)
                {
                    return;
                }
            }
            throw new ArgumentException(unit + " is not a valid velocity unit.", "unit");
        }

        /// <summary>
        /// Same check against the units accepted by the acceleration converter.
        /// </summary>
        private void CheckForValidAccelerationUnits(Unit unit)
        {
            Unit[] units = this.accelerationUnitNumber.UnitMngr.ValidUnits;
            foreach (Unit validUnit in units)
            {
                if (validUnit == unit)
                {
                    return;
                }
            }
            throw new ArgumentException(unit + " is not a valid acceleration unit.", "unit");
        }

        /// <summary>
        /// Maps a position, velocity or acceleration unit to the velocity unit of the same family,
        /// so MM, MM_PER_SEC and MM_PER_SEC_SEC all give MM_PER_SEC. NONE maps to NONE, and any
        /// other value throws ArgumentException.
        /// </summary>
        private static Unit GetMatchingVelocityUnit(Unit unit)
        {
            switch (unit)
            {
                case Unit.NoUnits:
                    return Unit.NoUnits;
                case Unit.MicroMeters:
                    return Unit.MicroMetersPerSecond;
                case Unit.MilliMeters:
                    return Unit.MilliMetersPerSecond;
                case Unit.Degrees:
                    return Unit.DegreesPerSecond;
                case Unit.Inches:
                    return Unit.InchesPerSecond;
                case Unit.ArcSeconds:
                    return Unit.ArcSecondsPerSecond;
                case Unit.MilliRadians:
                    return Unit.MilliRadiansPerSecond;
                case Unit.Radians:
                    return Unit.RadiansPerSecond;
                case Unit.Fringes:
                    return Unit.FringesPerSecond;
                case Unit.Waves:
                    return Unit.WavesPerSecond;
                case Unit.Percent:
                    return Unit.PercentPerSecond;
                case Unit.FringesSquared:
                    return Unit.FringesSquaredPerSecond;
                case Unit.FringeFractions:
                    return Unit.FringeFractionsPerSecond;
                case Unit.FringeFractionsSquared:
                    return Unit.FringeFractionsSquaredPerSecond;
                case Unit.WavesSquared:
                    return Unit.WavesSquaredPerSecond;
                case Unit.WaveFractions:
                    return Unit.WaveFractionsPerSecond;
                case Unit.WaveFractionsSquared:
                    return Unit.WaveFractionsSquaredPerSecond;
                case Unit.Pixels:
                    return Unit.PixelsPerSecond;
                case Unit.Celsius:
                    return Unit.CelsiusPerSecond;
                // Velocity and acceleration inputs also resolve, so this method accepts a unit of
                // any of the three kinds.
                case Unit.MicroMetersPerSecond:
                case Unit.MicroMetersPerSec2:
                    return Unit.MicroMetersPerSecond;
                case Unit.MilliMetersPerSecond:
                case Unit.MilliMetersPerSec2:
                    return Unit.MilliMetersPerSecond;
                case Unit.DegreesPerSecond:
                case Unit.DegreesPerSec2:
                    return Unit.DegreesPerSecond;
                case Unit.InchesPerSecond:
                case Unit.InchesPerSec2:
                    return Unit.InchesPerSecond;
                case Unit.ArcSecondsPerSecond:
                case Unit.ArcSecondsPerSec2:
                    return Unit.ArcSecondsPerSecond;
                case Unit.MilliRadiansPerSecond:
                case Unit.MilliRadiansPerSec2:
                    return Unit.MilliRadiansPerSecond;
                case Unit.RadiansPerSecond:
                case Unit.RadiansPerSec2:
                    return Unit.RadiansPerSecond;
                case Unit.FringesPerSecond:
                case Unit.FringesPerSec2:
                    return Unit.FringesPerSecond;
                case Unit.WavesPerSecond:
                case Unit.WavesPerSec2:
                    return Unit.WavesPerSecond;
                case Unit.PercentPerSecond:
                case Unit.PercentPerSec2:
                    return Unit.PercentPerSecond;
                case Unit.FringesSquaredPerSecond:
                case Unit.FringesSquaredPerSec2:
                    return Unit.FringesSquaredPerSecond;
                case Unit.FringeFractionsPerSecond:
                case Unit.FringeFractionsPerSec2:
                    return Unit.FringeFractionsPerSecond;
                case Unit.FringeFractionsSquaredPerSecond:
                case Unit.FringeFractionsSquaredPerSec2:
                    return Unit.FringeFractionsSquaredPerSecond;
                case Unit.WavesSquaredPerSecond:
                case Unit.WavesSquaredPerSec2:
                    return Unit.WavesSquaredPerSecond;
                case Unit.WaveFractionsPerSecond:
                case Unit.WaveFractionsPerSec2:
                    return Unit.WaveFractionsPerSecond;
                case Unit.WaveFractionsSquaredPerSecond:
                case Unit.WaveFractionsSquaredPerSec2:
                    return Unit.WaveFractionsSquaredPerSecond;
                case Unit.PixelsPerSecond:
                case Unit.PixelsPerSec2:
                    return Unit.PixelsPerSecond;
                case Unit.CelsiusPerSecond:
                case Unit.CelsiusPerSec2:
                    return Unit.CelsiusPerSecond;
                default:
                    // Reached by units outside the listed families, which makes the private
                    // constructor fail for such a unit.
                    throw new ArgumentException("Unknown or invalid unit: " + unit, "unit");
            }
        }

        /// <summary>
        /// Acceleration counterpart of GetMatchingVelocityUnit. For example, MICRONS,
        /// MICRONS_PER_SECOND and MICRONS_PER_SECOND_SECOND all give MICRONS_PER_SECOND_SECOND.
        /// </summary>
        private static Unit GetMatchingAccelerationUnit(Unit unit)
        {
            switch (unit)
            {
                case Unit.NoUnits:
                    return Unit.NoUnits;
                case Unit.MilliMeters:
                    return Unit.MilliMetersPerSec2;
                case Unit.MicroMeters:
                    return Unit.MicroMetersPerSec2;
                case Unit.Inches:
                    return Unit.InchesPerSec2;
                case Unit.Degrees:
                    return Unit.DegreesPerSec2;
                case Unit.ArcSeconds:
                    return Unit.ArcSecondsPerSec2;
                case Unit.MilliRadians:
                    return Unit.MilliRadiansPerSec2;
                case Unit.Radians:
                    return Unit.RadiansPerSec2;
                case Unit.Fringes:
                    return Unit.FringesPerSec2;
                case Unit.Waves:
                    return Unit.WavesPerSec2;
                case Unit.Percent:
                    return Unit.PercentPerSec2;
                case Unit.FringesSquared:
                    return Unit.FringesSquaredPerSec2;
                case Unit.FringeFractions:
                    return Unit.FringeFractionsPerSec2;
                case Unit.FringeFractionsSquared:
                    return Unit.FringeFractionsSquaredPerSec2;
                case Unit.WavesSquared:
                    return Unit.WavesSquaredPerSec2;
                case Unit.WaveFractions:
                    return Unit.WaveFractionsPerSec2;
                case Unit.WaveFractionsSquared:
                    return Unit.WaveFractionsSquaredPerSec2;
                case Unit.Pixels:
                    return Unit.PixelsPerSec2;
                case Unit.Celsius:
                    return Unit.CelsiusPerSec2;
                // Velocity and acceleration inputs resolve as well, each to the acceleration unit
                // of its own family.
                case Unit.MilliMetersPerSecond:
                case Unit.MilliMetersPerSec2:
                    return Unit.MilliMetersPerSec2;
                case Unit.MicroMetersPerSecond:
                case Unit.MicroMetersPerSec2:
                    return Unit.MicroMetersPerSec2;
                case Unit.InchesPerSecond:
                case Unit.InchesPerSec2:
                    return Unit.InchesPerSec2;
                case Unit.DegreesPerSecond:
                case Unit.DegreesPerSec2:
                    return Unit.DegreesPerSec2;
                case Unit.ArcSecondsPerSecond:
                case Unit.ArcSecondsPerSec2:
                    return Unit.ArcSecondsPerSec2;
                case Unit.MilliRadiansPerSecond:
                case Unit.MilliRadiansPerSec2:
                    return Unit.MilliRadiansPerSec2;
                case Unit.RadiansPerSecond:
                case Unit.RadiansPerSec2:
                    return Unit.RadiansPerSec2;
                case Unit.FringesPerSecond:
                case Unit.FringesPerSec2:
                    return Unit.FringesPerSec2;
                case Unit.WavesPerSecond:
                case Unit.WavesPerSec2:
                    return Unit.WavesPerSec2;
                case Unit.PercentPerSecond:
                case Unit.PercentPerSec2:
                    return Unit.PercentPerSec2;
                case Unit.FringesSquaredPerSecond:
                case Unit.FringesSquaredPerSec2:
                    return Unit.FringesSquaredPerSec2;
                case Unit.FringeFractionsPerSecond:
                case Unit.FringeFractionsPerSec2:
                    return Unit.FringeFractionsPerSec2;
                case Unit.FringeFractionsSquaredPerSecond:
                case Unit.FringeFractionsSquaredPerSec2:
                    return Unit.FringeFractionsSquaredPerSec2;
                case Unit.WavesSquaredPerSecond:
                case Unit.WavesSquaredPerSec2:
                    return Unit.WavesSquaredPerSec2;
                case Unit.WaveFractionsPerSecond:
                case Unit.WaveFractionsPerSec2:
                    return Unit.WaveFractionsPerSec2;
                case Unit.WaveFractionsSquaredPerSecond:
                case Unit.WaveFractionsSquaredPerSec2:
                    return Unit.WaveFractionsSquaredPerSec2;
                case Unit.PixelsPerSecond:
                case Unit.PixelsPerSec2:
                    return Unit.PixelsPerSec2;
                case Unit.CelsiusPerSecond:
                case Unit.CelsiusPerSec2:
                    return Unit.CelsiusPerSec2;
                default:
                    // Units outside the listed families end here, just as in
                    // GetMatchingVelocityUnit.
                    throw new ArgumentException("Unknown or invalid unit: " + unit, "unit");
            }
        }

        #endregion
    }
}
