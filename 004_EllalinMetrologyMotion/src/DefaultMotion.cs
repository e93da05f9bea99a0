/*
 * Drives a stage made of indexed axes, in which slot i of every array, list and bit set here
 * belongs to axes[i], and axisTypes[i] names the degree of freedom that axis serves. Move and
 * MoveToHome first raise a cancellable event. They then start one asynchronous operation per axis
 * and return a StageAsyncResult that holds the list of per-axis results. Each axis reports back
 * through MovedCallback, which finds the owning stage result, records that axis's outcome and
 * clears its entry. When every entry is cleared, it completes the stage result and raises Moved.
 * The homeResult and moveResults fields tie starts to completions, and moveResults is guarded by a
 * lock on its SyncRoot.
 */
namespace Ellalin.Metrology.Motion
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using Common;
    using Common.Collections;
    using Common.Logging;
    using Interfaces;

    using Unit = Ellalin.Metrology.Analysis.Interop.Unit;

    /// <summary>
    /// Default implementation of stage
    /// </summary>
    /// <remarks>
    /// Usually reccomended to derive a concrete stage class, using this class as a building
    /// block.
    /// </remarks>
    public partial class DefaultMotion : IMotion
    {
        /// <summary>
        /// Shared by all instances. Most log calls below check the level first, so string
        /// formatting is skipped when that level is off.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (DefaultMotion));

        /// <summary>
        /// Set once by Dispose(bool), so a second call to Dispose returns at once.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Axes in index order. Move, MoveToHome and MovedCallback all accept null entries: the
        /// first two store a null per-axis result for them.
        /// </summary>
        private readonly AxisBaseCollection axes;
        /// <summary>
        /// One type per axis at the same index. Move(StagePosition) and the Get*StagePosition
        /// methods only visit the first Math.Min of the two counts.
        /// </summary>
        private readonly Collection<AxisType> axisTypes;
        /// <summary>
        /// Pending position moves, oldest first. A move is appended before its axes are started and
        /// removed in MovedCallback, or in Move when no axis started. MoveToHome refuses to start
        /// while this list is non-empty.
        /// </summary>
        private readonly List<StageAsyncResult> moveResults;
        /// <summary>
        /// The home operation in progress, or null. While it is set, Move and MoveToHome return
        /// this same result with the caller's callback appended, instead of starting anything.
        /// </summary>
        private StageAsyncResult homeResult;

        #region Constructors

        /// <summary>
        /// Creates an instance of DefaultMotion.
        /// </summary>
        public DefaultMotion()
        {
            this.axes = new AxisBaseCollection();
            this.axisTypes = new Collection<AxisType>();
            this.moveResults = new List<StageAsyncResult>();
        }

        /// <summary>
        /// Creates an instance of DefaultMotion.
        /// </summary>
        /// <param name="axisCollection">Collection of axes.</param>
        public DefaultMotion(AxisBaseCollection axisCollection)
            : this()
        {
            if (axisCollection == null)
            {
                throw new ArgumentNullException("axisCollection");
            }

            // copy axis collection.
            axisCollection.CopyTo(this.axes, 0);

            // With no types given, each copied axis gets AxisType.Default, so every axis index
            // still has a type entry.
            for (int i = 0; i < this.axes.Count; i++)
            {
                this.axisTypes.Add(AxisType.Default);
            }
        }

        /// <summary>
        /// Creates an instance of DefaultMotion.
        /// </summary>
        /// <param name="axisCollection">An array list of axes.</param>
        /// <param name="axisTypeArray">Axis type array.</param>
        public DefaultMotion(AxisBaseCollection axisCollection, ICollection<AxisType> axisTypeArray)
            : this()
        {
            if (axisCollection == null)
            {
                throw new ArgumentNullException("axisCollection");
            }

            if (axisTypeArray == null)
            {
                throw new ArgumentNullException("axisTypeArray");
            }

            // Types pair with axes by index, so the counts must match. For example, three axes
            // with two types are refused before anything is copied.
            if (axisCollection.Count != axisTypeArray.Count)
            {
                throw new ArgumentException("'axisCollection' and 'axisTypeArray' sizes are different");
            }

            // copy axis collection.
            axisCollection.CopyTo(this.axes, 0);

            // Types are taken in the collection's enumeration order, so the first enumerated type
            // goes with axes[0].
            foreach (AxisType axisType in axisTypeArray)
            {
                this.axisTypes.Add(axisType);
            }
        }

        #endregion

        #region ICloneable implementation

        /// <summary>
        /// Creates an identical copy of this object.
        /// </summary>
        /// <returns>Returns a new DefaultMotionSystem object.</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        #region IDispose implementation

        /// <summary>
        /// Performs application-defined cleanup, including freeing unmanaged memory prior to garbage collection.
        /// </summary>
        public void Dispose()
        {
            // Managed path. SuppressFinalize then stops the finalizer from running Dispose(false)
            // later for the same object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined cleanup, including freeing managed memory.
        /// </summary>
        /// <param name="disposeManaged">
        /// <value>true</value> if managed resources should be disposed; otherwise, <value>false</value>
        /// </param>
        protected virtual void Dispose(bool disposeManaged)
        {
            // Repeat calls return here, so the disposal steps, including those of any override
            // that calls this base, run at most once.
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;
        }

        /// <summary>
        /// Destroys this instance of the DefaultMotion class.
        /// </summary>
        ~DefaultMotion()
        {
            // The finalizer passes false, so overrides must not rely on other managed objects
            // while handling this path.
            this.Dispose(false);
        }

        #endregion

        /// <summary>
        /// Gets positions of the axes, as measured by their encoders.
        /// </summary>
        /// <value>Array of measured stage positions in microns.</value>
        /// <remarks>
        /// This array is 0-indexed. Element 0 is the X-axis position in microns,
        /// Element 1 is Y-axis, and Element 2 has the Z-axis position.
        /// Degrees of freedom that have no associated axis, got a NaN for position.
        /// If an axis is not homed, the position is not valid and the method will return NaN or,
        /// if indicated AxisNotHomedException.
        /// </remarks>
        public DoubleCollection ActualPositions
        {
            get
            {
                // A new collection is built on every read, so callers get a snapshot rather than a
                // live view.
                DoubleCollection positions = new DoubleCollection();

                foreach (IAxisBase axis in this.axes)
                {
                    // An axis reports its encoder value if it is homed or allows absolute
                    // positions before homing; otherwise its slot is NaN. For example, X homed and
                    // Y not gives {x, NaN}.
                    if (axis.IsHomed || axis.AllowAbsolutePositionBeforeHome)
                    {
                        positions.Add(axis.ActualPosition);
                    }
                    else
                    {
                        positions.Add(double.NaN);
                    }
                }

                return positions;
            }
        }

        /// <summary>
        /// Gets positions of the axes, as commanded by the last previous MoveToPosition command.
        /// </summary>
        /// <value>Array of commanded stage positions in microns.</value>
        /// <remarks>
        /// This array is 0-indexed. Element 0 is the X-axis position in microns,
        /// Element 1 is Y-axis, and Element 2 has the Z-axis position.
        /// Degrees of freedom that have no associated axis, got a NaN for position.
        /// If an axis is not homed, the position is not valid and the method will return NaN or,
        /// if indicated AxisNotHomedException.
        /// </remarks>
        public DoubleCollection CommandedPositions
        {
            get
            {
                DoubleCollection positions = new DoubleCollection();

                foreach (IAxisBase axis in this.axes)
                {
                    // Same rule as ActualPositions, but reads the target the axis was last
                    // commanded to.
                    if (axis.IsHomed || axis.AllowAbsolutePositionBeforeHome)
                    {
                        positions.Add(axis.CommandedPosition);
                    }
                    else
                    {
                        positions.Add(double.NaN);
                    }
                }

                return positions;
            }
        }

        /// <summary>
        /// Returns the homed state.
        /// </summary>
        /// <returns>the homed state of each axis</returns>
        /// <remarks>
        /// This method returns the homed state (0 or 1) of the X, Y, and Z axis.
        /// Axes that are not present in the stage, should return False.
        /// </remarks>
        public BitArray IsHomed
        {
            get
            {
                int count = this.axes.Count;
                // Bit i is axes[i].IsHomed, and the array length equals the axis count.
                BitArray flags = new BitArray(count);
                for (int i = 0; i < count; i++)
                {
                    flags[i] = this.axes[i].IsHomed;
                }
                return flags;
            }
        }

        /// <summary>
        /// Gets the positioning axes of the stage.
        /// </summary>
        public AxisBaseCollection Axes
        {
            // Returns the stage's own collection, so changes made by callers change which axes
            // this stage moves.
            get { return this.axes; }
        }

        /// <summary>
        /// Gets types of the corresponding axes of the stage.
        /// </summary>
        public Collection<AxisType> AxisTypes
        {
            get { return this.axisTypes; }
        }

        /// <summary>
        /// Gets the actual stage positions without throwing any exceptions
        /// </summary>
        /// <param name="throwExceptions"><c>false</c> to return back a <see cref="Double.NaN"/> for axis not homed exceptions</param>
        /// <returns>a collection of doubles</returns>
        /// <exception cref="MotionNoAxisException">there is no axis present</exception>
        /// <exception cref="MotionAxisNotHomedException">when <paramref name="throwExceptions"/> is true and an axis is not homed</exception>
        public DoubleCollection SafeGetActualPositions(bool throwExceptions)
        {
            // An empty stage is refused here, rather than returning an empty collection.
            if (this.axes.Count == 0)
            {
                throw new MotionNoAxisException();
            }

            DoubleCollection positions = new DoubleCollection();
            
            foreach (IAxisBase axis in this.axes)
            {
                // Only IsHomed is checked, so AllowAbsolutePositionBeforeHome, which
                // ActualPositions honors, has no effect here. If throwExceptions is true, the
                // first unhomed axis throws and no partial result is returned; otherwise that axis
                // yields NaN.
                if (!axis.IsHomed)
                {
                    if (throwExceptions)
                    {
                        throw new MotionAxisNotHomedException();
                    }

                    positions.Add(double.NaN);
                }
                else
                {
                    positions.Add(axis.ActualPosition);
                }
            }

            return positions;
        }

        /// <summary>
        /// Gets the commanded stage positions without throwing any exceptions
        /// </summary>
        /// <param name="throwExceptions"><c>false</c> to return back a <see cref="Double.NaN"/> for axis not homed exceptions</param>
        /// <returns>a collection of doubles</returns>
        /// <exception cref="MotionNoAxisException">there is no axis present</exception>
        /// <exception cref="MotionAxisNotHomedException">when <paramref name="throwExceptions"/> is true and an axis is not homed</exception>
        public DoubleCollection SafeGetCommandedPositions(bool throwExceptions)
        {
            if (this.axes.Count == 0)
            {
                throw new MotionNoAxisException();
            }

            DoubleCollection positions = new DoubleCollection();
            
            foreach (IAxisBase axis in this.axes)
            {
                // Same homed rule and throw behavior as SafeGetActualPositions, but reads
                // commanded targets.
                if (!axis.IsHomed)
                {
                    if (throwExceptions)
                    {
                        throw new MotionAxisNotHomedException();
                    }

                    positions.Add(double.NaN);
                }
                else
                {
                    positions.Add(axis.CommandedPosition);
                }
            }

            return positions;
        }

        /// <summary>
        /// Shorthand for Move with no completion callback.
        /// </summary>
        public IAsyncResult Move(params double[] positions)
        {
            return this.Move(null, positions);
        }

        /// <summary>
        /// Move to specified position (use stage's preferred reference frame).
        /// Don't return until the stage has stopped moving.
        /// </summary>
        /// <param name="callback">Callback to be invoked when the move is complete (possibly aborted)</param>
        /// <param name="positions">Position(s) to which to to move</param>
        /// <returns>A new IStageAsyncResult instance</returns>
        public IAsyncResult Move(AsyncCallback callback, params double[] positions)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Move(AsyncCallback, double[])");
            }
            // A home in progress takes precedence: the requested positions are dropped, and the
            // caller's callback is appended to the home's result, which is returned in place of a
            // new move.
            if (this.homeResult != null)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("A home search is in progress. Returning result to inital home search");
                }
                this.homeResult.AppendCallback(callback);
                return this.homeResult;
            }

            // An IAsyncResult for each axis being moved, plus any it inherits from.
            List<IAsyncResult> asyncResults = new List<IAsyncResult>();
            // The IAsyncResult for our move.
            StageAsyncResult stageResult = new StageAsyncResult(callback, asyncResults);

            // The event receives the targets and the units of the first positions.Length axes. A
            // handler may set Cancel and attach an Exception.
            MovingToPositionEventArgs args = new MovingToPositionEventArgs(positions, this.GetPositionUnits(positions.Length));
            this.OnMovingToPosition(args);
            // On cancel no axis moves. Moved is raised with the current commanded positions (NaN
            // where an axis is unhomed), then any handler exception is thrown. Only when there is
            // none does the result receive those args and SyncProcess(true) run, while
            // MovedCallback passes false.
            if (args.Cancel)
            {
                MovedEventArgs movedArgs = new MovedEventArgs(this.SafeGetCommandedPositions(false).AsArray(), GetPositionUnits(), args.Cancel, false);
                this.OnMoved(movedArgs);
                if (args.Exception != null)
                {
                    throw args.Exception;
                }
                stageResult.MoveResult = movedArgs;
                stageResult.SyncProcess(true);
            }
            else
            {
                // The lock is held only for the append, so axis starts and their callbacks run
                // outside it.
                lock (((ICollection)this.moveResults).SyncRoot)
                {
                    // Add this result to the list. Add before actually calling MoveToAsync() so that
                    // we can see old/current moves for the possibility we find the IAsyncResult before it is added to
                    // the moveResults list, so we can still call the callback in MovedCallback function in the right order
                    this.moveResults.Add(stageResult);
                }

                // Extra positions are ignored, and missing ones leave later axes untouched. For
                // example, three axes and {10, 20} start axes 0 and 1 only, giving a two-entry
                // per-axis list.
                int positionLength = Math.Min(positions.Length, this.axes.Count);
                for (int i = 0; i < positionLength; i++)
                {
                    // The per-axis list must stay aligned with axis indexes, because MovedCallback
                    // takes an entry's list position as its axis index.
                    IAxisBase axis = this.axes[i];
                    // Depending on the number of positions specified, this object has no member for each axis.
                    if (axis == null)
                    {
                        asyncResults.Add(null);
                    }
                    else
                    {
                        try
                        {
                            // MovedCallback is the shared completion handler for every axis. It
                            // finds this entry again by searching the lists for the returned
                            // result.
                            asyncResults.Add(axis.MoveAsync(positions[i], this.MovedCallback));
                        }
                        catch (Exception ex)
                        {
                            if (log.IsInfoEnabled)
                            {
                                string str = string.Format("Exception moving an axis {0}:", axis.Label);
                                log.Info(ExceptionFormatter.FormatDescription(str, ex), ex);
                            }
                            // A failed start is logged and stored as null, so later entries keep
                            // their axis index. A null also counts as already finished when
                            // MovedCallback checks whether all axes are done.
                            asyncResults.Add(null);
                        }
                    }
                }

                // If no axis started, no callback will arrive, so the move is completed here.
                bool noneStarted;
                lock (((ICollection)this.moveResults).SyncRoot)
                {
                    noneStarted = asyncResults.TrueForAll(AsyncResultIsNull) && this.moveResults.Remove(stageResult);
                }
                if (noneStarted)
                {
                    this.CompleteUnstarted(stageResult);
                }
            }
            // Returned at once. Completion comes later through MovedCallback or, on cancel, has
            // already been processed.
            return stageResult;
        }

        /// <summary>
        /// Move to a specified position (use stage's preferred reference frame), without waiting for the move to complete.
        /// </summary>
        /// <param name="position">position to which to move</param>
        /// <seealso cref="StagePosition">StagePosition</seealso>
        /// <exception cref="MotionNoStageException">Thrown if the Stage member variable is null, indicating that
        /// a Motion instance could not be found/loaded.</exception>
        /// <returns>An IAsyncResult representing this move. If the given object is null, returns null</returns>
        public IAsyncResult Move(StagePosition position)
        {
            // Forwards with a null callback.
            return this.Move(position, null);
        }

        /// <summary>
        /// Move to a specified position (use stage's preferred reference frame), without waiting for the move to complete.
        /// </summary>
        /// <param name="position">position to which to move</param>
        /// <param name="callback">The method to be called when done</param>
        /// <seealso cref="StagePosition">StagePosition</seealso>
        /// <exception cref="MotionNoStageException">Thrown if the Stage member variable is null, indicating that
        /// a Motion instance could not be found/loaded.</exception>
        /// <returns>An IAsyncResult representing this move. If the given object is null, returns null</returns>
        public IAsyncResult Move(StagePosition position, AsyncCallback callback)
        {
            if (position == null)
            {
                return null;
            }
            // Only indexes that have both an axis and a type are filled. Each target is the
            // matching StagePosition component expressed in that axis's own unit; for example,
            // axisTypes[1] == Y gives values[1] = position.Y in axes[1].PositionUnit.
            int count = Math.Min(this.axes.Count, this.axisTypes.Count);
            double[] values = new double[count];
            for (int i = 0; i < count; i++)
            {
                switch (this.axisTypes[i])
                {
                    case AxisType.X:
                        values[i] = position.X.GetValue(this.axes[i].PositionUnit);
                        break;
                    case AxisType.Y:
                        values[i] = position.Y.GetValue(this.axes[i].PositionUnit);
                        break;
                    case AxisType.Z:
                        values[i] = position.Z.GetValue(this.axes[i].PositionUnit);
                        break;
                    case AxisType.RX:
                        values[i] = position.RX.GetValue(this.axes[i].PositionUnit);
                        break;
                    case AxisType.RY:
                        values[i] = position.RY.GetValue(this.axes[i].PositionUnit);
                        break;
                    case AxisType.RZ:
                        values[i] = position.RZ.GetValue(this.axes[i].PositionUnit);
                        break;
                    // Types other than the six listed get NaN, and Move passes that NaN to the
                    // axis as its target.
                    default:
                        values[i] = double.NaN;
                        break;
                }
            }
            // The array length is the paired count, so Move starts that many axes.
            return this.Move(callback, values);
        }

        /// <summary>
        /// Homes an axis by indicating the number of the axis and the status.
        /// </summary>
        public IAsyncResult MoveToHome()
        {
            // Forwards with a null callback.
            return this.MoveToHome(null);
        }

        /// <summary>
        /// Homes an axis by indicating the number of the axis and the status.
        /// </summary>
        /// <param name="callback">A callback to execute when the home action is finished.</param>
        /// <returns>An <see cref="IAsyncResult"/> object that can be used to track this operation.</returns>
        public IAsyncResult MoveToHome(AsyncCallback callback)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("MoveToHomeAsync(AsyncCallback)");
            }

            // A second home request joins the running one and does not start a new search.
            if (this.homeResult != null)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("A home search is in progress. Returning result to inital home search");
                }
                this.homeResult.AppendCallback(callback);
                return this.homeResult;
            }

            bool stageMoving;
            // The queue count is read under the same lock used by Move and MovedCallback. Any
            // queued position move blocks homing.
            lock (((ICollection)this.moveResults).SyncRoot)
            {
                stageMoving = this.moveResults.Count > 0;
            }

            // Currently the finite state machine doesn't throw an exception if the stage is already moving when you go to home, 
            // so throw this exception in case finite state machine logic may change in the future
            if (stageMoving)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("A programmed move is in progress. Halt or wait for all moves to complete before trying again.");
                }
                // The caller must halt or wait for the queued moves to drain in MovedCallback
                // before homing.
                throw new MotionException("The stage is already moving");
            }

            // An IAsyncResult for each axis being moved, plus any it inherits from.
            List<IAsyncResult> asyncResults = new List<IAsyncResult>();
            // The IAsyncResult for our move.
            StageAsyncResult stageResult = new StageAsyncResult(callback, asyncResults);

            // The home event carries no targets, but a handler can cancel or attach an exception,
            // as for moves.
            MovingToHomeEventArgs args = new MovingToHomeEventArgs();
            this.OnMovingToHome(args);
            if (args.Cancel)
            {
                // The cancel path mirrors Move: raise Moved, throw any handler exception, then
                // complete at once. homeResult stays null, so new work is not blocked.
                MovedEventArgs movedArgs = new MovedEventArgs(this.SafeGetCommandedPositions(false).AsArray(), GetPositionUnits(), args.Cancel, false);
                this.OnMoved(movedArgs);
                if (args.Exception != null)
                {
                    throw args.Exception;
                }
                stageResult.MoveResult = movedArgs;
                stageResult.SyncProcess(true);
            }
            else
            {
                // Set before any axis starts homing, so MovedCallback can match a completion even
                // if an axis finishes during the loop below.
                this.homeResult = stageResult;

                // Every axis is homed in index order, and the per-axis list stays aligned with
                // axes, as in Move.
                foreach (IAxisBase axis in this.axes)
                {
                    // Depending on the number of positions specified, this object has no member for each axis.
                    if (axis == null)
                    {
                        asyncResults.Add(null);
                    }
                    else
                    {
                        try
                        {
                            asyncResults.Add(axis.MoveToHomeAsync(this.MovedCallback));
                        }
                        catch (Exception ex)
                        {
                            if (log.IsInfoEnabled)
                            {
                                string str = string.Format("Exception homing an axis {0}:", axis.Label);
                                log.Info(ExceptionFormatter.FormatDescription(str, ex), ex);
                            }
                            // A failed start becomes null, so it counts as finished and the home
                            // can still complete when the other axes report.
                            asyncResults.Add(null);
                        }
                    }
                }

                // If no axis started, no callback will arrive, so the home is completed here.
                bool noneStarted;
                lock (((ICollection)this.moveResults).SyncRoot)
                {
                    noneStarted = this.homeResult == stageResult && asyncResults.TrueForAll(AsyncResultIsNull);
                    if (noneStarted)
                    {
                        this.homeResult = null;
                    }
                }
                if (noneStarted)
                {
                    this.CompleteUnstarted(stageResult);
                }
            }

            return stageResult;
        }

        /// <summary>
        /// Move stage at specified velocities in each axis.
        /// </summary>
        /// <param name="velocities">vel[XYZ])</param>
        public void MoveAtVelocity(params double[] velocities)
        {
            // Only the first Math.Min(axes, velocities) axes are visited. For example, {5, NaN,
            // -2} on three axes drives axes 0 and 2 and leaves axis 1 alone. Velocity moves never
            // enter moveResults, so they neither raise Moved nor block MoveToHome.
            int velocityLength = Math.Min(this.axes.Count, velocities.Length);
            for (int i = 0; i < velocityLength; i++)
            {
                if(!Double.IsNaN(velocities[i]))
                {
                    // Called directly without a try, so an exception from one axis ends the loop
                    // and reaches the caller.
                    this.axes[i].MoveAtVelocity(velocities[i]);
                }
            }
        }

        /// <summary>
        /// Halt all stage motion.
        /// </summary>
        public void Halt()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Halt");
            }
            
            // Each axis gets a Halt call. A failure on one is logged and the loop goes on, so the
            // rest still get the call. Pending stage results are not touched here; they finish
            // only when the axes report through MovedCallback.
            foreach (IAxisBase axis in this.axes)
            {
                try
                {
                    axis.Halt();
                }
                catch(Exception ex)
                {
                    if (log.IsInfoEnabled)
                    {
                        string str = string.Format("Exception halting axis {0}:", axis.Label);
                        log.Info(ExceptionFormatter.FormatDescription(str, ex), ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the stage's current actual position.
        /// </summary>
        /// <remarks>
        /// Some axes may not have encoders, so the actual positions may be unknown.
        /// </remarks>
        /// <returns>Actual position of the axes represented by this stage.</returns>
        /// <seealso cref="StagePosition"/>
        public StagePosition GetActualStagePosition()
        {
            // Only components whose axis is homed and whose type is one of the six listed are set.
            // Others keep whatever a new StagePosition holds, and AllowAbsolutePositionBeforeHome
            // is not honored.
            int count = Math.Min(this.axes.Count, this.axisTypes.Count);
            StagePosition position = new StagePosition();
            for (int i = 0; i < count; i++)
            {
                IAxisBase axis = this.axes[i];
                if (axis.IsHomed)
                {
                    switch (this.axisTypes[i])
                    {
                        case AxisType.X:
                            position.X.SetValue(axis.ActualPosition, axis.PositionUnit);
                            break;
                        case AxisType.Y:
                            position.Y.SetValue(axis.ActualPosition, axis.PositionUnit);
                            break;
                        case AxisType.Z:
                            position.Z.SetValue(axis.ActualPosition, axis.PositionUnit);
                            break;
                        case AxisType.RX:
                            position.RX.SetValue(axis.ActualPosition, axis.PositionUnit);
                            break;
                        case AxisType.RY:
                            position.RY.SetValue(axis.ActualPosition, axis.PositionUnit);
                            break;
                        case AxisType.RZ:
                            position.RZ.SetValue(axis.ActualPosition, axis.PositionUnit);
                            break;
                    }
                }
            }
            return position;
        }

        /// <summary>
        /// Gets the stage's current commanded (reference) position.
        /// </summary>
        /// <remarks>
        /// Some axes may not have encoders, so the actual positions may be unknown.
        /// </remarks>
        /// <returns>Commanded position of the axes represented by this stage.</returns>
        /// <seealso cref="StagePosition"/>
        public StagePosition GetCommandedStagePosition()
        {
            // Same rules as GetActualStagePosition, but reads each homed axis's commanded target
            // in its own unit.
            int count = Math.Min(this.axes.Count, this.axisTypes.Count);
            StagePosition position = new StagePosition();
            for (int i = 0; i < count; i++)
            {
                IAxisBase axis = this.axes[i];
                if (axis.IsHomed)
                {
                    switch (this.axisTypes[i])
                    {
                        case AxisType.X:
                            position.X.SetValue(axis.CommandedPosition, axis.PositionUnit);
                            break;
                        case AxisType.Y:
                            position.Y.SetValue(axis.CommandedPosition, axis.PositionUnit);
                            break;
                        case AxisType.Z:
                            position.Z.SetValue(axis.CommandedPosition, axis.PositionUnit);
                            break;
                        case AxisType.RX:
                            position.RX.SetValue(axis.CommandedPosition, axis.PositionUnit);
                            break;
                        case AxisType.RY:
                            position.RY.SetValue(axis.CommandedPosition, axis.PositionUnit);
                            break;
                        case AxisType.RZ:
                            position.RZ.SetValue(axis.CommandedPosition, axis.PositionUnit);
                            break;
                    }
                }
            }
            return position;
        }

        /// <summary>
        /// Raised by Move before any axis starts. Setting Cancel stops the move, and an attached
        /// Exception is rethrown to Move's caller.
        /// </summary>
        public event EventHandler<MovingToPositionEventArgs> MovingToPosition;

        /// <summary>
        /// Virtual so a derived stage can act before, after or in place of the handlers.
        /// </summary>
        protected virtual void OnMovingToPosition(MovingToPositionEventArgs e)
        {
            if (this.MovingToPosition != null)
            {
                MovingToPosition(this, e);
            }
        }

        /// <summary>
        /// Raised by MoveToHome before any axis starts homing, with the same cancel and exception
        /// handling as MovingToPosition.
        /// </summary>
        public event EventHandler<MovingToHomeEventArgs> MovingToHome;

        protected virtual void OnMovingToHome(MovingToHomeEventArgs e)
        {
            if (this.MovingToHome != null)
            {
                MovingToHome(this, e);
            }
        }

        /// <summary>
        /// Completes a move or home that no axis started, since no axis callback will arrive for it.
        /// </summary>
        private void CompleteUnstarted(StageAsyncResult stageResult)
        {
            MovedEventArgs movedArgs = new MovedEventArgs(this.SafeGetCommandedPositions(false).AsArray(), GetPositionUnits(), false, true);
            stageResult.MoveResult = movedArgs;
            stageResult.SyncProcess(true);
            this.OnMoved(movedArgs);
        }

        /// <summary>
        /// Raised once for each completed stage result, and also for cancelled moves and homes.
        /// </summary>
        public event EventHandler<MovedEventArgs> Moved;

        protected virtual void OnMoved(MovedEventArgs e)
        {
            if (this.Moved != null)
            {
                Moved(this, e);
            }
        }

        #region private helper methods

        /// <summary>
        /// Returns all of the position units
        /// </summary>
        /// <returns>An array of the units</returns>
        protected Unit[] GetPositionUnits()
        {
            // Units for every axis, in index order.
            return this.GetPositionUnits(this.axes.Count);
        }

        /// <summary>
        /// Returns a portion of all of the position units
        /// </summary>
        /// <param name="count">Number of the first position units to return.</param>
        /// <returns>An array of the units</returns>
        protected Unit[] GetPositionUnits(int count)
        {
            // The count is clamped to the number of axes. For example, count 5 on a three-axis
            // stage gives three units, and count 0 gives an empty array.
            count = Math.Min(count, this.axes.Count);
            Unit[] units = new Unit[count];
            for (int i = 0; i < units.Length; i++)
            {
                units[i] = this.axes[i].PositionUnit;
            }
            return units;
        }

        #endregion

        #region private async helper methods

        /// <summary>
        /// Runs for each axis completion. It matches the axis result to its stage result and list
        /// index, records the outcome and nulls that entry. Once all entries are null, it finishes
        /// the home and queued moves and raises Moved.
        /// </summary>
        private void MovedCallback(IAsyncResult ar)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Enter axis Moved async callback");
            }

            // The axis must report with a StageAsyncResult whose MoveResult holds its outcome; any
            // other result is logged and dropped.
            StageAsyncResult asyncResult = ar as StageAsyncResult;
            if (asyncResult == null)
            {
                if (log.IsWarnEnabled)
                {
                    log.WarnFormat("Moved async callback parameter is not a {0}", typeof(StageAsyncResult));
                }
                return;
            }

            StageAsyncResult moveRes;
            List<IAsyncResult> axisRes;
            // The index is the entry's position in its per-axis list, which Move and MoveToHome
            // keep equal to the axis index.
            int index = this.FindMatchingIAsyncResult(ar, out moveRes, out axisRes);
            if (index < 0)
            {
                if (log.IsWarnEnabled)
                {
                    log.Warn("Received an Moved async callback, but could not find the matching axis");
                }
                return;
            }

            if (moveRes == null || axisRes == null)
            {
                if (log.IsWarnEnabled)
                {
                    log.WarnFormat("Found async callback, but there is no move result and/or axis result list - Index {0};", index);
                }
                return;
            }

            // The index must still point at a real axis, because that axis is the key under which
            // the outcome is stored.
            if (index >= this.axes.Count || this.axes[index] == null)
            {
                if (log.IsWarnEnabled)
                {
                    log.WarnFormat("Found async callback, but there is no axis - Index {0};", index);
                }
                return;
            }

            IAxisBase axis = this.axes[index];
            log.DebugFormat("Found async callback - Index {0}; Axis: {1}", index, axis.Label);

            bool finished;
            StageAsyncResult home = null;
            lock (((ICollection)this.moveResults).SyncRoot)
            {
                // save the move result
                moveRes.AddMoveResult(axis, asyncResult.MoveResult);

                // remove the async result from the list
                axisRes[index] = null;
                finished = axisRes.TrueForAll(AsyncResultIsNull);
                if (finished)
                {
                    home = this.homeResult;
                    this.homeResult = null;
                }
            }

            // move onto the next axis to move
            if (!finished)
            {
                // Some axis is still pending, so nothing more happens until the last axis reports.
                return;
            }

            // the move is finished, convert the move result back into a move event args
            MovedEventArgs args = this.StageAsyncResultToMovedEventArgs(moveRes);
            // Counts how many times Moved is raised below.
            int count = 0;

            // in the case of a home, make sure to communicate the finish homing to the caller
            if (home != null)
            {
                // The home is completed with the combined args; homeResult was cleared above,
                // which lets Move and MoveToHome start new work.
                home.MoveResult = args;
                home.SyncProcess(false);
                count = 1;
            }

            // remove the completed move and determind the number of moves completed
            lock (((ICollection)this.moveResults).SyncRoot)
            {
                if (this.moveResults.Count > 0)
                {
                    // Every queued move up to and including the one just finished is completed
                    // with these same args, oldest first. For example, if it sits at index 2,
                    // count is 3 and the three head results are completed and removed.
                    count = this.moveResults.IndexOf(moveRes) + 1;

                    // remove all the moves completed
                    for (int i = 0; i < count; i++)
                    {
                        // Always index 0, since each pass removes the head.
                        this.moveResults[0].MoveResult = args;
                        this.moveResults[0].SyncProcess(false);
                        this.moveResults.RemoveAt(0);
                    }
                }
            }

            // call the respective callbacks and allow the calling object to finish its processing
            for (int i = 0; i < count; i++)
            {
                // Raised outside the lock, once per completed stage result, each time with the
                // same args.
                this.OnMoved(args);
            }
        }

        /// <summary>
        /// Attempts to find the async state information given the <paramref name="ar"/> parameter.
        /// <para> If necessary, can get a hold of the move result and the list of async results for each axis.</para>
        /// </summary>
        /// <param name="ar">The async result for one axis to look for.</param>
        /// <param name="moveResult">The move result, so caller can update axis result.</param>
        /// <param name="axisResults">The list of axis results for the given axis.</param>
        /// <returns>The index of the axis result or -1 if not found in the results.</returns>
        private int FindMatchingIAsyncResult(IAsyncResult ar, out StageAsyncResult moveResult, out List<IAsyncResult> axisResults)
        {
            // -1 means no list contains ar.
            int index = -1;

            // default values if we can't find a StageAsyncResult
            moveResult = null;
            axisResults = null;

            // check the home result
            if (this.homeResult != null)
            {
                // The home result is searched first. Its AsyncState holds the per-axis list built
                // in MoveToHome.
                moveResult = this.homeResult;
                axisResults = moveResult.AsyncState as List<IAsyncResult>;
                if (axisResults != null)
                {
                    index = axisResults.IndexOf(ar);
                }
            }

            // determine if this move is part of any programmed move
            // or if this is a home result
            lock (((ICollection)this.moveResults).SyncRoot)
            {
                // if we haven't already found the result, continue looking
                if (index < 0 && this.moveResults.Count > 0)
                {
                    // attempt to find the move result
                    for (int j = 0; j < this.moveResults.Count && index < 0; j++)
                    {
                        // Queued moves are searched oldest first, and the loop stops at the first
                        // list that contains ar.
                        moveResult = this.moveResults[j];
                        axisResults = moveResult.AsyncState as List<IAsyncResult>;
                        if (axisResults != null)
                        {
                            index = axisResults.IndexOf(ar);
                        }
                    }
                }
            }

            // no match found
            if (index < 0)
            {
                // On a miss both outputs are reset, since the loop leaves them set to the last
                // entry it inspected.
                moveResult = null;
                axisResults = null;
            }

            return index;
        }

        /// <summary>
        /// Predicate used by the FindMatchingIAsyncResult() to check if an async result
        /// has been removed from the list by assigning it to null.
        /// </summary>
        /// <param name="ar">The async result to match.</param>
        /// <returns>True if the async result is null; false otherwise.</returns>
        private static bool AsyncResultIsNull(IAsyncResult ar)
        {
            // Used with TrueForAll in MovedCallback. A null entry marks an axis that has finished
            // or never started.
            return ar == null;
        }

        /// <summary>
        /// Converts a stage async result into the necessary data structure for
        /// calling the move event's callbacks.
        /// </summary>
        /// <param name="stageResult">The stage async result.</param>
        /// <returns>The data structure needed by the callbacks.</returns>
        private MovedEventArgs StageAsyncResultToMovedEventArgs(StageAsyncResult stageResult)
        {
            if (stageResult == null)
            {
                // A null stage result yields a single NaN position with Unit.NoUnits.
                return new MovedEventArgs(double.NaN, Unit.NoUnits);
            }

            // One slot per axis, however many axes were moved. An axis with no recorded result
            // gets NaN and Unit.NoUnits; for example, axis 2 in a two-position move on three axes.
            int posCount = this.axes.Count;
            double[] positions = new double[posCount];
            Unit[] units = new Unit[posCount];
            bool hasAnyAxisErrors = false;
            bool hasAnyAxisAborted = false;

            // recover all information on the move
            for (int i = 0; i < posCount; i++)
            {
                IAxisBase axis = this.axes[i];
                if (stageResult.AxisMoveResults.ContainsKey(axis))
                {
                    MovedEventArgs axisRes = stageResult.AxisMoveResults[axis];
                    positions[i] = axisRes.Position;
                    units[i] = axisRes.Unit;
                    // Errors and aborts are ORed across axes, so a single failing or aborted axis
                    // marks the whole move.
                    hasAnyAxisErrors = hasAnyAxisErrors || axisRes.HasError;
                    hasAnyAxisAborted = hasAnyAxisAborted || axisRes.MoveAborted;
                }
                else
                {
                    positions[i] = double.NaN;
                    units[i] = Unit.NoUnits;
                }
            }

            return new MovedEventArgs(positions, units, hasAnyAxisAborted, hasAnyAxisErrors);
        }

        #endregion
    }
}
