/*
 * Combines physical axes, picked by ID from a configuration section, into the same number of
 * virtual axes through a linear transform, and drives them through a CanMotion group built from
 * those axes. Commands go from virtual values through the transform to millimetres, then through
 * each physical axis's converters into that axis's own units. Reads go the other way. Target
 * arrays for the virtual and physical sides are shared state, kept in step by moves, velocity
 * commands and the physical axes' position and move-finished events. A per-axis count of
 * outstanding moves decides whether a finished move overwrites a target. Initialize must run after
 * construction to seed targets and subscribe to the physical axes; base-group events are re-raised
 * with this group as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion
{
    /// <summary>
    /// Implements IMotion over virtual axes whose index i lines up with base axis i, AxisTypes[i]
    /// and the transform's i-th coordinate; both Clone methods throw.
    /// </summary>
    internal class VirtualAxisGroup : IMotion, ICloneable, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (VirtualAxisGroup));
        /// <summary>
        /// Virtual axes exposed through Axes; their count sizes IsHomed and the stage-position
        /// loops, and their converters handle units in Move(StagePosition).
        /// </summary>
        readonly private AxisBaseCollection virtualAxes;
        readonly private ITransform transform;
        /// <summary>
        /// Virtual target positions in transform units. Move replaces this or adds to it, and
        /// base-axis events rebuild it from targetBasePositions.
        /// </summary>
        private double[] targetPositions;
        /// <summary>
        /// Physical targets in millimetres, produced by the transform on Move and overwritten per
        /// axis by AxisAfterMove and AxisPositionChanged.
        /// </summary>
        private double[] targetBasePositions;
        readonly private double[] targetVelocities;
        /// <summary>
        /// Base velocities last sent by MoveAtVelocity, kept so an unchanged axis is not commanded
        /// again; Halt resets them to zero.
        /// </summary>
        private double[] targetBaseVelocities;
        /// <summary>
        /// Outstanding commanded moves per base axis: Move adds one to every axis and AxisAfterMove
        /// takes one off, never going below zero.
        /// </summary>
        readonly private int[] baseAxisMoveActive;
        readonly private Ellalin.Metrology.Motion.Can.CanMotion baseMotion;
        /// <summary>
        /// Virtual move speeds from SetVelocity, seeded by Initialize from the base axes'
        /// velocities.
        /// </summary>
        private double[] moveVelocities;
        /// <summary>
        /// Virtual positions last passed to listeners; they start as NaN, and NaN never equals
        /// anything, so the first position report fires for every virtual axis.
        /// </summary>
        private double[] lastReportedPositions;
        readonly private double[] lastReportedBasePositions;
        /// <summary>
        /// True from Move until MoveAtVelocity, Halt or MoveToHome; while true, position reports do
        /// not overwrite targets, so an in-flight target is kept.
        /// </summary>
        private bool moveToPositionMode;
        private StageAsyncResult homingResult;
        private AxisMoveMode moveMode;
        /// <summary>
        /// Set when MoveToHome starts homing and cleared by the next Moved event of the base group;
        /// while set, homingResult holds the shared result.
        /// </summary>
        private bool isHoming;

        #region Constructor
        /// <summary>
        /// Reads a comma-separated BaseAxisIDs list, for example "3,4,5", which gives three base
        /// axes in that order. A non-numeric entry makes Convert.ToInt32 throw, and any
        /// TransformType other than "Linear" throws MotionException.
        /// </summary>
        public VirtualAxisGroup(ConfigurationSection section, IController controller)
        {
            AxisBaseCollection baseAxes = new AxisBaseCollection();
            string bases = section.GetValue("BaseAxisIDs");
            string[] baseAxisIDs = bases.Split(new[] {','});
            
            foreach (string id in baseAxisIDs)
            {
                int baseAxisID = System.Convert.ToInt32(id);
                IAxis baseAxis = controller.Axes.GetAxisById(baseAxisID);
                baseAxes.Add(baseAxis);
            }

            this.baseMotion = new Ellalin.Metrology.Motion.Can.CanMotion(baseAxes);

            // Every per-axis array below is sized by the base axis count, so the group has exactly
            // as many virtual coordinates as physical axes.
            int count = baseMotion.Axes.Count;
            ConfigurationSection transformSection = section.GetSection("Transform");
            string transformType = transformSection.GetValue("TransformType");

            if (transformType != "Linear")
            {
                throw new MotionException(String.Format("Transform Type '{0}' not recognized.", transformType));
            }

            this.transform = new LinearTransform(baseMotion.Axes.Count, transformSection);

            this.targetPositions = new double[count];
            this.targetVelocities = new double[count];
            this.targetBasePositions = new double[count];
            this.targetBaseVelocities = new double[count];
            this.baseAxisMoveActive = new int[count];
            this.AxisTypes = new Collection<AxisType>();
            this.moveVelocities = new double[count];
            this.lastReportedBasePositions = new double[count];
            this.lastReportedPositions = new double[count];
            this.virtualAxes = new AxisBaseCollection();

            // Every virtual axis starts as AxisType.Invalid, which Move(StagePosition) and the
            // stage-position getters treat as having no matching StagePosition coordinate.
            for (int i = 0; i < count; i++)
            {
                targetPositions[i] = 0.0;
                targetBasePositions[i] = 0.0;
                targetVelocities[i] = 0.0;
                targetBaseVelocities[i] = 0.0;
                lastReportedPositions[i] = Double.NaN;
                lastReportedBasePositions[i] = Double.NaN;
                AxisTypes.Add(AxisType.Invalid);
            }

            // Base-group events are forwarded by the handlers below, so listeners of this group
            // hear of moves and homing on the physical axes.
            baseMotion.Moved += this.BaseMotionAfterMove;
            baseMotion.MovingToPosition += this.BaseMotionBeforeMove;
            baseMotion.MovingToHome += this.BaseMotionBeforeMoveToHome;
        }

        #endregion

        /// <summary>
        /// Affects only how Move reads its numbers (absolute or added to the current target); the
        /// base axes are always sent absolute targets.
        /// </summary>
        internal void SetMoveMode(AxisMoveMode mode)
        {
            this.moveMode = mode;
        }

        #region IMotion Members

        public double[] TargetPositions
        {
            get { return targetPositions; }
        }

        public double[] TargetVelocities
        {
            get { return targetVelocities; }
        }

        /// <summary>
        /// Each base reading is converted from the axis's own unit to millimetres before the
        /// transform, because the transform works in millimetres on the physical side.
        /// </summary>
        public DoubleCollection ActualPositions
        {
            get
            {
                double[] position = this.baseMotion.ActualPositions.AsArray();
                for (int i = 0; i < position.Length; i++)
                {
                    var baseAxis = this.baseMotion.Axes[i];
                    position[i] = baseAxis.PositionConverter.ConvertToBaseUnit(position[i], Unit.MilliMeters);
                }
                
                return (DoubleCollection)this.transform.BasePositionToVirtual(position);
            }
        }

        public DoubleCollection CommandedPositions
        {
            get
            {
                double[] position = this.baseMotion.CommandedPositions.AsArray();
                for (int i = 0; i < position.Length; i++)
                {
                    var baseAxis = this.baseMotion.Axes[i];
                    position[i] = baseAxis.PositionConverter.ConvertToBaseUnit(position[i], Unit.MilliMeters);
                }

                return (DoubleCollection)this.transform.BasePositionToVirtual(position);
            }
        }

        /// <summary>
        /// If all axes are homed, then all virtual axes are marked as homed.
        /// </summary>
        public BitArray IsHomed
        {
            get
            {
                bool isHomed=true;
                BitArray baseIsHomed = this.baseMotion.IsHomed;
                for (int i = 0; i < baseIsHomed.Count && isHomed != false; isHomed &= baseIsHomed[i], i++)
                {

                }
 
                // One flag for every virtual axis, all equal, because a virtual axis depends on
                // every physical axis through the transform.
                return new BitArray(this.virtualAxes.Count, isHomed);
            }
        }

        /// <summary>
        /// Gets the axes that are part of this group.
        /// </summary>
        public AxisBaseCollection Axes { get { return this.virtualAxes; } }

        public Collection<AxisType> AxisTypes { get; private set; }

        /// <summary>
        /// Cloning of virtual axes groups is not permitted because they require
        /// access to internal members of the group.  The VirtualMotionGroup
        /// class represents a 'virtual' group and therefore the IMotion interface
        /// is not applicable.
        /// </summary>
        public IMotion Clone()
        {
            throw new NotSupportedException("Cloning of virtual axes groups is not permitted.");
        }

        /// <summary>
        /// Same conversion path as ActualPositions, but the read goes through the base group's safe
        /// getter with throwExceptions passed on.
        /// </summary>
        public DoubleCollection SafeGetActualPositions(bool throwExceptions)
        {
            double[] position = this.baseMotion.SafeGetActualPositions(throwExceptions).AsArray();
            for (int i = 0; i < position.Length; i++)
            {
                var baseAxis = this.baseMotion.Axes[i];
                position[i] = baseAxis.PositionConverter.ConvertToBaseUnit(position[i], Unit.MilliMeters);
            }
            return (DoubleCollection)this.transform.BasePositionToVirtual(position);
        }

        public DoubleCollection SafeGetCommandedPositions(bool throwExceptions)
        {
            double[] position = this.baseMotion.SafeGetCommandedPositions(throwExceptions).AsArray();
            for (int i = 0; i < position.Length; i++)
            {
                var baseAxis = this.baseMotion.Axes[i];
                position[i] = baseAxis.PositionConverter.ConvertToBaseUnit(position[i], Unit.MilliMeters);
            }

            return (DoubleCollection)this.transform.BasePositionToVirtual(position);
        }

        public IAsyncResult Move(params double[] positions)
        {
            return this.Move(null, positions);
        }

        /// <summary>
        /// In absolute mode the numbers become the new virtual target; otherwise each one is added
        /// to it. For example, target {10, 5} plus {1, -2} gives {11, 3}. CopyTo throws if more
        /// positions than axes are given.
        /// </summary>
        public IAsyncResult Move(AsyncCallback callback, params double[] positions)
        {
            if (positions == null)
            {
                throw new ArgumentNullException("positions");
            }

            this.moveToPositionMode = true;

            if (this.moveMode == AxisMoveMode.Absolute)
            {
                positions.CopyTo(this.targetPositions, 0);
            }
            else
            {
                for (int i = 0; i < positions.Length; i++)
                {
                    this.targetPositions[i] += positions[i];
                }
            }

            // The whole virtual vector is transformed, so every base axis gets a new target, even
            // one whose value is unchanged.
            this.targetBasePositions = this.transform.VirtualPositionToBase(this.targetPositions);
            double[] baseAxisPositions = new double[this.targetBasePositions.Length];
            for (int i = 0; i < baseAxisPositions.Length; i++)
            {
                // Targets are converted from millimetres into each axis's unit. Each axis is
                // forced to absolute mode because the transform already produced absolute targets,
                // and its outstanding-move count is raised so AxisAfterMove keeps this target when
                // the move ends normally.
                var baseAxis = this.baseMotion.Axes[i];
                baseAxisPositions[i] = baseAxis.PositionConverter.ConvertFromBaseUnit(targetBasePositions[i], Unit.MilliMeters);
                this.baseMotion.Axes[i].MoveMode = AxisMoveMode.Absolute;
                this.baseAxisMoveActive[i]++;
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Move target: {0} Active: {1}", DoubleArrayToString(this.targetPositions), this.baseAxisMoveActive);
            }
            return this.baseMotion.Move(callback, baseAxisPositions);
        }

        public IAsyncResult Move(StagePosition position)
        {
            return this.Move(position, null);
        }

        /// <summary>
        /// Builds one value per virtual axis from the StagePosition coordinate that matches its
        /// AxisType. The value goes from that coordinate's unit to the axis base unit, and the
        /// vector then goes through Move with the current move mode.
        /// </summary>
        public IAsyncResult Move(StagePosition position, AsyncCallback callback)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            double[] positions = new double[this.virtualAxes.Count];

            // Need the associated position for each axis in this group, in the same order.
            for (int i = 0; i < this.virtualAxes.Count; i++)
            {
                UnitNumberWithEvents ap = null;
                switch (this.AxisTypes[i])
                {
                    case AxisType.X:
                        ap = position.X; break;
                    case AxisType.Y:
                        ap = position.Y; break;
                    case AxisType.Z:
                        ap = position.Z; break;
                    case AxisType.RX:
                        ap = position.RX; break;
                    case AxisType.RY:
                        ap = position.RY; break;
                    case AxisType.RZ:
                        ap = position.RZ; break;
                }

                // An Invalid or unmatched axis type gets NaN, which Move copies or adds into the
                // virtual target like any other value.
                if (ap == null)
                {
                    // There was no associated axis position.
                    positions[i] = Double.NaN;
                }
                else
                {
                    IAxisBase axis = this.virtualAxes[i];
                    positions[i] = axis.PositionConverter.ConvertToBaseUnit(ap.GetValue(), ap.Unit);
                }
            }

            // Send values to motion layer.
            return this.Move(callback, positions);
        }

        /// <summary>
        /// Fills only the coordinates whose virtual axis is homed; the rest keep whatever a new
        /// StagePosition holds. Despite the variable name, the values are actual readings.
        /// </summary>
        public StagePosition GetActualStagePosition()
        {
            StagePosition commandedPosition = new StagePosition();

            for (int i = 0; i < this.virtualAxes.Count; i++)
            {
                UnitNumberWithEvents ap = null;
                switch (this.AxisTypes[i])
                {
                    case AxisType.X:
                        ap = commandedPosition.X; break;
                    case AxisType.Y:
                        ap = commandedPosition.Y; break;
                    case AxisType.Z:
                        ap = commandedPosition.Z; break;
                    case AxisType.RX:
                        ap = commandedPosition.RX; break;
                    case AxisType.RY:
                        ap = commandedPosition.RY; break;
                    case AxisType.RZ:
                        ap = commandedPosition.RZ; break;
                }

                if (ap != null)
                {
                    IAxisBase axis = this.virtualAxes[i]; 
                    if (axis.IsHomed)
                    {
                        ap.SetValue(axis.GetActualPositionInUnit(ap.Unit));
                    }
                }
            }

            return commandedPosition;
        }


        /// <summary>
        /// Same mapping as GetActualStagePosition, but reads each homed virtual axis's commanded
        /// position in the coordinate's unit.
        /// </summary>
        public StagePosition GetCommandedStagePosition()
        {
            StagePosition commandedPosition = new StagePosition();

            for (int i = 0; i < this.virtualAxes.Count; i++)
            {
                UnitNumberWithEvents ap = null;
                switch (this.AxisTypes[i])
                {
                    case AxisType.X:
                        ap = commandedPosition.X; break;
                    case AxisType.Y:
                        ap = commandedPosition.Y; break;
                    case AxisType.Z:
                        ap = commandedPosition.Z; break;
                    case AxisType.RX:
                        ap = commandedPosition.RX; break;
                    case AxisType.RY:
                        ap = commandedPosition.RY; break;
                    case AxisType.RZ:
                        ap = commandedPosition.RZ; break;
                }

                if (ap != null)
                {
                    IAxisBase axis = this.virtualAxes[i];
                    if (axis.IsHomed)
                    {
                        ap.SetValue(axis.GetCommandedPositionInUnit(ap.Unit));
                    }
                }
            }

            return commandedPosition;
        }


        public IAsyncResult MoveToHome()
        {
            return this.MoveToHome(null);
        }

        /// <summary>
        /// A call made while homing is active starts no second homing. It adds its callback to the
        /// running result and returns that same object, so every caller completes together.
        /// </summary>
        public IAsyncResult MoveToHome(AsyncCallback callback)
        {
            if (!this.isHoming) // this is cleared in base axis notification BaseMotionAfterMove
            {
                //Clear move to position mode
                this.moveToPositionMode = false;

                this.isHoming = true;

                // The cast assumes the base group returns a StageAsyncResult, since AppendCallback
                // is needed for later callers.
                this.homingResult = (StageAsyncResult)this.baseMotion.MoveToHome(callback);
            }
            else
            {
                this.homingResult.AppendCallback(callback);
            }

            return this.homingResult;
        }


        /// <summary>
        /// Virtual velocities are mapped to base velocities at the current actual position, read
        /// without throwing. Only base axes whose velocity differs from the last one sent are
        /// commanded. For example, earlier {0, 2} and new {0, 3} send a command to axis 1 only.
        /// </summary>
        public void MoveAtVelocity(params double[] velocities)
        {
            if (velocities == null)
            {
                throw new ArgumentNullException("velocities");
            }

            this.moveToPositionMode = false;
            velocities.CopyTo(this.targetVelocities, 0);

            // The actual position is passed because the transform's velocity mapping takes a
            // position argument.
            double[] baseVelocities = this.transform.VirtualVelocityToBase(this.SafeGetActualPositions(false).AsArray(), this.targetVelocities);

            for (int i = 0; i < baseVelocities.Length; i++)
            {
                if (baseVelocities[i] != this.targetBaseVelocities[i])
                {
                    var baseAxis = this.baseMotion.Axes[i];
                    var axisVelocity = baseAxis.VelocityConverter.ConvertFromBaseUnit(baseVelocities[i], Unit.MilliMetersPerSecond);
                    this.baseMotion.Axes[i].MoveAtVelocity(axisVelocity);
                }
            }

            // Stored so the next MoveAtVelocity can skip base axes whose velocity is unchanged.
            this.targetBaseVelocities = baseVelocities;
        }

        /// <summary>
        /// Halt the axis of this group.
        /// </summary>
        public void Halt()
        {
            // Leaving move-to-position mode lets later position reports move the targets to
            // wherever the halted axes stop.
            this.moveToPositionMode = false;
            this.baseMotion.Halt();

            // Zero the target velocity array.
            for (int i = 0; i < this.targetVelocities.Length; i++)
            {
                // Zeroing targetBaseVelocities makes the next MoveAtVelocity send every nonzero
                // base velocity again.
                this.targetVelocities[i] = 0.0;
                this.targetBaseVelocities[i] = 0.0;
            }
        }

        /// <summary>
        /// The virtual motion layer takes the velocity values
        /// and sets the base axis velocities appropriately.
        /// </summary>
        public void SetVelocity(params double[] velocities)
        {
            // The final base velocity is the larger of the axis's current velocity and the largest
            // absolute contribution from any single virtual axis. For example, speeds {10, 4}
            // whose sweeps give base {10, 5} and {4, -4}, with current readings {8, 6}, end as
            // {10, 6}.
            int count = this.moveVelocities.Length;
            velocities.CopyTo(this.moveVelocities, 0);

            // Map virtual velocities to base axis velocities.
            double[] maxBaseVelocity = new double[count];
            int ax;

            // Find the current max velocity on each base
            // axis.  We can't *decrease* the max velocities.
            // If we do, then we may end up attempting to move a base
            // at a velocity higher than it's max.  This isn't valid
            // for the reasons described below.
            for (ax = 0; ax < count; ax++)
            {
                maxBaseVelocity[ax] = this.baseMotion.Axes[ax].VelocityConverter.ConvertToBaseUnit(this.baseMotion.Axes[ax].Velocity, Unit.MilliMetersPerSecond);
            }

            // Scale the move velocities into base velocities.
            // We "sweep" each virtual velocity axis, leaving
            // the others at zero.  This way we can derive
            // each base's contribution from each virtual velocity.
            // The largest contribution sets the
            // velocity on that base.
            // This is an accurate method of converting
            // virtual velocities to their bases, while
            // at the same time it avoids problems with
            // reducing velocity on a base axis which is still
            // in use.
            double[] tempVel = new double[count];
            // One position read serves every sweep, so all contributions come from the same stage
            // position.
            double[] actualPositions = this.SafeGetActualPositions(false).AsArray();

            for (int sweep = 0; sweep < count; sweep++)
            {
                Array.Clear(tempVel, 0, count);
                tempVel[sweep] = this.moveVelocities[sweep];
                double[] virtualVels = this.transform.VirtualVelocityToBase(actualPositions, tempVel);
                for (ax = 0; ax < count; ax++)
                {
                    double axisVel = Math.Abs(virtualVels[ax]);
                    if (axisVel > maxBaseVelocity[ax])
                    {
                        maxBaseVelocity[ax] = axisVel;
                    }
                }
            }

            // Update the velocities on the base motions.
            for (int i = 0; i < velocities.Length; i++)
            {
                var baseAxis = this.baseMotion.Axes[i];
                baseAxis.Velocity = baseAxis.VelocityConverter.ConvertFromBaseUnit(maxBaseVelocity[i], Unit.MilliMetersPerSecond);
            }
        }

        /// <summary>
        /// Changes one virtual speed and then recomputes every base velocity from the full
        /// moveVelocities array, since one virtual axis can drive several base axes.
        /// </summary>
        internal void SetVelocity(int iAxis, double velocity)
        {
            this.moveVelocities[iAxis] = velocity;
            this.SetVelocity(this.moveVelocities);
        }

        /// <summary>
        /// Returns the stored virtual speed, not a value read back from the base axes.
        /// </summary>
        internal double GetVelocity(int iAxis)
        {
            return this.moveVelocities[iAxis];
        }

        #endregion

        #region IMotion Events
        /// <summary>
        /// Backing delegate for MovingToPosition, raised by BaseMotionBeforeMove.
        /// </summary>
        private EventHandler<MovingToPositionEventArgs> movingToPosition;

        /// <summary>
        /// Add and remove are lock-free: they combine or remove the delegate and swap it in with
        /// CompareExchange, and retry if another thread changed the field since it was read.
        /// </summary>
        public event EventHandler<MovingToPositionEventArgs> MovingToPosition
        {
            add
            {
                EventHandler<MovingToPositionEventArgs> handler = this.movingToPosition;
                EventHandler<MovingToPositionEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<MovingToPositionEventArgs> value2 = (EventHandler<MovingToPositionEventArgs>)
                        Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref this.movingToPosition, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler<MovingToPositionEventArgs> handler = this.movingToPosition;
                EventHandler<MovingToPositionEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<MovingToPositionEventArgs> value2 = (EventHandler<MovingToPositionEventArgs>)
                        Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref this.movingToPosition, value2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Backing delegate for MovingToHome, raised by BaseMotionBeforeMoveToHome; the accessors
        /// below retry the same way as MovingToPosition.
        /// </summary>
        private EventHandler<MovingToHomeEventArgs> movingToHome;

        public event EventHandler<MovingToHomeEventArgs> MovingToHome
        {
            add
            {
                EventHandler<MovingToHomeEventArgs> handler = this.movingToHome;
                EventHandler<MovingToHomeEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<MovingToHomeEventArgs> value2 = (EventHandler<MovingToHomeEventArgs>)
                        Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref this.movingToHome, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler<MovingToHomeEventArgs> handler = this.movingToHome;
                EventHandler<MovingToHomeEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<MovingToHomeEventArgs> value2 = (EventHandler<MovingToHomeEventArgs>)
                        Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref this.movingToHome, value2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Backing delegate for Moved, raised by BaseMotionAfterMove; the accessors below retry the
        /// same way as MovingToPosition.
        /// </summary>
        private EventHandler<MovedEventArgs> moved;
        public event EventHandler<MovedEventArgs> Moved
        {
            add
            {
                EventHandler<MovedEventArgs> handler = this.moved;
                EventHandler<MovedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<MovedEventArgs> value2 = (EventHandler<MovedEventArgs>)
                        Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref this.moved, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                EventHandler<MovedEventArgs> handler = this.moved;
                EventHandler<MovedEventArgs> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<MovedEventArgs> value2 = (EventHandler<MovedEventArgs>)
                        Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(
                        ref this.moved, value2, comparand);
                }
                while (handler != comparand);
            }
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Cloning of virtual axes groups is not permitted because they require
        /// access to internal members of the group.  The VirtualMotionGroup
        /// class represents a 'virtual' group and therefore the IMotion interface
        /// is not applicable.
        /// </summary>
        object ICloneable.Clone()
        {
            throw new NotSupportedException("Cloning of virtual axes groups is not permitted.");
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Set after the first Dispose so later calls, including the finalizer's, do nothing.
        /// </summary>
        private bool isDisposed;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base group and a disposable transform are disposed only on the explicit path, not
        /// from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposeManaged)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposeManaged)
            {
                foreach (IAxis axis in this.baseMotion.Axes)
                {
                    axis.PositionChanged -= this.AxisPositionChanged;
                    axis.Moved -= this.AxisAfterMove;
                }

                baseMotion.Dispose();
                IDisposable dt = this.transform;
                if (dt != null)
                {
                    dt.Dispose();
                }
            }

            this.isDisposed = true;
        }

        ~VirtualAxisGroup()
        {
            this.Dispose(false);
        }
        #endregion

        /// <summary>
        /// Re-raises the base group's homing notice with this group as sender and the base event
        /// arguments unchanged.
        /// </summary>
        private void BaseMotionBeforeMoveToHome(object sender, MovingToHomeEventArgs e)
        {
            if (this.movingToHome != null)
            {
                this.movingToHome(this, e);
            }
        }

        /// <summary>
        /// Re-raises the base group's move-start notice with this group as sender and the event
        /// arguments unchanged.
        /// </summary>
        private void BaseMotionBeforeMove(object sender, MovingToPositionEventArgs e)
        {
            if (this.movingToPosition != null)
            {
                this.movingToPosition(this, e);
            }
        }

        /// <summary>
        /// Any Moved event from the base group ends the homing state, so the next MoveToHome starts
        /// a fresh homing instead of appending to the old result.
        /// </summary>
        private void BaseMotionAfterMove(object sender, MovedEventArgs e)
        {
            if (this.isHoming)
            {
                this.isHoming = false;
                this.homingResult = null;
            }

            if (this.moved != null)
            {
                this.moved(this, e);
            }
        }

        /// <summary>
        /// Allows every base axis to report absolute positions before homing, seeds the virtual
        /// target and move speeds from the current physical state, then subscribes to each axis. A
        /// relative Move therefore starts from where the stage is. Calling this twice adds the
        /// handlers twice.
        /// </summary>
        internal void Initialize()
        {
            // Initialize positions.
            int count = this.baseMotion.Axes.Count;
            double[] velocities = new double[count];
            double[] positions = new double[count];
            for (int i = 0; i < count; i++)
            {
                IAxis axis = (IAxis)this.baseMotion.Axes[i];
                axis.AllowAbsolutePositionBeforeHome = true;
                // Readings are converted to millimetres before the transform, as in
                // ActualPositions.
                positions[i] = axis.PositionConverter.ConvertToBaseUnit(axis.ActualPosition, Unit.MilliMeters);
                velocities[i] = axis.VelocityConverter.ConvertToBaseUnit(axis.Velocity, Unit.MilliMetersPerSecond);
            }
            this.targetPositions = this.transform.BasePositionToVirtual(positions);
            this.moveVelocities = this.transform.BaseVelocityToVirtual(positions, velocities);

            foreach (IAxis axis in this.baseMotion.Axes)
            {
                axis.PositionChanged += this.AxisPositionChanged;
                axis.Moved += this.AxisAfterMove;
            }
        }

        /// <summary>
        /// Finds the index of the axis that finished. If no move was outstanding, or the move was
        /// aborted or failed, that axis's target becomes where it stopped. For example, a count of
        /// 1 with a normal finish keeps the target and drops the count to 0.
        /// </summary>
        private void AxisAfterMove(object sender, MovedEventArgs e)
        {
            IAxis baseAxis = (IAxis)sender;
            double position = baseAxis.PositionConverter.ConvertToBaseUnit(e.Position, e.Unit);
            for (int j = 0; j < this.baseMotion.Axes.Count; j++)
            {
                if (baseAxis == this.baseMotion.Axes[j])
                {
                    // 2.2.1.* 613 If a move is interrupted, the slave is
                    // now stationary at the position it stopped.
                    // If we don't update the target position of that 
                    // slave, then the group will report incorrect position
                    // which the software still thinks are happening.
                    // This is an edge case where a move on the master 
                    // has been halted when one or more slaves is(are)
                    // still moving to a target.
                    if (this.baseAxisMoveActive[j]==0 
                        || e.MoveAborted
                        || e.HasError)
                    {
                        this.targetBasePositions[j] = position;
                    }

                    if (this.baseAxisMoveActive[j] > 0)
                    {
                        this.baseAxisMoveActive[j]--;
                    }
                    break;
                }
            }

            // The virtual target is always rebuilt from the physical targets, so one stopped axis
            // can shift several virtual coordinates.
            this.targetPositions = this.transform.BasePositionToVirtual(this.targetBasePositions);

            if (log.IsDebugEnabled)
            {
                log.DebugFormat("After Move axis: {0} position: {1} target: {2} active: {3}", 
                    baseAxis.Label, position, DoubleArrayToString(this.targetPositions),
                    this.baseAxisMoveActive);
            }
        }

        /// <summary>
        /// Builds text such as "{ 1.5, 2,}" for debug logs, formatting each number in the current
        /// culture.
        /// </summary>
        private static string DoubleArrayToString(IEnumerable<double> array)
        {
            string s = "{";
            foreach (double d in array)
            {
                s += string.Format(" {0},", d.ToString(CultureInfo.CurrentCulture));
            }
            s += "}";
            return s;
        }

        /// <summary>
        /// Records the reported position of the matching base axis. Outside move-to-position mode
        /// the target follows that position, so velocity moves and halts keep the targets current.
        /// All virtual positions are then recomputed, and only changed ones are reported.
        /// </summary>
        private void AxisPositionChanged(object sender, PositionChangedEventArgs e)
        {
            IAxis baseAxis = (IAxis)sender;
            double position = baseAxis.PositionConverter.ConvertToBaseUnit(e.Position, e.Unit);

            for (int i = 0; i < this.baseMotion.Axes.Count; i++)
            {
                if (baseAxis == this.baseMotion.Axes[i])
                {
                    // Stored before the mode check so reported positions stay current even while
                    // the target is held during a move.
                    this.lastReportedBasePositions[i] = position;

                    if (this.moveToPositionMode)
                    {
                        break;
                    }

                    this.targetBasePositions[i] = position;
                    this.targetPositions = this.transform.BasePositionToVirtual(this.targetBasePositions);

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Position Changed axis: {0} position: {1} target: {2}",
                            baseAxis.Label, position.ToString(CultureInfo.CurrentCulture), DoubleArrayToString(this.targetPositions));
                    }

                    break;
                }
            }

            // Recomputed from the last report of every base axis, because one physical change can
            // alter several virtual coordinates.
            double[] newReportedPositions = this.transform.BasePositionToVirtual(this.lastReportedBasePositions);
            for (int i = 0; i < this.virtualAxes.Count; i++)
            {
                if (this.lastReportedPositions[i] != newReportedPositions[i])
                {
                    // Items that are not VirtualAxis are skipped; a NaN value never compares
                    // equal, so it is reported every time.
                    var axis = this.virtualAxes[i] as VirtualAxis;
                    if (axis != null)
                    {
                        axis.FirePositionChanged(newReportedPositions[i]);
                    }
                }
            }

            // Replaces the array so the next report compares against the positions just fired.
            this.lastReportedPositions = newReportedPositions;
        }
    }
}
