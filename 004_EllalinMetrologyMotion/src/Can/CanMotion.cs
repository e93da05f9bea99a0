/*
 * Runs a multi-axis stage: it keeps an ordered axis list and a parallel AxisTypes list that maps
 * each axis to an X, Y, Z, RX, RY or RZ coordinate of a StagePosition. Move and MoveToHome
 * register a StageAsyncResult and raise a cancellable before-move event. Unless it is cancelled,
 * they record which axes are moving in movingAxes under movingAxesLock and start each of those
 * axes asynchronously. Each axis's Moved event comes back to OnAxisAfterMove, which records the
 * axis's position and unit, forwards the result to every registered async result and clears the
 * axis's slot. When the last slot clears, it takes the arrays and the pending results, resets the
 * shared state, and completes the results and raises the stage Moved event after both locks are
 * released. Whenever both locks are held, movingAxesLock is taken first and asyncLockObject
 * second.
 */
namespace Ellalin.Metrology.Motion.Can
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading;

    using Ellalin.Metrology.Analysis.Interop;
    using Ellalin.Metrology.Common.Collections;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Motion.Interfaces;
    
    /// <summary>
    /// This class represents a CAN implementation of the stage.
    /// </summary>
    public class CanMotion : IMotion, ICloneable, IDisposable
    {
        #region Constants and Fields

        /// <summary>
        /// The log object that this class uses to write log messages.
        /// </summary>
        /// <remarks>This field is static to minimize the amount of memory used by this class.</remarks>
        private static readonly ILog log = LogManager.GetLogger(typeof(CanMotion));

        /// <summary>
        /// The log number format to use for log messages.
        /// </summary>
        /// <remarks>This field is static to minimize the amount of memory used by this class.
        /// This field is read-only to ensure that the field will not change.</remarks>
        private static readonly NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;

        /// <summary>
        /// The stage axis collection.
        /// </summary>
        /// <remarks>This field is read-only to ensure that the field will not change.</remarks>
        private readonly AxisBaseCollection axes;

        /// <summary>
        /// A lock used to synchronize access to the moving axes data and state information.
        /// </summary>
        /// <remarks>This field is read-only to ensure that the field will not change.</remarks>
        private readonly object movingAxesLock = new object();

        /// <summary>
        /// A lock object used to synchronize access to the asynchronous results collection.
        /// </summary>
        /// <remarks>This field is read-only to ensure that the field will not change.</remarks>
        private readonly object asyncLockObject = new object();
        
        /// <summary>
        /// The collection of axes that are moving.
        /// </summary>
        /// <remarks>This field will be null when no axes are moving.</remarks>
        private IAxisBase[] movingAxes;

        /// <summary>
        /// The collection of positions that the axes moved to.
        /// </summary>
        /// <remarks>This field will be null when no axes are moving.
        /// The elements within this field will correspond to the entries at the 
        /// same index within 'movingAxes' until the axis is done moving.</remarks>
        private double[] afterMovePositions;

        /// <summary>
        /// The collection of the unit for the positions the axes moved to.
        /// </summary>
        /// <remarks>This field will be null when no axes are moving.
        /// The elements within this field will correspond to the entries at the 
        /// same index within 'movingAxes' until the axis is done moving.</remarks>
        private Unit[] afterMoveUnits;

        /// <summary>
        /// A value indicating whether the current movement has been aborted.
        /// </summary>
        /// <remarks>This is an aggregate of all of the individual axes that are moving.</remarks>
        private bool afterMoveAborted;

        /// <summary>
        /// A value indicating whether the movement has encountered an error.
        /// </summary>
        /// <remarks>This is an aggregate of all of the individual axes that are moving.</remarks>
        private bool afterMoveError;

        /// <summary>
        /// A value indicating whether all the platform resources have been released and no 
        /// further operation is possible.
        /// </summary>
        private bool isDisposed;
       
        /// <summary>
        /// The collection of listeners for asynchronous results.
        /// </summary>
        private List<StageAsyncResult> asyncResults;

        #endregion

        #region Events/Delegates

        /// <summary>
        /// Raised when the stage is about to move to a position.
        /// </summary>
        private EventHandler<MovingToPositionEventArgs> movingToPosition;

        /// <summary>
        /// Raised when the stage is about to move to its home.
        /// </summary>
        private EventHandler<MovingToHomeEventArgs> movingToHome;

        /// <summary>
        /// Raised when the stage has moved to a new position.
        /// </summary>
        private EventHandler<MovedEventArgs> moved;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// A initializing constructor for this class.
        /// </summary>
        public CanMotion()
        {
            // The parameterless constructor leaves the stage with no axes and no axis types, so
            // the position reads below return empty results or throw MotionNoAxisException, and
            // the StagePosition methods have nothing to map.
            axes = new AxisBaseCollection();
            afterMovePositions = null;
            afterMoveUnits = null;
            movingAxes = null;
            // Other constructors chain here, so AxisTypes is never null, even when the caller
            // supplies no types.
            AxisTypes = new Collection<AxisType>();
        }

        /// <summary>
        /// A initializing constructor for this class.
        /// </summary>
        /// <param name="axes">A collection of axes on the stage. These axes must implement the
        /// IAxisBase interface. These axes will be in the order in which they are used to
        /// populate a StagePosition object.</param>
        public CanMotion(AxisBaseCollection axes)
            : this()
        {
            // Null is rejected before anything is copied, so a failed call leaves no handler
            // attached to any axis.
            if (axes == null)
            {
                throw new ArgumentNullException("axes");
            }

            // Fills this instance's own axis collection from the argument, starting at index 0, so
            // index i here is index i in every positions or velocities array that callers pass.
            axes.CopyTo(this.axes, 0);
            AxisTypes = new Collection<AxisType>();
            for (int index = 0; index < this.axes.Count; ++index)
            {
                IAxisBase axis = this.axes[index];
                // Each axis reports its own completion through Moved, and OnAxisAfterMove turns
                // these reports into one stage-wide completion, so every axis must be subscribed
                // before any move starts.
                axis.Moved += OnAxisAfterMove;
                // Every axis gets the type None, which matches no case in the StagePosition
                // switches. With this constructor, Move(StagePosition) therefore turns every axis
                // into NaN and moves nothing, and the StagePosition getters fill no coordinate.
                AxisTypes.Add(AxisType.None);
            }
        }

        /// <summary>
        /// A initializing constructor for this class.
        /// </summary>
        /// <param name="axes">A collection of axes on the stage. These axes must implement the
        /// IAxisBase interface.</param>
        /// <param name="axisTypes">A collection of the axis types that corresponds to the axis 
        /// that was supplied in the axes collection.</param>
        public CanMotion(AxisBaseCollection axes, ICollection<AxisType> axisTypes) : this()
        {
            if (axes == null)
            {
                throw new ArgumentNullException("axes");
            }

            if (axisTypes == null)
            {
                throw new ArgumentNullException("axisTypes");
            }

            // The counts must match because AxisTypes[i] is read with the same index as the axes
            // collection in Move(StagePosition) and the StagePosition getters.
            if (axisTypes.Count != axes.Count)
            {
                throw new ArgumentException("'axes' and 'axisTypes' sizes are different");
            }

            // The axes are copied before the types, but both argument checks have already passed,
            // so an invalid call never subscribes any handler.
            axes.CopyTo(this.axes, 0);
            foreach (IAxisBase axis in this.axes)
            {
                axis.Moved += OnAxisAfterMove;
            }

            // The chained constructor has already created an empty AxisTypes collection, so
            // clearing it only guarantees that the list holds exactly the supplied types, in
            // order.
            AxisTypes.Clear();
            foreach (AxisType axisType in axisTypes)
            {
                AxisTypes.Add(axisType);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the actual positions of the stage.
        /// </summary>
        /// <remarks>This property will return a collection even if there are
        /// no axes. In this case, the collection will be empty.
        /// This property will return a collection even if one or more axes
        /// haven't homed. In this case, the collection will have its associated 
        /// entries equal to double.NaN.</remarks>
        public DoubleCollection ActualPositions
        {
            get
            {
                // Passing true means this property throws MotionNoAxisException or
                // MotionAxisNotHomedException instead of returning NaN entries. Call
                // SafeGetActualPositions(false) to get the NaN-filled form.
                return SafeGetActualPositions(true);
            }
        }

        /// <summary>
        /// Gets the commanded positions of the stage.
        /// </summary>
        /// /// <remarks>This property will return a collection even if there are
        /// no axes. In this case, the collection will be empty.
        /// This property will return a collection even if one or more axes
        /// haven't homed. In this case, the collection will have its associated 
        /// entries equal to double.NaN.</remarks>
        public DoubleCollection CommandedPositions
        {
            get
            {
                // Passing true makes this getter throw in the same cases as ActualPositions. Call
                // SafeGetCommandedPositions(false) to get NaN entries instead.
                return SafeGetCommandedPositions(true);
            }
        }

        /// <summary>
        /// Gets a value indicating whether a axis of the stage has been homed. 
        /// </summary>
        /// <remarks>This property will return a BitArray object even if there are
        /// no axes. In this case, the return value is false and the length of the
        /// BitArray object will be zero.</remarks>
        public BitArray IsHomed
        {
            get
            {
                // With no axes this returns a zero-length BitArray. Otherwise bit i holds the
                // homed state of axis i.
                if (this.axes.Count == 0)
                {
                    return new BitArray(0);
                }

                BitArray returnBits = new BitArray(this.axes.Count);
                for (int index = 0; index < this.axes.Count; ++index)
                {
                    // Each bit is read live from its axis, so the array is a snapshot and does not
                    // change when an axis later homes.
                    returnBits[index] = this.axes[index].IsHomed;
                }

                return returnBits;
            }
        }

        /// <summary>
        /// Gets a collection of axes on the stage.
        /// </summary>
        /// <remarks>Do not remove any axes from this collection.
        /// This property can never return null.</remarks>
        public AxisBaseCollection Axes
        {
            get
            {
                return this.axes;
            }
        }

        /// <summary>
        /// Gets a collection of the axis types that supplies the axis type
        /// of the corresponding axis in the Axes collection.
        /// </summary>
        public Collection<AxisType> AxisTypes { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the actual axis positions of the stage.
        /// </summary>
        /// <param name="throwExceptions">
        /// Specifies whether an exception should be thrown when there are no axes or any of the axes has not been homed.
        /// </param>
        /// <returns>The actual axis positions of the stage.</returns>
        /// <remarks>If this method is called with 'throwExceptions' false, then this method will not
        /// thrown any exceptions but rather it will return a DoubleCollection.</remarks>
        /// <exception cref="MotionNoAxisException">Thrown when there are no axes.</exception>
        /// <exception cref="MotionAxisNotHomedException">Thrown when on or more of the axes has not been homed.</exception>
        public DoubleCollection SafeGetActualPositions(bool throwExceptions)
        {
            // A new collection is built on every call, so callers can keep or change it without
            // affecting the stage.
            DoubleCollection returnVal = new DoubleCollection();

            if (this.axes.Count == 0)
            {
                // no axes, throw exception if requested
                if (throwExceptions)
                {
                    // With throwExceptions false and no axes, the method falls through and returns
                    // the empty collection.
                    throw new MotionNoAxisException();
                }
            }
            else
            {
                for (int index = 0; index < this.axes.Count; ++index)
                {
                    // An axis counts as readable if it is homed or if it allows absolute positions
                    // before homing. Only axes that are neither produce NaN or an exception.
                    if (this.axes[index].IsHomed || this.axes[index].AllowAbsolutePositionBeforeHome)
                    {
                        returnVal.Add(this.axes[index].ActualPosition);
                    }
                    else
                    {
                        // throw exception or set not a number in the position array
                        if (throwExceptions)
                        {
                            string logMsg = string.Format(
                                "Axis ID: {0} is not homed", 
                                this.axes[index].DeviceId.ToString(numberFormatInfo));
                            // With throwExceptions true, the method stops at the first unreadable
                            // axis and reports its DeviceId, so later axes are not checked. For
                            // example, if axis 1 of three is unreadable, the exception names axis
                            // 1 and axis 2 is never read.
                            throw new MotionAxisNotHomedException(logMsg);
                        }

                        // Writing NaN keeps one entry per axis in axis order. For example, three
                        // axes with the middle one unreadable give [x0, NaN, x2].
                        returnVal.Add(double.NaN);
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Gets the commanded axis positions of the stage.
        /// </summary>
        /// <param name="throwExceptions">Specifies whether an exception should be thrown when
        /// there are no axes or any of the axes has not been homed.</param>
        /// <returns>Returns the commanded axis positions.</returns>
        /// <remarks>If this method is called with 'throwExceptions' false, then this method will not
        /// thrown any exceptions but rather it will return a DoubleCollection.</remarks>
        /// <exception cref="MotionNoAxisException">Thrown when there are no axes.</exception>
        /// <exception cref="MotionAxisNotHomedException">Thrown when on or more of the axes has not been homed.</exception>
        public DoubleCollection SafeGetCommandedPositions(bool throwExceptions)
        {
            // Follows the same rules as SafeGetActualPositions but reads CommandedPosition, so the
            // two results line up entry by entry.
            DoubleCollection returnVal = new DoubleCollection();

            if (this.axes.Count == 0)
            {
                // no axes, throw exception if requested
                if (throwExceptions)
                {
                    throw new MotionNoAxisException();
                }
            }
            else
            {
                for (int index = 0; index < this.axes.Count; ++index)
                {
                    // The same readability test as for actual positions applies: homed, or
                    // absolute positions allowed before homing.
                    if (this.axes[index].IsHomed || this.axes[index].AllowAbsolutePositionBeforeHome)
                    {
                        returnVal.Add(this.axes[index].CommandedPosition);
                    }
                    else
                    {
                        // throw exception or set not a number in the position array
                        if (throwExceptions)
                        {
                            string logMsg = string.Format(
                                "Axis ID: {0} is not homed", 
                                this.axes[index].DeviceId.ToString(numberFormatInfo));
                            // Only the first unreadable axis is reported, and it is named by its
                            // DeviceId.
                            throw new MotionAxisNotHomedException(logMsg);
                        }

                        // NaN marks an axis whose commanded position is not available, which keeps
                        // the collection one entry per axis.
                        returnVal.Add(double.NaN);
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Moves one or more axes to the desired position(s). 
        /// </summary>
        /// <param name="positions">The positions to move to.</param>
        /// <returns>Returns an asynchronous status.</returns>
        /// <remarks>This method should be called as Move(position1, position2, position3, ...)
        /// or Move([1.2, 2.3, 5.0]). This method will call the Move method on the axes in a parallel 
        /// fashion in the order in which they were added to the Axes collection.
        /// The positions are expected to be in the same unit as the axes. This method
        /// expects that the axes are already homed.</remarks>
        public IAsyncResult Move(params double[] positions)
        {
            // A null callback still returns a StageAsyncResult that completes when the move
            // finishes.
            return this.Move(null, positions);
        }

        /// <summary>
        /// Moves one or more axes to the desired position(s).
        /// </summary>
        /// <param name="callback">The method to call if this move is Asynchronous.</param>
        /// <param name="positions">The positions to move to.</param>
        /// <returns>Returns an asynchronous status.</returns>
        /// <remarks>This method should be called as Move(position1, position2, position3, ...)
        /// or Move([1.2, 2.3, 5.0]). This method will call the Move method on the axes in a parallel 
        /// fashion in the order in which they were added to the Axes collection.
        /// The positions are expected to be in the same unit as the axes. This method
        /// expects that the axes are already homed.</remarks>
        public IAsyncResult Move(AsyncCallback callback, params double[] positions)
        {
            // Entry i of positions drives axis i, and NaN means the axis stays still. Positions
            // must not be longer than Axes, because every index is used to look up an axis. The
            // result is registered before the before-move event and before any axis starts, so any
            // Moved event that is raised later finds it in the list.
            StageAsyncResult ar = new StageAsyncResult(callback, this);

            // We add all of the axis so that we get an event for each axis.
            for (int index = 0; index < positions.Length; ++index)
            {
                // Only axes with a real target are added to the result, so it waits only for the
                // axes that will actually move and ignores skipped ones.
                if (!double.IsNaN(positions[index]))
                    ar.AddMoveResult(this.axes[index], null);
            }

            // We need to add the stage async result after we setup the axis results.
            AddAsyncMoveResult(ar);

            // Each NaN is logged as "No Move" so the log shows which axes are skipped.
            if (log.IsDebugEnabled)
            {
                StringBuilder sb = new StringBuilder();
                foreach (double p in positions)
                {
                    if (double.IsNaN(p))
                        sb.Append("No Move");
                    else
                        sb.Append(p.ToString(numberFormatInfo));
                    sb.Append(", ");
                }
                log.Debug("Move: " + sb);
            }

            // Units are read from the axes so that handlers of the before-move event see each
            // target together with its axis unit.
            int length = positions.Length;
            Unit[] units = new Unit[length];
            for (int i = 0; i < length; ++i)
            {
                units[i] = this.axes[i].PositionUnit;
            }

            // Fire before move event. This allows other software
            // layers to fill the position that should be moved to.
            MovingToPositionEventArgs e = new MovingToPositionEventArgs(positions, units);
            OnBeforeMove(e);

            // A handler can set Cancel. In that case no axis is started and the shared move state
            // is left unchanged.
            if (!e.Cancel)
            {
                // Both loops run inside movingAxesLock, and every slot is filled before any axis
                // starts. An axis that finishes early on another thread therefore blocks in
                // OnAxisAfterMove until the whole moving set is known. Without this, the first
                // axis to finish could find the other slots still empty and report the whole move
                // as done.
                lock (this.movingAxesLock) 
                {
                    // Resets variables that are used once all the stages are finished
                    // moving.
                    this.afterMoveAborted = false;
                    this.afterMoveError = false;
                    // The result arrays are indexed like positions. Slots for skipped axes are never
                    // written, so they keep their default value of 0 in the arrays that the final
                    // Moved event carries.
                    this.afterMovePositions = new double[positions.Length];
                    this.afterMoveUnits = new Unit[positions.Length];
                    Console.WriteLine("Move: axis count = " + positions.Length);

                    // Slot i holds axis i while it is moving and null otherwise. OnAxisAfterMove
                    // clears each slot when its axis reports completion, and the move is done when
                    // no slot is left.
                    this.movingAxes = new IAxisBase[positions.Length];
                    // Move axes with commanded position values
                    for (int index = 0; index < positions.Length; ++index)
                    {
                        // When every entry is NaN, no slot is filled and no axis is started.
                        if (!double.IsNaN(positions[index]))
                        {
                            this.movingAxes[index] = this.axes[index];
                        }
                    }

                    for (int index = 0; index < positions.Length; ++index)
                    {
                        if (!double.IsNaN(positions[index]))
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Move - Starting async invoke Move for axis: {0}", this.axes[index].Label);
                            }

                            // MoveAsync returns without waiting. The axis reports completion only
                            // through its Moved event, which is handled in OnAxisAfterMove.
                            this.axes[index].MoveAsync(positions[index]);
                        }
                    }
                }
            }
            else
            {
                lock (this.asyncLockObject)
                {
                    this.asyncResults.Remove(ar);
                }

                // A cancelled move is reported as aborted with no error, using the requested
                // positions and the axis units. The argument order matches the completion path,
                // which passes isAborted and then hasError.
                MovedEventArgs args = new MovedEventArgs(positions, units, true, false);
                // Because this result was never waited on by an axis, it is completed here
                // directly with SyncProcess(true). The completion path in OnAxisAfterMove passes
                // false instead; as there, the result completes before Moved is raised.
                ar.MoveResult = args;
                ar.SyncProcess(true);
                OnAfterMove(args);
                if (e.Exception != null)
                {
                    // A cancelling handler can attach an exception. It is thrown only after the
                    // after-move event has been raised and the result completed, so the caller
                    // gets the exception instead of the returned result.
                    throw e.Exception;
                }
            }
            // no point in debug logging, don't know what the axes will actually end up at...
            return ar;
        }

        /// <summary>
        /// Moves the stage to the desired position(s). 
        /// </summary>
        /// <param name="position">The point to move to.</param>
        /// <returns>Returns an asynchronous status.</returns>
        /// <remarks>This method expects that the stage is already homed.</remarks>
        public IAsyncResult Move(StagePosition position)
        {
            // A null callback still gives a result that can be waited on.
            return this.Move(position, null);
        }

        /// <summary>
        /// Moves the stage to the desired position(s).
        /// </summary>
        /// <param name="position">The point to move to.</param>
        /// <param name="callback">The method to call if this move is Asynchronous.</param>
        /// <returns>Returns an asynchronous status.</returns>
        /// <remarks>This method expects that the stage is already homed.</remarks>
        public IAsyncResult Move(StagePosition position, AsyncCallback callback)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            // Builds one target per axis from the StagePosition coordinate that its AxisType
            // selects, then hands the array to the params-based Move.
            double[] axesPositions = new double[this.axes.Count];
            for (int i = 0; i < this.axes.Count; i++)
            {
                UnitNumberWithEvents coord = null;
                // AxisType.None and any type not listed leave coord null, so that axis gets NaN
                // and is not moved.
                switch (AxisTypes[i])
                {
                    case AxisType.X:
                        coord = position.X;
                        break;
                    case AxisType.Y:
                        coord = position.Y;
                        break;
                    case AxisType.Z:
                        coord = position.Z;
                        break;
                    case AxisType.RX:
                        coord = position.RX;
                        break;
                    case AxisType.RY:
                        coord = position.RY;
                        break;
                    case AxisType.RZ:
                        coord = position.RZ;
                        break;
                }

                // A null coordinate on the StagePosition is treated the same way as an unmapped
                // axis.
                if (coord == null)
                {
                    axesPositions[i] = double.NaN;
                }
                else
                {
                    // The coordinate is converted from its own unit into the axis's PositionUnit.
                    // A NaN value passes through Convert unchanged and still means that the axis
                    // is skipped.
                    axesPositions[i] = Convert(this.axes[i].PositionConverter, coord.GetValue(), coord.Unit, this.axes[i].PositionUnit);
                }
            }

            return this.Move(callback, axesPositions);
        }

        /// <summary>
        /// This method returns a copy of this object.
        /// </summary>
        /// <returns>Returns a copy of this object.</returns>
        public IMotion Clone()
        {
            // The clone gets its own move state and event subscribers. It is built through the
            // validating constructor from the same axis objects and types, so it also attaches its
            // own OnAxisAfterMove handler to every shared axis.
            CanMotion clone = new CanMotion(this.axes, this.AxisTypes);

            return clone;
        }

        /// <summary>
        /// This method moves the stage to the preset 'home' position.
        /// </summary>
        /// <returns>Returns an asynchronous status.</returns>
        public IAsyncResult MoveToHome()
        {
            return this.MoveToHome(null);
        }

        /// <summary>
        /// This method moves the stage to the preset 'home' position.
        /// </summary>
        /// <param name="callback">The method to call if this move is asynchronous.</param>
        /// <returns>Returns an asynchronous status.</returns>
        public IAsyncResult MoveToHome(AsyncCallback callback)
        {
            // Unlike Move, homing always includes every axis, so the result waits for all of them.
            StageAsyncResult ar = new StageAsyncResult(callback, this);

            // We add all of the axis so that we get an event for each axis.
            foreach (IAxisBase axis in this.axes)
            {
                // Adding a null entry for every axis makes the result expect one report from each
                // axis.
                ar.AddMoveResult(axis, null);
            }

            // We need to add the stage async result after we setup the axis results.
            AddAsyncMoveResult(ar);

            if (log.IsDebugEnabled)
            {
                log.Debug("MoveToHome");
            }

            // Fire before move event. This allows other software
            // layers to fill the position that should be moved to.
            MovingToHomeEventArgs e = new MovingToHomeEventArgs();
            OnBeforeMoveToHome(e);

            // Cancel skips homing entirely. The shared move state is reset only when homing
            // actually starts.
            if (!e.Cancel)
            {
                // As in Move, all slots are filled before any axis starts, and both steps happen
                // inside the lock, so completion cannot be detected early.
                lock (this.movingAxesLock) 
                {
                    // Resets variables that are used once all the stages are finished
                    // moving.
                    this.afterMoveAborted = false;
                    this.afterMoveError = false;
                    // One slot is created per axis, because every axis takes part in homing.
                    this.afterMovePositions = new double[this.axes.Count];
                    this.afterMoveUnits = new Unit[this.axes.Count];
                    Console.WriteLine("Home: axis count = " + this.axes.Count);

                    this.movingAxes = new IAxisBase[this.axes.Count];
                    // Move axes with commanded position values
                    for (int index = 0; index < this.axes.Count; ++index)
                    {
                        this.movingAxes[index] = this.axes[index];
                    }

                    for (int index = 0; index < this.axes.Count; ++index)
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.DebugFormat("MoveToHome - Starting async invoke for axis: {0}", this.axes[index].Label);
                        }

                        // The call returns at once. Homing completion arrives through each axis's
                        // Moved event, just as a normal move's does.
                        this.axes[index].MoveToHomeAsync();
                    }
                }
            }
            else
            {
                lock (this.asyncLockObject)
                {
                    this.asyncResults.Remove(ar);
                }

                int length = this.axes.Count;
                double[] positions = new double[length];
                Unit[] units = new Unit[length];
                for (int i = 0; i < length; ++i)
                {
                    IAxisBase axis = this.axes[i];
                    // When homing is cancelled, the reported position of a homed axis is its
                    // current commanded position. An axis that has not been homed is reported as
                    // NaN.
                    positions[i] = axis.IsHomed ? axis.CommandedPosition : double.NaN;
                    units[i] = axis.PositionUnit;
                }

                MovedEventArgs args = new MovedEventArgs(positions, units, true, false);
                ar.MoveResult = args;
                // The cancelled result is completed here because no axis will ever report to it.
                ar.SyncProcess(true);
                OnAfterMove(args);
                if (e.Exception != null)
                {
                    // The handler's exception reaches the caller after the event has been raised
                    // and the result completed.
                    throw e.Exception;
                }
            }

            return ar;
        }

        /// <summary>
        /// This method kills the motion of the stage.
        /// </summary>
        public void Halt()
        {
            // Halt only forwards to each axis. Any move that is pending still completes only when
            // each moving axis raises Moved.
            if (log.IsDebugEnabled)
            {
                log.Debug("Halt");
            }

            // Every axis is halted, including axes that are not part of the current move and axes
            // that are running at constant velocity.
            foreach (IAxisBase axis in this.axes)
            {
                axis.Halt();
            }
        }

        /// <summary>
        /// This method moves one or more of the stage axes at a constant velocity.
        /// Enough values should be passed to account for all axes.
        /// Use double.NaN to indicate axes to skip.
        /// </summary>
        /// <param name="velocities">The velocities at which to move.</param>
        public void MoveAtVelocity(params double[] velocities)
        {
            // Velocity moves raise no before or after event, create no async result and are not
            // tracked in movingAxes.
            if (log.IsDebugEnabled)
            {                                    
                StringBuilder sb = new StringBuilder();
                foreach (double v in velocities)
                {
                    if (double.IsNaN(v))
                        sb.Append("No Move");
                    else
                        sb.Append(v.ToString(numberFormatInfo));
                    sb.Append(", ");
                }

                log.Debug("MoveAtVelocity: " + sb);
            }

            // The loop stops at the shorter of the axis list and the velocity array. For example,
            // with three axes and two velocities, axis 2 is left alone, and any velocities beyond
            // the axis count are ignored.
            for (int index = 0; index < this.axes.Count && index < velocities.Length; ++index)
            {
                if (!double.IsNaN(velocities[index]))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("MoveAtVelocity - Starting Move for axis: {0}", this.axes[index].Label);
                    }

                    this.axes[index].MoveAtVelocity(velocities[index]);
                }
            }
        }

        /// <summary>
        /// Gets the current actual position of the stage.
        /// </summary>
        /// <returns>Returns the current actual position of the stage.</returns>
        public StagePosition GetActualStagePosition()
        {
            // The StagePosition starts new on each call. Only the coordinates selected by a homed
            // axis's AxisType are written, and all others are left as StagePosition created them.
            StagePosition position = new StagePosition();

            for (int i = 0; i < this.axes.Count; i++)
            {
                UnitNumberWithEvents coord = null;
                // This is the same type-to-coordinate mapping as in Move(StagePosition), so a
                // position read here and then passed to Move targets the same axes.
                switch (AxisTypes[i])
                {
                    case AxisType.X:
                        coord = position.X;
                        break;
                    case AxisType.Y:
                        coord = position.Y;
                        break;
                    case AxisType.Z:
                        coord = position.Z;
                        break;
                    case AxisType.RX:
                        coord = position.RX;
                        break;
                    case AxisType.RY:
                        coord = position.RY;
                        break;
                    case AxisType.RZ:
                        coord = position.RZ;
                        break;
                }

                if (coord != null)
                {
                    IAxisBase axis = this.axes[i];

                    // Unlike SafeGetActualPositions, this checks only IsHomed. An axis that allows
                    // absolute positions before homing is still left unset here until it has
                    // homed.
                    if (axis.IsHomed)
                    {
                        // The axis converts its position into the coordinate's existing unit, so
                        // the returned StagePosition keeps its default units.
                        coord.SetValue(axis.GetActualPositionInUnit(coord.Unit));
                    }
                }
            }

            return position;
        }

        /// <summary>
        /// Gets the current commanded position of the stage.
        /// </summary>
        /// <returns>Returns the current commanded position of the stage.</returns>
        public StagePosition GetCommandedStagePosition()
        {
            StagePosition position = new StagePosition();

            // This mirrors GetActualStagePosition but fills each coordinate with the commanded
            // position.
            for (int i = 0; i < this.axes.Count; i++)
            {
                UnitNumberWithEvents coord = null;
                switch (AxisTypes[i])
                {
                    case AxisType.X:
                        coord = position.X;
                        break;
                    case AxisType.Y:
                        coord = position.Y;
                        break;
                    case AxisType.Z:
                        coord = position.Z;
                        break;
                    case AxisType.RX:
                        coord = position.RX;
                        break;
                    case AxisType.RY:
                        coord = position.RY;
                        break;
                    case AxisType.RZ:
                        coord = position.RZ;
                        break;
                }

                if (coord != null)
                {
                    IAxisBase axis = this.axes[i];

                    if (axis.IsHomed)
                    {
                        // The value is requested in the coordinate's unit, so no call to Convert
                        // is needed here.
                        coord.SetValue(axis.GetCommandedPositionInUnit(coord.Unit));
                    }
                }
            }

            return position;
        }

        /// <summary>
        /// Event is raised just before the stage is going to move to a position.
        /// </summary>
        public event EventHandler<MovingToPositionEventArgs> MovingToPosition
        {
            // Adds a handler without taking a lock. The current delegate is read, the combined
            // delegate is built, and CompareExchange installs it only if the field still holds
            // what was read. If another thread changed the field in between, the loop retries with
            // the value that CompareExchange returned.
            add
            {
                EventHandler<MovingToPositionEventArgs> slot = this.movingToPosition;
                while (true)
                {
                    EventHandler<MovingToPositionEventArgs> temp = slot;
                    EventHandler<MovingToPositionEventArgs> newValue = (EventHandler<MovingToPositionEventArgs>)Delegate.Combine(temp, value);
                    slot = Interlocked.CompareExchange<EventHandler<MovingToPositionEventArgs>>(ref this.movingToPosition, newValue, temp);
                    if (ReferenceEquals(slot, temp))
                    {
                        break;
                    }
                }

            }

            // Removal uses the same compare-and-swap retry as add, so concurrent add and remove
            // calls never lose a handler.
            remove
            {
                EventHandler<MovingToPositionEventArgs> slot = this.movingToPosition;
                while (true)
                {
                    EventHandler<MovingToPositionEventArgs> temp = slot;
                    EventHandler<MovingToPositionEventArgs> newValue = (EventHandler<MovingToPositionEventArgs>)Delegate.Remove(temp, value);
                    slot = Interlocked.CompareExchange<EventHandler<MovingToPositionEventArgs>>(ref this.movingToPosition, newValue, temp);
                    if (ReferenceEquals(slot, temp))
                    {
                        break;
                    }
                }

            }

        }

        /// <summary>
        /// Event is raised just before the stage is about to move to its home.
        /// </summary>
        public event EventHandler<MovingToHomeEventArgs> MovingToHome
        {
            // Uses the same lock-free compare-and-swap loop as MovingToPosition, applied to the
            // homing delegate.
            add
            {
                EventHandler<MovingToHomeEventArgs> slot = this.movingToHome;
                while (true)
                {
                    EventHandler<MovingToHomeEventArgs> temp = slot;
                    EventHandler<MovingToHomeEventArgs> newValue = (EventHandler<MovingToHomeEventArgs>)Delegate.Combine(temp, value);
                    slot = Interlocked.CompareExchange<EventHandler<MovingToHomeEventArgs>>(ref this.movingToHome, newValue, temp);
                    if (ReferenceEquals(slot, temp))
                    {
                        break;
                    }
                }

            }

            // Retries until the field holds the delegate with this handler removed, starting from
            // the value read most recently.
            remove
            {
                EventHandler<MovingToHomeEventArgs> slot = this.movingToHome;
                while (true)
                {
                    EventHandler<MovingToHomeEventArgs> temp = slot;
                    EventHandler<MovingToHomeEventArgs> newValue = (EventHandler<MovingToHomeEventArgs>)Delegate.Remove(temp, value);
                    slot = Interlocked.CompareExchange<EventHandler<MovingToHomeEventArgs>>(ref this.movingToHome, newValue, temp);
                    if (ReferenceEquals(slot, temp))
                    {
                        break;
                    }
                }

            }

        }

        /// <summary>
        /// Event is raised just after the stage has moved to a new position.
        /// </summary>
        public event EventHandler<MovedEventArgs> Moved
        {
            // Uses the same lock-free subscription loop as the other events, here for the
            // stage-wide Moved event that OnAxisAfterMove and the cancel paths raise.
            add
            {
                EventHandler<MovedEventArgs> slot = this.moved;
                while (true)
                {
                    EventHandler<MovedEventArgs> temp = slot;
                    EventHandler<MovedEventArgs> newValue = (EventHandler<MovedEventArgs>)Delegate.Combine(temp, value);
                    slot = Interlocked.CompareExchange<EventHandler<MovedEventArgs>>(ref this.moved, newValue, temp);
                    if (ReferenceEquals(slot, temp))
                    {
                        break;
                    }
                }

            }

            // The retry loop keeps concurrent unsubscriptions from overwriting each other.
            remove
            {
                EventHandler<MovedEventArgs> slot = this.moved;
                while (true)
                {
                    EventHandler<MovedEventArgs> temp = slot;
                    EventHandler<MovedEventArgs> newValue = (EventHandler<MovedEventArgs>)Delegate.Remove(temp, value);
                    slot = Interlocked.CompareExchange<EventHandler<MovedEventArgs>>(ref this.moved, newValue, temp);
                    if (ReferenceEquals(slot, temp))
                    {
                        break;
                    }
                }

            }

        }
        
        /// <summary>
        /// Releases the resources used by this object.
        /// </summary>
        /// <remarks>This method tells the garbage collector that finalization is no longer
        /// needed for this object.</remarks>
        public void Dispose()
        {
            // Disposes managed state and then suppresses finalization, as in the standard dispose
            // pattern.
            this.Dispose(true);

            // Prevent the finalizer from running for this object.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Methods

        #region Dispose - Methods

        /// <summary>
        /// Releases the resources used by this object.
        /// </summary>
        /// <param name="disposeOfManagedResources">Specifies whether managed resources should be released.</param>
        /// <remarks>This object will release its resources before returning.
        /// Never throws an exception.</remarks>
        protected virtual void Dispose(bool disposeOfManagedResources)
        {
            if (log.IsTraceEnabled)
            {
                log.Trace("Dispose: " + disposeOfManagedResources);
            }

            // The isDisposed flag makes repeated calls harmless: a second call only logs.
            if (!this.isDisposed)
            {
                if (log.IsTraceEnabled)
                {
                    log.Trace("Resources not disposed.");
                }

                if (disposeOfManagedResources)
                {
                    if (log.IsTraceEnabled)
                    {
                        log.Trace("Disposing of managed resources.");
                    }

                    // Unsubscribing first means that axes which are still moving no longer call
                    // back into this object.
                    foreach (IAxisBase axis in this.axes)
                    {
                        axis.Moved -= this.OnAxisAfterMove;
                    }

                    // After Clear, Axes is empty. Position reads with throwing enabled then raise
                    // MotionNoAxisException, and IsHomed returns a zero-length array.
                    this.axes.Clear();
                }

                if (log.IsTraceEnabled)
                {
                    log.Trace("Disposing of unmanaged resources.");
                }

                // Indicate that the resources have been already release so Dispose
                // doesn't attempt to dispose of the resources twice.
                this.isDisposed = true;
            }
            else
            {
                if (log.IsTraceEnabled)
                {
                    log.Trace("Resources already disposed.");
                }
            }
        }

        #endregion

        /// <summary>
        /// Explicit implementation to support ICloneable
        /// </summary>
        /// <returns>A copy of this object</returns>
        object ICloneable.Clone()
        {
            // Same copy as Clone(): its own axis collection, move state and event subscribers, so
            // disposing it leaves this instance's axes in place.
            return this.Clone();
        }

        /// <summary>
        /// Fires the BeforeMove event
        /// </summary>
        protected void OnBeforeMove(MovingToPositionEventArgs e)
        {
            // The handler receives the same args object that Move then checks, so its Cancel and
            // Exception settings decide what Move does next.
            if (this.movingToPosition != null)
            {
                this.movingToPosition(this, e);
            }
        }

        /// <summary>
        /// Fires the BeforeMoveToHome event
        /// </summary>
        protected void OnBeforeMoveToHome(MovingToHomeEventArgs e)
        {
            // Handlers can cancel homing, or cancel it and attach an exception for MoveToHome to
            // throw.
            if (this.movingToHome != null)
            {
                this.movingToHome(this, e);
            }
        }

        /// <summary>
        /// Fires the AfterMove event
        /// </summary>
        protected void OnAfterMove(MovedEventArgs e)
        {
            if (this.moved != null)
            {
                // This is raised once per finished or cancelled Move or MoveToHome, never once per
                // axis.
                this.moved(this, e);
            }
        }

        /// <summary>
        /// Converts a position to a different unit.
        /// </summary>
        /// <param name="converter">The converter used for the conversion.</param>
        /// <param name="fromValue">The value to be converted.</param>
        /// <param name="fromUnit">The unit of the value to be converted.</param>
        /// <param name="toUnit">The unit to convert to.</param>
        /// <returns>The converted position.</returns>
        private static double Convert(UnitConverter converter, double fromValue, Unit fromUnit, Unit toUnit)
        {
            double value = fromValue;

            // A value that is already in the target unit, or that is NaN, is returned unchanged,
            // and the converter is not called. NaN must survive because it marks axes that should
            // not move.
            if (fromUnit != toUnit && !double.IsNaN(value))
            {
                // Convert to base.
                value = converter.ConvertToBaseUnit(value, fromUnit);

                // Convert from base to new unit.
                value = converter.ConvertFromBaseUnit(value, toUnit);
            }

            return value;
        }

        /// <summary>
        /// Adds an asynchronous result.
        /// </summary>
        /// <param name="ar">The results to add.</param>
        private void AddAsyncMoveResult(StageAsyncResult ar)
        {
            // The result list is created on first use and only ever appended to here.
            // OnAxisAfterMove empties it when a move completes.
            lock (this.asyncLockObject)
            {
                if (this.asyncResults == null)
                {
                    this.asyncResults = new List<StageAsyncResult>();
                }

                this.asyncResults.Add(ar);
            }
        }

        /// <summary>
        /// Updates all async moves with the specified result.
        /// </summary>
        /// <param name="axis">The axis that was moved</param>
        /// <param name="moveResult">The moved event result</param>
        private void UpdateAsyncMoveResult(IAxisBase axis, MovedEventArgs moveResult)
        {
            // Called only from OnAxisAfterMove while movingAxesLock is held, which keeps the lock
            // order movingAxesLock, then asyncLockObject, then each dictionary's SyncRoot. The
            // list is not null here because a Move or MoveToHome has already registered its
            // result.
            lock (this.asyncLockObject)
            {
                foreach (StageAsyncResult asyncResult in this.asyncResults)
                {
                    Dictionary<IAxisBase,MovedEventArgs> axisResults = asyncResult.AxisMoveResults;

                    lock (((ICollection)axisResults).SyncRoot)
                    {
                        // The finished axis's event args are passed to every pending result,
                        // including results registered by earlier calls that are still in the
                        // list.
                        asyncResult.AddMoveResult(axis, moveResult);
                    }
                }
            }        
        }

        /// <summary>
        /// Called after the axis has moved. Counts of the number of axes that have
        /// moved and sends an inclusive event to inform others that the stage
        /// has moved.
        /// </summary>
        /// <param name="sender">The axis that moved.</param>
        /// <param name="e">The event info.</param>
        private void OnAxisAfterMove(object sender, MovedEventArgs e)
        {
            // Values that are needed after the lock is released are copied into locals, so the
            // completion callbacks and the stage event run without holding any lock.
            bool moveDone = false;
            double[] positions = null;
            Unit[] units = null;
            bool isAborted = false;
            bool hasError = false;

            List<StageAsyncResult> asyncResultsCopy = null;

            lock (this.movingAxesLock)
            {
                // This block only counts the slots that are still occupied, for the console trace,
                // and changes no state.
                if (this.afterMoveUnits != null && this.afterMovePositions != null)
                {
                    int movingCount = 0;
                    if (this.movingAxes != null)
                    {
                        for (int index = 0; index < this.movingAxes.Length; ++index)
                        {
                            if (this.movingAxes[index] != null)
                                ++movingCount;
                        }
                    }
                    Console.WriteLine("Axis " + ((IAxisBase)sender).Label + " after move event - Moving Count: " + movingCount);
                }

                // A null movingAxes means that no tracked move is running, for example during
                // velocity moves or after completion. Such reports are ignored.
                if (this.movingAxes != null)
                {
                    int notNullAxesCount = 0;
                    for (int index = 0; index < this.movingAxes.Length; ++index)
                    {
                        // The sender is matched by reference against every slot. The matching slot
                        // records the axis's final position and unit and is then cleared.
                        if (object.ReferenceEquals(sender, this.movingAxes[index]))
                        {
                            this.afterMovePositions[index] = e.Position;
                            this.afterMoveUnits[index] = e.Unit;
                            // The abort and error flags are ORed across axes, so one aborted or
                            // failed axis marks the whole stage move.
                            this.afterMoveAborted = this.afterMoveAborted || e.MoveAborted;
                            this.afterMoveError = this.afterMoveError || e.HasError;
                            this.UpdateAsyncMoveResult(this.movingAxes[index], e);
                            this.movingAxes[index] = null;
                        }

                        // Slots are counted after the possible clear, so the axis that is
                        // reporting is not counted. For example, after Move(1.0, NaN, 2.5) the
                        // slots are [a0, null, a2]. A report from a0 leaves a count of 1, and the
                        // later report from a2 leaves 0, which completes the move.
                        if (!object.ReferenceEquals(null, this.movingAxes[index]))
                        {
                            ++notNullAxesCount;
                        }
                    }

                    // If all the axes are null, then the move is done.
                    if (notNullAxesCount == 0)
                    {
                        moveDone = true;

                        isAborted = this.afterMoveAborted;
                        hasError = this.afterMoveError;

                        // Save the positions and units and reset the attributes for
                        // afterwards.
                        positions = this.afterMovePositions;
                        units = this.afterMoveUnits;
                        // This nested lock follows the movingAxesLock-then-asyncLockObject order.
                        // The pending results are moved out and the list is emptied, so each
                        // result is completed only once by this path.
                        lock (this.asyncLockObject)
                        {
                            if (this.asyncResults != null)
                            {
                                // Make a copy of the async requests.
                                asyncResultsCopy = new List<StageAsyncResult>(this.asyncResults);
                                this.asyncResults.Clear();
                            }
                        }

                        // Clearing movingAxes inside the lock means that a late or repeated report
                        // for this move finds no slots and is ignored.
                        this.movingAxes = null;
                        this.afterMoveAborted = false;
                        this.afterMoveError = false;
                        this.afterMovePositions = null;
                        this.afterMoveUnits = null;

                        Console.WriteLine("Move/Home done");
                    }
                }
            }

            // All work after this point runs outside both locks, so handlers that start a new move
            // do not wait on the state that was just reset.
            if (moveDone)
            {
                if (asyncResultsCopy != null)
                {
                    asyncResultsCopy.ForEach(ar =>
                                                 {
                                                     // Each pending result gets the event args of the
                                                     // axis that reported last. The stage event below
                                                     // carries the combined positions, units and flags
                                                     // instead.
                                                     ar.MoveResult = e;
                                                     ar.SyncProcess(false);
                                                 });
                }

                // Positions and units are per axis in axis order, and skipped axes hold default
                // values. The flags show whether any axis aborted or reported an error.
                this.OnAfterMove(new MovedEventArgs(positions, units, isAborted, hasError));
            }
        }
        #endregion
    }
}
