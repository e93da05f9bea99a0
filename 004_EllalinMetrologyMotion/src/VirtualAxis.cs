/*
 * Presents one axis of a shared VirtualAxisGroup as an IAxis. The constructor appends the axis to
 * the group's Axes list and keeps its index, and every move, velocity or position request writes
 * or reads only that slot in the group's per-axis arrays. Move and MoveToHome start through their
 * Async forms: each queues an AxisAsyncResult, sets the moving or homing flag and calls the group.
 * The group's Moved event then runs group_AfterMove, which clears the flags, signals the wait
 * handles that blocking callers sit on and completes every queued result. Unit overloads convert
 * through converters built on the axis's configured units, and IsMoving raises Moving or NotMoving
 * on each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// Holds no position of its own: positions, velocities and homed flags all live in the group
    /// and are read or written at groupIndex.
    /// </summary>
    internal class VirtualAxis : IAxis
    {
        // Private Data Management
        private readonly VirtualAxisGroup group;
        /// <summary>
        /// Slot of this axis in the group's Axes list and in every per-axis array the group hands
        /// out. It is fixed at construction as the list count before this axis was added, so the
        /// first axis gets 0 and the second gets 1.
        /// </summary>
        private readonly int groupIndex;
        /// <summary>
        /// Signaled when a move finishes or is canceled. Move blocks on it, and MoveAsync resets it
        /// just before issuing a move to the group.
        /// </summary>
        private readonly ManualResetEvent evtAfterMove = new ManualResetEvent(false);
        /// <summary>
        /// Waited on by MoveToHome and set in group_AfterMove when the homing branch runs.
        /// </summary>
        private readonly ManualResetEvent evtAfterMoveHome = new ManualResetEvent(false);
        /// <summary>
        /// Read by group_AfterMove to decide whether a group Moved event concerns this axis. It is
        /// changed through IsMoving so that listeners hear of each change.
        /// </summary>
        private bool isMoving;
        /// <summary>
        /// Set by MoveToHomeAsync together with IsMoving; group_AfterMove reads it to tell a home
        /// from a move.
        /// </summary>
        private bool isHoming;
        /// <summary>
        /// Set by the completion callback of a group move or home this axis started. CanMotion
        /// completes its results before it raises Moved, so group_AfterMove takes only those.
        /// </summary>
        private bool ownMoveDone;

        // Backing stores for interface properties
        private HardwareDeviceState hardwareDeviceState = HardwareDeviceState.Initialized;
        private readonly int id;
        private readonly string idString;
        private double maxVelocity;
        private double maxAcceleration;
        private readonly double defaultVelocity;
        private readonly double defaultAcceleration;
        private double positionUpperLimit;
        private double positionLowerLimit;
        private readonly Unit motorPositionUnit;
        private readonly Unit motorVelocityUnit;
        private readonly Unit motorAccelerationUnit;
        private AxisMoveMode moveMode = AxisMoveMode.Absolute;
        private readonly AxisCoordinateSystemCollection coordinateSystems = new AxisCoordinateSystemCollection();

        // Async Support
        private readonly object asyncLockObject = new object();
        /// <summary>
        /// Results of started moves that wait for the next group Moved event. The list is created
        /// on first use in AddAsyncMoveResult, and asyncLockObject guards both that add and the
        /// loop and clear in group_AfterMove.
        /// </summary>
        private List<AxisAsyncResult> asyncResults;
        /// <summary>
        /// When true, positions can be read and incremental targets computed before the axis is
        /// homed.
        /// </summary>
        private bool allowAbsolutePositionBeforeHome;
        private bool errorMappingEnabled;
        private readonly List<Fault> faultList = new List<Fault>();
        /// <summary>
        /// Wrapper over faultList, made lazily and returned by Faults.
        /// </summary>
        private ReadOnlyCollection<Fault> readonlyFaultList;

        private bool isDisposed;
        private bool isResetting;
        private bool isShuttingDown;

        /// <summary>
        /// Constructs, wires up, and populates data of the Axis object.
        /// </summary>
        /// <param name="section">Configuration information on this axis.</param>
        /// <param name="controller">CoordMotion object for low level communications.</param>
        public VirtualAxis(ConfigurationSection section, CoordinatedMotionController controller)
        {
            // Joins the named group first so groupIndex is known before anything reads the group's
            // arrays. The index is the count before Add, so it matches the position this axis
            // takes in the list.
            group = controller.GetVirtualAxisGroup(section.GetValue("VirtualAxisGroup"));
            groupIndex = group.Axes.Count;
            group.Axes.Add(this);

            id = section.GetValue("AxisId", 0);
            idString = section.Name;
            maxVelocity = section.GetValue("MaxVelocity", 0.0);
            maxAcceleration = section.GetValue("MaxAcceleration", 0.0);
            defaultVelocity = section.GetValue("DefaultVelocity", 0.0);
            defaultAcceleration = section.GetValue("DefaultAcceleration", 0.0);
            positionUpperLimit = section.GetValue("PositionUpperLimit", 0.0);
            positionLowerLimit = section.GetValue("PositionLowerLimit", 0.0);
            // Position unit defaults to millimeters. Velocity and acceleration units start as the
            // units matching it and are replaced only when the section names them, so a section
            // with PositionUnits alone gets matching derived units.
            motorPositionUnit = (Unit)section.GetValue("PositionUnits", typeof(Unit), Unit.MilliMeters);
            motorVelocityUnit = AxisUnitInfo.GetMatchingVelocityUnit(motorPositionUnit);
            motorAccelerationUnit = AxisUnitInfo.GetMatchingAccelerationUnit(motorPositionUnit);
            motorVelocityUnit = (Unit)section.GetValue("VelocityUnits", typeof(Unit), motorVelocityUnit);
            motorAccelerationUnit = (Unit)section.GetValue("AccelerationUnits", typeof(Unit), motorAccelerationUnit);
            // Every axis of the group subscribes, so each one sees every group move and filters it
            // by its own flags in group_AfterMove.
            group.Moved += group_AfterMove;
            // Touches the events this class declares but never raises.
            UnusedEvents();
        }

        /// <summary>
        /// Runs for every Moved event of the group, whichever axis started the move. An axis whose
        /// own group move or home has not completed does nothing. Otherwise it clears its flags,
        /// wakes its blocking caller, forwards the same event args as its own Moved event, and
        /// completes all queued async results with those args.
        /// </summary>
        private void group_AfterMove(object sender, MovedEventArgs e)
        {
            bool processMove = false;
            if (!ownMoveDone)
            {
                return;
            }

            ownMoveDone = false;
            if (isMoving && !isHoming)
            {
                // Clearing through the property raises NotMoving before the waiting thread is
                // released and before Moved fires.
                IsMoving = false;
                evtAfterMove.Set();

                // Fire Moved
                if (Moved != null)
                {
                    Moved(this, e);
                }
                processMove = true;
            }
            else if (isHoming)
            {
                isHoming = false;
                IsMoving = false;
                evtAfterMoveHome.Set();

                // Fire Moved
                if (Moved != null)
                {
                    Moved(this, e);
                }
                processMove = true;
            }

            // Async Support
            lock (asyncLockObject)
            {
                // Sometimes the home move isn't issued by us, but since we're
                // here and moving, let's complete those Async calls.
                if (processMove)
                {
                    // Every pending result gets the same MovedEventArgs and the list is then
                    // emptied, so all results queued so far complete on this one event.
                    foreach (AxisAsyncResult ar in asyncResults)
                    {
                        ar.MoveResult = e;
                        ar.SyncProcess(false);
                    }
                    asyncResults.Clear();
                }
            }
        }

        #region IMotionAxis Members

        /// <summary>
        /// Starts a constant-speed move of this axis only. The group's target velocity array is
        /// taken, this axis's slot is overwritten, and the whole array is handed back to the group.
        /// A velocity of 0 stops the axis. IsMoving is raised before a nonzero command reaches the
        /// group and lowered after a zero one, so listeners see Moving before motion and NotMoving
        /// only after the stop is issued.
        /// </summary>
        public void MoveAtVelocity(double velocity)
        {
            //Axes can only move individually (non-interpolated)
            double[] targetVelocities = group.TargetVelocities;
            targetVelocities[groupIndex] = velocity;

            if (velocity != 0)
            {
                IsMoving = true;
            }
            group.MoveAtVelocity(targetVelocities);
            // Don't allow stale IsMoving
            if (velocity == 0)
            {
                IsMoving = false;
            }
        }

        /// <summary>
        /// Converts the velocity from the caller's unit with a converter built on the configured
        /// velocity unit, then runs the plain overload.
        /// </summary>
        public void MoveAtVelocity(double velocity, Unit unit)
        {
            velocity = VelocityConverter.ConvertToBaseUnit(velocity, unit);

            MoveAtVelocity(velocity);
        }
        
        /// <summary>
        /// Blocking homing: starts MoveToHomeAsync and then waits on evtAfterMoveHome with no
        /// timeout.
        /// </summary>
        public void MoveToHome()
        {
            MoveToHomeAsync();
            evtAfterMoveHome.WaitOne();
        }

        public IAsyncResult MoveToHomeAsync()
        {
            return MoveToHomeAsync(null);
        }

        /// <summary>
        /// Queues the result before setting the flags and calling the group, so a completion that
        /// arrives at any time after group.MoveToHome is called finds the result. Both isHoming and
        /// IsMoving are set, and setting IsMoving raises Moving.
        /// </summary>
        public IAsyncResult MoveToHomeAsync(AsyncCallback callback)
        {
            AxisAsyncResult ar = new AxisAsyncResult(callback, this);
            AddAsyncMoveResult(ar);
            isHoming = true;
            IsMoving = true;
            evtAfterMoveHome.Reset();
            group.MoveToHome(r => ownMoveDone = true);
            return ar;
        }

        /// <summary>
        /// Blocking move: starts MoveAsync and waits on evtAfterMove, which is set either by a
        /// finished group move or by a canceled request.
        /// </summary>
        public void Move(double position)
        {
            MoveAsync(position);
            evtAfterMove.WaitOne();
        }

        public void Move(double position, Unit unit)
        {
            position = PositionConverter.ConvertToBaseUnit(position, unit);

            Move(position);
        }

        public IAsyncResult MoveAsync(double position)
        {
            return MoveAsync(position, null);
        }

        /// <summary>
        /// Computes a target and a step from MoveMode and lets MovingToPosition listeners veto the
        /// move or supply an exception. It then either sends a one-axis move to the group or
        /// completes the result at once as canceled. The result is queued before anything else so
        /// that completion from either path reaches it.
        /// </summary>
        public IAsyncResult MoveAsync(double position, AsyncCallback callback)
        {
            AxisAsyncResult ar = new AxisAsyncResult(callback, this);
            AddAsyncMoveResult(ar);

            //Axes can only move individually (non-interpolated)
            double[] targetPositions;
            double moveAmount;
            double targetPosition;
            // Absolute: the step is measured from the commanded position. For example, commanded
            // 10 and position 25 give target 25 and step 15. Reading CommandedPosition throws
            // MotionAxisNotHomedException when the axis is unhomed and reading before home is not
            // allowed.
            if (MoveMode == AxisMoveMode.Absolute)
            {
                targetPosition = position;
                moveAmount = targetPosition - CommandedPosition;
            }
            else // (MoveMode == AxisMoveMode.Incremental)
            {
                // Incremental: the step is the argument itself. The absolute target, for example
                // 10 + 5 = 15, is filled in only when the position can be read; otherwise
                // listeners receive NaN as the target.
                if (IsHomed || allowAbsolutePositionBeforeHome)
                {
                    targetPosition = CommandedPosition + position;
                }
                else
                {
                    targetPosition = double.NaN;
                }
                moveAmount = position;
            }

            // ReSharper disable CSharpWarnings::CS0618
            MovingToPositionEventArgs e = new MovingToPositionEventArgs(targetPosition, moveAmount, motorPositionUnit);
            // ReSharper restore CSharpWarnings::CS0618
            if (MovingToPosition != null)
            {
                MovingToPosition(this, e);
            }
            // Cancel is read after all listeners have run, so any one of them can stop the move.
            if (!e.Cancel)
            {

                if (moveMode == AxisMoveMode.Absolute)
                {
                    // Absolute: starts from the group's target array so the other axes keep
                    // whatever targets the group holds for them, and replaces only this axis's
                    // slot.
                    targetPositions = group.TargetPositions;
                    targetPositions[groupIndex] = targetPosition;
                    group.SetMoveMode(AxisMoveMode.Absolute);
                }
                else // moveMode == AxisMoveMode.Incremental
                {
                    // Incremental: a fresh zeroed array means every other axis steps by 0.
                    targetPositions = new double[group.Axes.Count];
                    targetPositions[groupIndex] = moveAmount;
                    group.SetMoveMode(AxisMoveMode.Incremental);
                }
                // Order matters here. The moving flag must be set before the group can report
                // completion, or group_AfterMove would ignore the event. The handle is reset
                // before group.Move so that a completion signaled by that call is not wiped out.
                IsMoving = true;
                evtAfterMove.Reset();
                group.Move(r => ownMoveDone = true, targetPositions);
            }
            else
            {
                // Canceled: the axis stays where it is, so Moved is reported at the current
                // commanded position.
                MovedEventArgs me = new MovedEventArgs(CommandedPosition, motorPositionUnit, true, false);
                log.WarnFormat("Axis 0x{0:X} Move canceled", DeviceId);
                if (Moved != null)
                {
                    Moved(this, me);
                }

                // The pending result is completed here and evtAfterMove is set, so a blocking Move
                // returns instead of waiting for a group move that never comes.
                lock (asyncLockObject)
                {
                    asyncResults.Remove(ar);
                }
                ar.MoveResult = me;
                ar.SyncProcess(true);
                evtAfterMove.Set();

                // A listener may attach an exception along with its cancel. It is thrown only
                // after the result is completed and the handle set, so no waiter is left blocked.
                if (e.Exception != null)
                {
                    throw e.Exception; // Throw an error if requested to.
                }
            }
            return ar;
        }

        public IAsyncResult MoveAsync(double position, Unit unit)
        {
            return MoveAsync(position, unit, null);
        }

        /// <summary>
        /// Converts the position from the caller's unit before the move; MoveMode still decides
        /// whether the value is a target or a step.
        /// </summary>
        public IAsyncResult MoveAsync(double position, Unit unit, AsyncCallback callback)
        {
            position = PositionConverter.ConvertToBaseUnit(position, unit);

            return MoveAsync(position, callback);
        }

        public void Halt()
        {
            group.Halt();
        }

        /// <summary>
        /// Returns three decimals for any unit; the argument is not used.
        /// </summary>
        public int GetPositionDecimalPrecision(Unit unit)
        {
            return 3;
        }

        public int GetVelocityDecimalPrecision(Unit unit)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        public int GetAccelerationDecimalPrecision(Unit unit)
        {
            return 3;
        }

        /// <summary>
        /// Like the other InUnit getters, reads the value in the configured unit and converts it to
        /// the requested one, so it shares ActualPosition's homing check.
        /// </summary>
        public double GetActualPositionInUnit(Unit unit)
        {
            return PositionConverter.ConvertFromBaseUnit(ActualPosition, unit);
        }

        public double GetCommandedPositionInUnit(Unit unit)
        {
            return PositionConverter.ConvertFromBaseUnit(CommandedPosition, unit);
        }

        public double GetPositionUpperLimitInUnit(Unit unit)
        {
            return PositionConverter.ConvertFromBaseUnit(PositionUpperLimit, unit);
        }

        public double GetPositionLowerLimitInUnit(Unit unit)
        {
            return PositionConverter.ConvertFromBaseUnit(PositionLowerLimit, unit);
        }

        public double GetVelocityInUnit(Unit unit)
        {
            return VelocityConverter.ConvertFromBaseUnit(Velocity, unit);
        }

        /// <summary>
        /// Setters convert the other way, from the given unit into the configured one, before
        /// assigning the property.
        /// </summary>
        public void SetVelocity(double value, Unit unit)
        {
            Velocity = VelocityConverter.ConvertToBaseUnit(value, unit);
        }

        public double GetMaxVelocityInUnit(Unit unit)
        {
            return VelocityConverter.ConvertFromBaseUnit(MaxVelocity, unit);
        }

        public void SetMaxVelocity(double value, Unit unit)
        {
            MaxVelocity = VelocityConverter.ConvertToBaseUnit(value, unit);
        }

        public double GetDefaultVelocityInUnit(Unit unit)
        {
            return VelocityConverter.ConvertFromBaseUnit(DefaultVelocity, unit);
        }

        public double GetAccelerationInUnit(Unit unit)
        {
            return AccelerationConverter.ConvertFromBaseUnit(Acceleration, unit);
        }

        public void SetAcceleration(double value, Unit unit)
        {
            Acceleration = AccelerationConverter.ConvertToBaseUnit(value, unit);
        }

        public double GetMaxAccelerationInUnit(Unit unit)
        {
            return AccelerationConverter.ConvertFromBaseUnit(MaxAcceleration, unit);
        }

        public void SetMaxAcceleration(double value, Unit unit)
        {
            MaxAcceleration = AccelerationConverter.ConvertToBaseUnit(value, unit);
        }

        public double GetDefaultAccelerationInUnit(Unit unit)
        {
            return AccelerationConverter.ConvertFromBaseUnit(DefaultAcceleration, unit);
        }

        public string Label
        {
            get { return idString; }
        }

        public Unit PositionUnit
        {
            get { return motorPositionUnit; }
        }

        /// <summary>
        /// A new converter is built on every access. The unit it wraps is fixed at construction, so
        /// each instance converts the same way.
        /// </summary>
        public MotorPositionConverter PositionConverter
        {
            get { return new MotorPositionConverter(motorPositionUnit); }
        }

        public Unit VelocityUnit
        {
            get { return motorVelocityUnit; }
        }

        public MotorVelocityConverter VelocityConverter
        {
            get { return new MotorVelocityConverter(motorVelocityUnit); }
        }

        public Unit AccelerationUnit
        {
            get { return motorAccelerationUnit; }
        }

        public MotorAccelerationConverter AccelerationConverter
        {
            get { return new MotorAccelerationConverter(motorAccelerationUnit); }
        }

        /// <summary>
        /// Throws MotionAxisNotHomedException unless the axis is homed or
        /// AllowAbsolutePositionBeforeHome is set; otherwise reads this axis's entry from the
        /// group's position list.
        /// </summary>
        public double ActualPosition
        {
            get
            {
                if (!IsHomed && !allowAbsolutePositionBeforeHome)
                {
                    throw new MotionAxisNotHomedException();
                }

                IList<double> positions = group.SafeGetActualPositions(false);
                return positions[groupIndex];
            }
        }

        public double CommandedPosition
        {
            get
            {
                // VirtualAxis position will always equal commanded position (no error or deadband)
                return ActualPosition;
            }
        }

        public double PositionUpperLimit
        {
            get { return positionUpperLimit; }
            set { positionUpperLimit = value; }
        }

        public double PositionLowerLimit
        {
            get { return positionLowerLimit; }
            set { positionLowerLimit = value; }
        }

        public double PositionError
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Homed state lives in the group, one flag per axis at groupIndex.
        /// </summary>
        public bool IsHomed
        {
            get { return group.IsHomed[groupIndex]; }
        }

        /// <summary>
        /// Velocity is kept per axis in the group; the getter and setter address only this axis's
        /// slot.
        /// </summary>
        public double Velocity
        {
            get
            {
                //Axes can only move individually (non-interpolated)
                double velocity = group.GetVelocity(groupIndex);
                return velocity;
            }
            set
            {
                //Axes can only move individually (non-interpolated)
                group.SetVelocity(groupIndex, value);
            }
        }

        /// <summary>
        /// Taken from configuration and changeable at run time, unlike DefaultVelocity, which is
        /// fixed at construction.
        /// </summary>
        public double MaxVelocity
        {
            get { return maxVelocity; }
            set { maxVelocity = value; }
        }

        public double DefaultVelocity
        {
            get { return defaultVelocity; }
        }

        public double Acceleration
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
            set { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public double MaxAcceleration
        {
            get { return maxAcceleration; }
            set { maxAcceleration = value; }
        }

        public double DefaultAcceleration
        {
            get { return defaultAcceleration; }
        }

        public bool InLimit
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public bool IsLowLimit
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public bool IsHighLimit
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public bool OperationEnabled
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
            set { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public AxisMoveMode MoveMode
        {
            get { return moveMode; }
            set { moveMode = value; }
        }

        public HomingMethod HomingMethod
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public bool AllowAbsolutePositionBeforeHome
        {
            get { return allowAbsolutePositionBeforeHome; }
            set { allowAbsolutePositionBeforeHome = value; }
        }

        #endregion

        #region IMotionFrameworkDevice Members

        /// <summary>
        /// Preparing device for use.
        /// </summary>
        public event EventHandler<InitializeConfirmationEventArgs> InitializeConfirmation;
        /// <summary>
        /// Raises InitializeConfirmation event.
        /// </summary>
        /// <param name="e">InitializeConfirmationEventArgs object.</param>
        protected virtual void OnInitializeConfirmation(InitializeConfirmationEventArgs e)
        {
            if (InitializeConfirmation != null)
                InitializeConfirmation(this, e);
        }

        /// <summary>
        /// Notification from device of position update.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Notification from device of position error change.
        /// </summary>
        // Disable "The event is never used" warning
#pragma warning disable 0067
        public event EventHandler<PositionErrorChangedEventArgs> PositionErrorChanged;
#pragma warning restore 0067

        /// <summary>
        /// Notification from device of hardware status change.
        /// </summary>
#pragma warning disable 0067
        public event EventHandler<StatusChangedEventArgs> StatusChanged;
#pragma warning restore 0067

        /// <summary>
        /// Notification from device of velocity change.
        /// </summary>
#pragma warning disable 0067
        public event EventHandler<VelocityChangedEventArgs> VelocityChanged;
#pragma warning restore 0067

        /// <summary>
        /// Occurs when axis is requested to move.
        /// </summary>
        /// <remarks>
        /// Subscribers may set the <c>Cancel</c> flag to prevent the axis from moving.
        /// </remarks>
        public event EventHandler<MovingToPositionEventArgs> MovingToPosition;

        /// <summary>
        /// Occurs when axis is requested to move to home.
        /// </summary>
        /// <remarks>
        /// Subscribers may set the <c>Cancel</c> flag to prevent the axis from moving.
        /// </remarks>
        public event EventHandler<MovingToHomeEventArgs> MovingToHome;

        /// <summary>
        /// Occurs when axis has arrived its destination.
        /// </summary>
        public event EventHandler<MovedEventArgs> Moved;

        /// <summary>
        /// Occurs when new fault is detected.
        /// </summary>
        public event EventHandler<FaultEventArgs> Fault;

        /// <summary>
        /// Occurs when a detected fault is cleared.
        /// </summary>
        public event EventHandler<FaultEventArgs> FaultCleared;

        // Disable "The event is never used" warning
#pragma warning disable 0067
        /// <summary>
        /// Occurs when the ErrorMappingEnabled property changes.
        /// </summary>
        /// <remarks>
        /// <para>New in Motion Framework 2.0.0</para>
        /// </remarks>
        public event EventHandler<Common.ValueChangedEventArgs<bool>> ErrorMappingEnabledChanged;

        /// <summary>
        /// Occurs when the ErrorMappingActive property changes.
        /// </summary>
        /// <remarks>
        /// <para>New in Motion Framework 2.0.0</para>
        /// </remarks>
        public event EventHandler<Common.ValueChangedEventArgs<bool>> ErrorMappingActiveChanged;
#pragma warning restore 0067

        /// <summary>
        /// Reads each event that this class declares but never raises. GC.KeepAlive only keeps the
        /// delegate reachable until this call, so it has no other effect.
        /// </summary>
        private void UnusedEvents()
        {
            GC.KeepAlive(PositionErrorChanged);
            GC.KeepAlive(StatusChanged);
            GC.KeepAlive(VelocityChanged);
            GC.KeepAlive(MovingToHome);
            GC.KeepAlive(Fault);
            GC.KeepAlive(FaultCleared);
            GC.KeepAlive(ErrorMappingEnabledChanged);
            GC.KeepAlive(ErrorMappingActiveChanged);
        }

        public bool SupportsErrorMapping
        {
            get { return false; }
        }

        public bool ErrorMappingEnabled
        {
            get { return errorMappingEnabled; }
            set { errorMappingEnabled = value; }
        }

        /// <summary>
        /// Always false here, because SupportsErrorMapping is false whatever ErrorMappingEnabled
        /// holds.
        /// </summary>
        public bool ErrorMappingActive
        {
            get { return SupportsErrorMapping && ErrorMappingEnabled; }
        }
        
        /// <summary>
        /// The wrapper is made once and then reused. As a ReadOnlyCollection it is a view over
        /// faultList, so later changes to that list show through it.
        /// </summary>
        public ReadOnlyCollection<Fault> Faults
        {
            get
            {
                if (readonlyFaultList == null)
                    readonlyFaultList = new ReadOnlyCollection<Fault>(faultList);
                return readonlyFaultList;
            }
        }
        #endregion

        #region IMotionPositioner Members

        /// <summary>
        /// The setter acts only on a change, so repeated sets raise no duplicate events. Exceptions
        /// from Moving or NotMoving listeners are caught and, when Info logging is enabled, logged.
        /// The new flag value therefore stands and the call that set it carries on.
        /// </summary>
        public bool IsMoving
        {
            get { return isMoving; }
            protected set
            {
                if (isMoving != value)
                {
                    isMoving = value;
                    try
                    {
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
                            String description = ExceptionFormatter.FormatDescription("Exception setting moving flag", ex);
                            log.Info(description, ex);
                        }
                    }
                }
            }
        }

        #region Moving Event
        public event EventHandler Moving;

        protected virtual void OnMoving(EventArgs e)
        {
            if (Moving != null)
            {
                Moving(this, e);
            }
        }
        #endregion Moving Event

        #region NotMoving Event
        public event EventHandler NotMoving;

        protected virtual void OnNotMoving(EventArgs e)
        {
            if (NotMoving != null)
            {
                NotMoving(this, e);
            }
        }
        #endregion NotMoving Event

        #endregion

        #region IExternalClosedLoopDevice Members

        /// <summary>
        /// No external closed loop: the getter is always false and the setter ignores any value.
        /// </summary>
        public virtual bool SupportsExternalClosedLoop
        {
            get { return false; }
        }

        public virtual bool ExternalClosedLoopEnabled
        {
            get { return false; }
            set { }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes both wait handles only when called from Dispose; the finalizer path skips them
        /// and just marks the object disposed. Repeated calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (isDisposed) return;

            if (disposeManaged)
            {
                evtAfterMove.Close();
                evtAfterMoveHome.Close();
            }

            isDisposed = true;
        }

        ~VirtualAxis()
        {
            Dispose(false);
        }

        #endregion

        #region IHardwareDevice Members

        /// <summary>
        /// Only marks the device initialized; there is nothing else to start.
        /// </summary>
        public void Initialize()
        {
            hardwareDeviceState = HardwareDeviceState.Initialized;
        }

        public void Reset()
        {
            if (isResetting) return;
            isResetting = true;
            try
            {
                foreach (IAxis axis in group.Axes)
                {
                    axis.Reset();
                }
            }
            finally
            {
                isResetting = false;
            }
        }

        public void Shutdown()
        {
            if (isShuttingDown) return;
            isShuttingDown = true;
            try
            {
                foreach(IAxis axis in group.Axes)
                {
                    axis.Shutdown();
                }
            }
            finally
            {
                isShuttingDown = false;
            }
            hardwareDeviceState = HardwareDeviceState.Shutdown;
        }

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

        public Unit PhysicalPositionUnit
        {
            get { return motorPositionUnit; }
        }

        public Unit PhysicalVelocityUnit
        {
            get { return motorVelocityUnit; }
        }

        public Unit PhysicalAccelerationUnit
        {
            get { return motorAccelerationUnit; }
        }

        /// <summary>
        /// All three scalars are 1.0: physical units are the configured motor units with no
        /// scaling.
        /// </summary>
        public double PhysicalPositionUnitScalar
        {
            get
            {
                return 1.0;
            }
        }

        public double PhysicalVelocityUnitScalar
        {
            get
            {
                return 1.0;
            }
        }

        public double PhysicalAccelerationUnitScalar
        {
            get
            {
                return 1.0;
            }
        }

        public AxisCoordinateSystemCollection CoordinateSystems
        {
            get { return coordinateSystems; }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the pending list on first use. Holding asyncLockObject keeps this add from
        /// racing the loop and Clear in group_AfterMove.
        /// </summary>
        private void AddAsyncMoveResult(AxisAsyncResult ar)
        {
            lock (asyncLockObject)
            {
                if (asyncResults == null)
                {
                    asyncResults = new List<AxisAsyncResult>();
                }
                asyncResults.Add(ar);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Raises PositionChanged with the given value tagged with the configured position unit. It
        /// is internal so that code in this assembly can report position updates through the axis.
        /// </summary>
        internal void FirePositionChanged(double position)
        {
            if (PositionChanged != null)
            {
                PositionChanged(this, new PositionChangedEventArgs(position, motorPositionUnit));
            }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Shared logger, used for the cancel warning and for listener exceptions caught in
        /// IsMoving.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (VirtualAxis));

        #endregion
    }
}
