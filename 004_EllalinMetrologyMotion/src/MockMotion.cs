/*
 * Simulates a multi-axis stage over a collection of axes. Each homing or move is started on the
 * axes themselves, and the stage gathers their per-axis Moved notifications into one combined
 * Moved event and completes the pending async results. Move and MoveToHome first register a
 * StageAsyncResult and raise a cancellable MovingToPosition or MovingToHome event. They then
 * either record which axes are moving and start them, or, when cancelled, raise Moved and complete
 * the result synchronously. OnAxisMoved clears each finished axis from movingAxes and, when none
 * remain, publishes the collected positions and resets the per-move state. StagePosition moves map
 * each axis through AxisTypes and convert the coordinate into that axis's position unit.
 */
namespace Ellalin.Metrology.Motion
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Globalization;
	using Ellalin.Metrology.Common;
	using Ellalin.Metrology.Common.Collections;
	using Ellalin.Metrology.Analysis.Interop;
	using Ellalin.Metrology.Motion.Interfaces;


	/// <summary>
	/// Class that implements <see cref="IMotion"/> for testing purpose.
	/// </summary>
	public class MockMotion : IMotion, ICloneable, IDisposable
	{
		#region Object-level Variables

		/// <summary>
		/// Set once by Dispose(bool), so repeated Dispose calls, or the finalizer after an explicit
		/// dispose, do nothing further.
		/// </summary>
		private bool isDisposed;
		/// <summary>
		/// The constructor's handlers keep every axis in this collection subscribed to OnAxisMoved,
		/// so the subscription follows insert, remove, replace and clear.
		/// </summary>
		private readonly AxisBaseCollection axes = new AxisBaseCollection();
		/// <summary>
		/// Slot i holds the axis still expected to report for index i, or null once it has reported
		/// or was not commanded. A null array means no move is in progress, and OnAxisMoved ignores
		/// events then.
		/// </summary>
		private IAxisBase[] movingAxes = null;
		/// <summary>
		/// Held while movingAxes is filled and the axis moves are started, so both happen as one
		/// step.
		/// </summary>
		private readonly object movingAxesLock = new object();
		/// <summary>
		/// Positions reported by finished axes, indexed like movingAxes. Allocated when a move
		/// starts and set back to null after the combined Moved event.
		/// </summary>
		private double[] afterMovePositions = null;
		/// <summary>
		/// Units matching afterMovePositions slot by slot.
		/// </summary>
		private Unit[] afterMoveUnits = null;
		/// <summary>
		/// Sticky flag: once any axis reports an abort during the current move, it stays true until
		/// the combined Moved event is raised.
		/// </summary>
		private bool afterMoveAborted = false;
		/// <summary>
		/// Sticky flag like afterMoveAborted, but for axis errors.
		/// </summary>
		private bool afterMoveError = false;
		/// <summary>
		/// Guards asyncResults, which is touched both by the calling thread and by axis Moved
		/// handlers.
		/// </summary>
		private readonly object asyncLockObject = new object();
		/// <summary>
		/// Async results waiting for the current move. The list is created lazily on the first add
		/// and emptied once every moving axis has reported.
		/// </summary>
		private List<StageAsyncResult> asyncResults;

		#endregion //Object-level Variables

		#region Init.
		/// <summary>
		/// Initializes a new instance of the <see cref="MockMotion"/> class.
		/// </summary>
		public MockMotion()
		{
			//Collection event
			this.axes.Clearing += (c, e) =>
			{
				// Clearing is handled before the items are removed, so this loop still sees every
				// axis and unsubscribes it.
				foreach (var axis in this.axes)
				{
					axis.Moved -= this.OnAxisMoved;
				}
			};

			this.axes.Inserted += (sender, e) =>
			{
				// Only IAxisBase values are hooked; any other value in the event args is ignored.
				if (e.Value is IAxisBase target)
				{
					target.Moved += this.OnAxisMoved;
				}
			};
			this.axes.Removed += (sender, e) =>
			{
				if (e.Value is IAxisBase target)
				{
					target.Moved -= this.OnAxisMoved;
				}
			};
			this.axes.Replaced += (sender, e) =>
			{
				// The old axis is unhooked before the new one is hooked, so a replaced axis no
				// longer feeds move completions into this stage.
				if (e.OldValue is IAxisBase oldTarget)
				{
					oldTarget.Moved -= this.OnAxisMoved;
				}

				if (e.NewValue is IAxisBase newTarget)
				{
					newTarget.Moved += this.OnAxisMoved;
				}
			};

			//Init.
			this.movingAxes = null;
			this.afterMovePositions = null;
			this.afterMoveUnits = null;

			// A stage built this way has no axes and no axis types; the other constructors replace
			// this collection.
			this.AxisTypes = new Collection<AxisType>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MockMotion"/> class.
		/// </summary>
		/// <param name="axes">The axes.</param>
		/// <exception cref="System.ArgumentNullException">axes is a null reference.</exception>
		public MockMotion(AxisBaseCollection axes)
			: this()
		{
			if (axes == null)
			{
				throw new ArgumentNullException(nameof(axes));
			}

			// Copies the given axes into this stage's own collection, starting at index 0.
			axes.CopyTo(this.axes, 0);

			// AxisTypes is indexed in step with axes. Move(StagePosition) and the
			// Get...StagePosition methods read AxisTypes[i] for each axis, so it needs an entry
			// for every axis.
			this.AxisTypes = new Collection<AxisType>();

			// In this mockup, we don't know one axis is for X, Y or Z. So every axis gets the default axis type.
			for (int i = 0; i < this.axes.Count; i++)
			{
				this.AxisTypes.Add(default(AxisType));
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MockMotion"/> class.
		/// </summary>
		/// <param name="axes">The axes.</param>
		/// <param name="axisTypes">The axis types.</param>
		/// <exception cref="System.ArgumentNullException">axes is a null reference.</exception>
		/// <exception cref="System.ArgumentNullException">axisTypes is a null reference.</exception>
		/// <exception cref="System.ArgumentException">axes and axisTypes sizes are different.</exception>
		public MockMotion(AxisBaseCollection axes, AxisType[] axisTypes)
			: this()
		{
			if (axes == null)
			{
				throw new ArgumentNullException(nameof(axes));
			}

			if (axisTypes == null)
			{
				throw new ArgumentNullException(nameof(axisTypes));
			}

			// Equal lengths keep AxisTypes[i] paired with axes[i]; for example, a three-axis
			// collection needs exactly three types.
			if (axisTypes.Length != axes.Count)
			{
				throw new ArgumentException("'axes' and 'axisTypes' sizes are different");
			}

			axes.CopyTo(this.axes, 0);

			this.AxisTypes = new Collection<AxisType>();

			for (int i = 0; i < axisTypes.Length; i++)
			{
				this.AxisTypes.Add(axisTypes[i]);
			}
		}
		#endregion //Init.

		#region Finalize

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the
		/// <see cref="MockMotion"/> is reclaimed by garbage collection.
		/// </summary>
		~MockMotion()
		{
			// Do not re-create Dispose clean-up code here.
			// Calling Dispose(false) is optimal in terms of
			// readability and maintainability.
			this.Dispose(false);
		}

		#endregion //Finalize

		#region IStage Members

		/// <summary>
		/// Gets the axes.
		/// </summary>
		/// <value>The axes.</value>
		public AxisBaseCollection Axes => this.axes;

		/// <summary>
		/// Gets the is homed.
		/// </summary>
		/// <value>The is homed.</value>
		public BitArray IsHomed
		{
			get
			{
				// Bit i mirrors axes[i].IsHomed; a stage with no axes gives a zero-length array.
				BitArray isHomed = new BitArray(this.axes.Count);
				for (int i = 0; i < isHomed.Length; i++)
				{
					isHomed[i] = this.axes[i].IsHomed;
				}
				return isHomed;
			}
		}
		/// <summary>
		/// Gets the actual positions.
		/// </summary>
		/// <value>The actual positions.</value>
		/// <exception cref="MotionNoAxisException"></exception>
		/// <exception cref="MotionAxisNotHomedException"></exception>
		public DoubleCollection ActualPositions => this.SafeGetActualPositions(true);

		/// <summary>
		/// Gets the commanded positions.
		/// </summary>
		/// <value>The commanded positions.</value>
		/// <exception cref="MotionNoAxisException"></exception>
		/// <exception cref="MotionAxisNotHomedException"></exception>
		public DoubleCollection CommandedPositions => this.SafeGetCommandedPositions(true);

		/// <summary>
		/// Gets the axis types.
		/// </summary>
		/// <value>The axis types.</value>
        public Collection<AxisType> AxisTypes { get; private set; }

		/// <summary>
		/// Safely gets the actual positions.
		/// </summary>
		/// <param name="throwExceptions">if set to <c>true</c> [throw exceptions].</param>
		/// <returns>Actual positions</returns>
		/// <exception cref="MotionNoAxisException"></exception>
		/// <exception cref="MotionAxisNotHomedException">The axis is not homed.</exception>
		public DoubleCollection SafeGetActualPositions(bool throwExceptions)
		{
			DoubleCollection positions = new DoubleCollection();

			// With no axes and throwExceptions false, an empty collection is returned.
			if (this.axes.Count == 0)
			{
				if (throwExceptions)
				{
					throw new MotionNoAxisException();
				}
			}
			else
			{
				for (int i = 0; i < this.axes.Count; i++)
				{
					// An axis that is neither homed nor allowed to report absolute position before
					// homing gives NaN when exceptions are off, so the result keeps one entry per
					// axis. For example, homed, unhomed and homed axes yield [p0, NaN, p2].
					if (this.axes[i].IsHomed || this.axes[i].AllowAbsolutePositionBeforeHome)
					{
						positions.Add(this.axes[i].ActualPosition);
					}
					else
					{
						// With throwExceptions true, the first unhomed axis ends the call, and no
						// partial list is returned.
						if (throwExceptions)
						{
							string msg = string.Format(
								"Axis ID: {0} is not homed",
								this.axes[i].DeviceId.ToString(CultureInfo.CurrentCulture));
							throw new MotionAxisNotHomedException(msg);
						}

						positions.Add(double.NaN);
					}
				}
			}

			return positions;
		}

		/// <summary>
		/// Safely gets the commanded positions.
		/// </summary>
		/// <param name="throwExceptions">if set to <c>true</c> [throw exceptions].</param>
		/// <returns></returns>
		/// <exception cref="MotionNoAxisException"></exception>
		/// <exception cref="MotionAxisNotHomedException">The axis is not homed.</exception>
		public DoubleCollection SafeGetCommandedPositions(bool throwExceptions)
		{
			// Follows the same rules as SafeGetActualPositions, but reads each axis's
			// CommandedPosition.
			DoubleCollection positions = new DoubleCollection();

			if (this.axes.Count == 0)
			{
				if (throwExceptions)
				{
					throw new MotionNoAxisException();
				}
			}
			else
			{
				for (int i = 0; i < this.axes.Count; i++)
				{
					if (this.axes[i].IsHomed || this.axes[i].AllowAbsolutePositionBeforeHome)
					{
						positions.Add(this.axes[i].CommandedPosition);
					}
					else
					{
						if (throwExceptions)
						{
							string msg = string.Format(
								"Axis ID: {0} is not homed",
								this.axes[i].DeviceId.ToString(CultureInfo.CurrentCulture));
							throw new MotionAxisNotHomedException(msg);
						}

						positions.Add(double.NaN);
					}
				}
			}

			return positions;
		}

		/// <summary>
		/// Clone this instance.
		/// </summary>
		/// <returns>Clone Object.</returns>
		public IMotion Clone()
		{
			// Builds a new stage from this stage's axes through the one-argument constructor, then
			// gives the clone a copy of this stage's AxisTypes.
			MockMotion instanceStage = new MockMotion(this.axes);
			instanceStage.AxisTypes = new Collection<AxisType>(new List<AxisType>(this.AxisTypes));
			return instanceStage;
		}

		/// <summary>
		/// Moves to home.
		/// </summary>
		/// <returns>Result.</returns>
		public IAsyncResult MoveToHome()
		{
			return this.MoveToHome(null);
		}

		/// <summary>
		/// Moves to home.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <returns>The async result.</returns>
		/// <exception cref="MotionMoveCanceledException">Move to home was canceled. Can be ignored (don't warn user, don't stop sequence) unless your accounting code needs to know. Generated by SafeEndMoveToHome.</exception>
		/// <exception cref="MotionMoveException">MotionAbortedException; MotionErrorException; MotionTimeExpiredException; Any of these generated by SafeEndMove. MotionCanceledException; Generated by SafeEndMoveToHome. </exception>
		public IAsyncResult MoveToHome(AsyncCallback callback)
		{
			// The async result is registered before the MovingToHome event is raised, so both
			// OnAxisMoved and the synchronous path find it in asyncResults.
			StageAsyncResult asyncResult = new StageAsyncResult(callback, this);

			foreach (IAxisBase axis in this.axes)
			{
				// Every axis is registered with a null result; UpdateAsyncMoveResult later fills
				// in that axis's MovedEventArgs.
				asyncResult.AddMoveResult(axis, null);
			}

			this.AddAsyncMoveResult(asyncResult);

			MovingToHomeEventArgs e = new MovingToHomeEventArgs();
			this.OnMovingToHome(e);

			// Homing starts only if no handler cancelled and there is at least one axis. With zero
			// axes, the else branch completes at once with empty arrays.
			if (e.Cancel == false && this.axes.Count > 0)
			{
				this.afterMoveAborted = false;
				this.afterMoveError = false;
				// Fresh arrays sized to the axis count receive each axis's final position and unit
				// in OnAxisMoved.
				this.afterMovePositions = new double[this.axes.Count];
				this.afterMoveUnits = new Unit[this.axes.Count];

				lock (this.movingAxesLock)
				{
					// movingAxes is filled completely before any axis is started. An
					// early-finishing axis therefore sees all the others still listed and cannot
					// trigger the combined event too soon.
					this.movingAxes = new IAxisBase[this.axes.Count];
					for (int i = 0; i < this.axes.Count; i++)
					{
						this.movingAxes[i] = this.axes[i];
					}

					for (int i = 0; i < this.axes.Count; i++)
					{
						this.axes[i].MoveToHomeAsync();
					}
				}
			}
			else
			{
				// When cancelled or empty, reports the current commanded position of homed axes
				// and NaN for unhomed ones, then raises Moved and completes the result
				// synchronously.
				int len = this.axes.Count;
				double[] positions = new double[len];
				Unit[] units = new Unit[len];
				for (int i = 0; i != len; i++)
				{
					IAxisBase axis = this.axes[i];
					positions[i] = axis.IsHomed ? axis.CommandedPosition : double.NaN;
					units[i] = axis.PositionUnit;
				}
				lock (this.asyncLockObject)
				{
					this.asyncResults.Remove(asyncResult);
				}
				MovedEventArgs moveResult = new MovedEventArgs(positions, units, e.Cancel, false);
				this.OnMoved(moveResult);

				asyncResult.MoveResult = moveResult;
				asyncResult.SyncProcess(true);

				// An exception that a handler set on the event args is thrown to the caller, but
				// only after Moved has been raised and the async result completed.
				if (e.Exception != null)
				{
					throw e.Exception;
				}
			}

			return asyncResult;
		}

		/// <summary>
		/// Moves at velocity.
		/// </summary>
		/// <param name="velocities">The velocities.</param>
		public void MoveAtVelocity(params double[] velocities)
		{
		}

		/// <summary>
		/// Halts the movement of this motion.
		/// </summary>
		public void Halt()
		{
			// Halts each axis in collection order. movingAxes and the pending results are left
			// untouched here, for OnAxisMoved to settle.
			foreach (IAxisBase axis in this.axes)
			{
				axis.Halt();
			}
		}

		/// <summary>
		/// Moves the to the specified positions.
		/// </summary>
		/// <param name="positions">Position to move.</param>
		/// <returns>The async result.</returns>
		/// <exception cref="MotionMoveCanceledException">Move to position was canceled. Can be ignored (don't warn user, don't stop sequence) unless your accounting code needs to know. Generated by SafeEndMoveToPosition.</exception>
		/// <exception cref="MotionMoveException">MotionAbortedException; MotionErrorException; MotionTimeExpiredException; Any of these generated by SafeEndMove. MotionCanceledException; Generated by SafeEndMoveToPosition.</exception>
		/// <exception cref="MotionAxisNotHomedException">The axes not homed. Should be checked by the presenter before calling.</exception>
		/// <exception cref="MotionBusyException">Configuration change rejected because at least one stage is busy. System may have crashed.</exception>
		/// <exception cref="MotionCommunicationException">There has been some sort or communication error. The underlying stage may require repair</exception>
		public IAsyncResult Move(params double[] positions)
		{
			return this.Move(null, positions);
		}

		/// <summary>
		/// Moves to position.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <param name="positions">The positions.</param>
		/// <returns>The async result.</returns>
		/// <exception cref="MotionMoveCanceledException">Move to position was canceled. Can be ignored (don't warn user, don't stop sequence) unless your accounting code needs to know. Generated by SafeEndMoveToPosition.</exception>
		/// <exception cref="MotionMoveException">MotionAbortedException; MotionErrorException; MotionTimeExpiredException; Any of these generated by SafeEndMove. MotionCanceledException; Generated by SafeEndMoveToPosition.</exception>
		/// <exception cref="MotionAxisNotHomedException">The axes not homed. Should be checked by the presenter before calling</exception>
		/// <exception cref="MotionBusyException">Configuration change rejected because at least one stage is busy. System may have crashed.</exception>
		/// <exception cref="MotionCommunicationException">There has been some sort or communication error. The underlying stage may require repair</exception>
		public IAsyncResult Move(AsyncCallback callback, params double[] positions)
		{
			StageAsyncResult asyncResult = new StageAsyncResult(callback, this);

			// NaN marks an axis to leave in place, and positions[i] pairs with axes[i]. Only axes
			// with a real target are registered; for example, [1.5, NaN, 3] registers axes 0 and
			// 2.
			for (int i = 0; i < positions.Length; i++)
			{
				if (double.IsNaN(positions[i]) == false)
				{
					asyncResult.AddMoveResult(this.axes[i], null);
				}
			}
			this.AddAsyncMoveResult(asyncResult);

			int count = positions.Length;
			Unit[] units = new Unit[count];
			// Units are taken from the axes' current position units, so the positions are treated
			// as already being in each axis's own unit.
			for (int i = 0; i != count; i++)
			{
				units[i] = this.axes[i].PositionUnit;
			}

			MovingToPositionEventArgs e = new MovingToPositionEventArgs(positions, units);
			this.OnMovingToPosition(e);

			if (e.Cancel == false)
			{
				// Resets the per-move state, with the arrays sized to positions.Length so they
				// index like the positions.
				this.afterMoveAborted = false;
				this.afterMoveError = false;
				this.afterMovePositions = new double[positions.Length];
				this.afterMoveUnits = new Unit[positions.Length];

				lock (this.movingAxesLock)
				{
					// Slots for NaN positions stay null, so OnAxisMoved counts only commanded axes
					// as pending. For example, [1.5, NaN, 3] leaves slot 1 null and waits for axes
					// 0 and 2.
					this.movingAxes = new IAxisBase[positions.Length];

					for (int i = 0; i < positions.Length; i++)
					{
						if (double.IsNaN(positions[i]) == false)
						{
							this.movingAxes[i] = this.axes[i];
						}
					}

					// Moves start only after movingAxes is complete and under the same lock, for
					// the same reason as in MoveToHome.
					for (int i = 0; i < positions.Length; i++)
					{
						if (double.IsNaN(positions[i]) == false)
						{
							this.axes[i].MoveAsync(positions[i]);
						}
					}
				}
			}
			else
			{
				// The cancelled branch reports the requested positions, not the current ones,
				// through Moved and a synchronous completion.
				lock (this.asyncLockObject)
				{
					this.asyncResults.Remove(asyncResult);
				}
				MovedEventArgs moveResult = new MovedEventArgs(positions, units, e.Cancel, false);
				this.OnMoved(moveResult);

				asyncResult.MoveResult = moveResult;
				asyncResult.SyncProcess(true);

				//Since the user can't get EndMove function, we need to report Exception here.
				if (e.Exception != null)
				{
					throw e.Exception;
				}
			}
			return asyncResult;
		}

		/// <summary>
		/// Moves the specified position.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <returns>The async result.</returns>
		/// <exception cref="System.ArgumentNullException">position is a null reference.</exception>
		/// <exception cref="MotionMoveCanceledException">Move to position was canceled. Can be ignored (don't warn user, don't stop sequence) unless your accounting code needs to know. Generated by SafeEndMoveToPosition.</exception>
		/// <exception cref="MotionMoveException">MotionAbortedException; MotionErrorException; MotionTimeExpiredException; Any of these generated by SafeEndMove. MotionCanceledException; Generated by SafeEndMoveToPosition. </exception>
		/// <exception cref="MotionAxisNotHomedException">The axes not homed. Should be checked by the presenter before calling.</exception>
		/// <exception cref="MotionBusyException">Configuration change rejected because at least one stage is busy. System may have crashed.</exception>
		/// <exception cref="MotionCommunicationException">There has been some sort or communication error. The underlying stage may require repair</exception>
		public IAsyncResult Move(StagePosition position)
		{
			return this.Move(position, null);
		}

		/// <summary>
		/// Moves to the specified callback.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="callback">The callback.</param>
		/// <returns>The async result.</returns>
		/// <exception cref="System.ArgumentNullException">position is a null reference.</exception>
		/// <exception cref="MotionMoveCanceledException">Move to position was canceled. Can be ignored (don't warn user, don't stop sequence) unless your accounting code needs to know. Generated by SafeEndMoveToPosition.</exception>
		/// <exception cref="MotionMoveException">MotionAbortedException; MotionErrorException; MotionTimeExpiredException; Any of these generated by SafeEndMove. MotionCanceledException; Generated by SafeEndMoveToPosition.</exception>
		/// <exception cref="MotionAxisNotHomedException">The axes not homed. Should be checked by the presenter before calling.</exception>
		/// <exception cref="MotionBusyException">Configuration change rejected because at least one stage is busy. System may have crashed.</exception>
		/// <exception cref="MotionCommunicationException">There has been some sort or communication error. The underlying stage may require repair</exception>
		public IAsyncResult Move(StagePosition position, AsyncCallback callback)
		{
			if (position == null)
			{
				throw new ArgumentNullException(nameof(position));
			}

			// Holds one location per axis. An axis whose AxisType is not X, Y, Z, RX, RY or RZ, or
			// whose StagePosition coordinate is null, gets NaN and is not moved.
			double[] locations = new double[this.axes.Count];
			for (int i = 0; i < this.axes.Count; i++)
			{
				UnitNumberWithEvents currentPosition = null;
				switch (this.AxisTypes[i])
				{
					case AxisType.X:
						currentPosition = position.X;
						break;

					case AxisType.Y:
						currentPosition = position.Y;
						break;

					case AxisType.Z:
						currentPosition = position.Z;
						break;

					case AxisType.RX:
						currentPosition = position.RX;
						break;

					case AxisType.RY:
						currentPosition = position.RY;
						break;

					case AxisType.RZ:
						currentPosition = position.RZ;
						break;
				}

				if (currentPosition == null)
				{
					locations[i] = double.NaN;
				}
				else
				{
					// Converts the coordinate's value from its own unit to the axis's PositionUnit
					// through the axis's converter, so Move(callback, locations) receives values
					// in axis units.
					locations[i] = Convert(
						this.axes[i].PositionConverter,
						currentPosition.GetValue(),
						currentPosition.Unit,
						this.axes[i].PositionUnit);
				}
			}

			return this.Move(callback, locations);
		}

		/// <summary>
		/// Gets the actual stage position.
		/// </summary>
		/// <returns>The stage position</returns>
		/// <exception cref="MotionNoAxisException">IStage has no axis.</exception>
		/// <exception cref="MotionAxisNotHomedException">The axes not homed.</exception>
		public StagePosition GetActualStagePosition()
		{
			// Starts from a new StagePosition and fills only the coordinates that some axis maps
			// to. Unmapped coordinates, and those of unhomed axes, keep whatever the new
			// StagePosition holds.
			StagePosition rtnPosition = new StagePosition();
			for (int i = 0; i < this.axes.Count; i++)
			{
				UnitNumberWithEvents currentPosition = null;
				switch (this.AxisTypes[i])
				{
					case AxisType.X:
						currentPosition = rtnPosition.X;
						break;

					case AxisType.Y:
						currentPosition = rtnPosition.Y;
						break;

					case AxisType.Z:
						currentPosition = rtnPosition.Z;
						break;

					case AxisType.RX:
						currentPosition = rtnPosition.RX;
						break;

					case AxisType.RY:
						currentPosition = rtnPosition.RY;
						break;

					case AxisType.RZ:
						currentPosition = rtnPosition.RZ;
						break;
				}

				if (currentPosition != null)
				{
					IAxisBase axis = this.axes[i];
					if (axis.IsHomed)
					{
						// The axis converts its actual position into the unit already set on the
						// StagePosition coordinate, so the result keeps StagePosition's units
						// rather than the axes' units.
						currentPosition.SetValue(axis.GetActualPositionInUnit(currentPosition.Unit));
					}
				}
			}
			return rtnPosition;
		}

		/// <summary>
		/// Gets the commanded stage position.
		/// </summary>
		/// <returns>The stage position</returns>
		/// <exception cref="MotionNoAxisException">IStage has no axis.</exception>
		/// <exception cref="MotionAxisNotHomedException">The axes not homed.</exception>
		public StagePosition GetCommandedStagePosition()
		{
			// Uses the same axis-to-coordinate mapping as GetActualStagePosition, but with
			// commanded positions.
			StagePosition rtnPosition = new StagePosition();
			for (int i = 0; i < this.axes.Count; i++)
			{
				UnitNumberWithEvents currentPosition = null;
				switch (this.AxisTypes[i])
				{
					case AxisType.X:
						currentPosition = rtnPosition.X;
						break;

					case AxisType.Y:
						currentPosition = rtnPosition.Y;
						break;

					case AxisType.Z:
						currentPosition = rtnPosition.Z;
						break;

					case AxisType.RX:
						currentPosition = rtnPosition.RX;
						break;

					case AxisType.RY:
						currentPosition = rtnPosition.RY;
						break;

					case AxisType.RZ:
						currentPosition = rtnPosition.RZ;
						break;
				}

				if (currentPosition != null)
				{
					IAxisBase axis = this.axes[i];
					if (axis.IsHomed)
					{
						currentPosition.SetValue(axis.GetCommandedPositionInUnit(currentPosition.Unit));
					}
				}
			}
			return rtnPosition;
		}

		/// <summary>
		/// The event of moving to a position.
		/// </summary>
		public event EventHandler<MovingToPositionEventArgs> MovingToPosition;

		/// <summary>
		/// The event of moving to home.
		/// </summary>
		public event EventHandler<MovingToHomeEventArgs> MovingToHome;

		/// <summary>
		/// The event of moved event.
		/// </summary>
		public event EventHandler<MovedEventArgs> Moved;

		#endregion //IStage Members

		#region IDisposable Members

		/// <summary>
		/// Releases unmanaged and (optionally) managed resources
		/// </summary>
		public void Dispose()
		{
			// Do not change this code. Put cleanup code in Dispose(bool disposing) below.
			this.Dispose(true);
			// Dispose(true) has already done all the cleanup, so the finalizer does not need to
			// run.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposeOfManagedResources">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposeOfManagedResources)
		{
			// A second or later call returns at once.
			if (this.isDisposed)
			{
				return;
			}

			// If disposing equals true, dispose all managed and unmanaged resources.
			if (disposeOfManagedResources)
			{
				// Dispose managed resources.
				foreach (IAxisBase axis in this.axes)
				{
					// Each axis is unhooked here and again by the Clearing handler when Clear
					// runs; removing a handler that is no longer subscribed has no effect.
					axis.Moved -= this.OnAxisMoved;
				}
				this.axes.Clear();
			}

			// Release unmanaged resources. If disposing is false,
			// only the following code is executed.

			// Note that this is not thread safe.
			// Another thread could start disposing the object
			// after the managed resources are disposed,
			// but before the disposed flag is set to true.
			// If thread safety is necessary, it must be
			// implemented by the client.
			this.isDisposed = true;
		}

		#endregion //IDisposable Members

		#region Method
		/// <summary>
		/// Raises the <see cref="MockMotion.MovingToPosition"/> event.
		/// </summary>
		/// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.MovingToPositionEventArgs"/> instance containing the event data.</param>
		protected void OnMovingToPosition(MovingToPositionEventArgs e)
		{
			// Handlers run synchronously on the caller's thread, so they can set Cancel or
			// Exception on e before Move reads those values.
			if (this.MovingToPosition != null)
			{
				this.MovingToPosition(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="MockMotion.MovingToHome"/> event.
		/// </summary>
		/// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.MovingToHomeEventArgs"/> instance containing the event data.</param>
		protected void OnMovingToHome(MovingToHomeEventArgs e)
		{
			if (this.MovingToHome != null)
			{
				this.MovingToHome(this, e);
			}
		}

		/// <summary>
		/// Raises the <see cref="MockMotion.Moved"/> event.
		/// </summary>
		/// <param name="e">The <see cref="Ellalin.Metrology.Motion.Interfaces.MovedEventArgs"/> instance containing the event data.</param>
		protected void OnMoved(MovedEventArgs e)
		{
			if (this.Moved != null)
			{
				this.Moved(this, e);
			}
		}

		/// <summary>
		/// Converts through the converter's base unit: fromUnit to base, then base to toUnit. For
		/// example, with a millimetre base, 2 cm becomes 20 mm and then 0.02 m. Equal units or a
		/// NaN value pass through unchanged without touching the converter.
		/// </summary>
		private static double Convert(UnitConverter converter, double fromValue, Unit fromUnit, Unit toUnit)
		{
			double toValue = fromValue;
			if (fromUnit != toUnit && double.IsNaN(toValue) == false)
			{

				toValue = converter.ConvertToBaseUnit(toValue, fromUnit);

				toValue = converter.ConvertFromBaseUnit(toValue, toUnit);
			}
			return toValue;
		}

		/// <summary>
		/// Lazily creates the pending list and appends to it, under asyncLockObject.
		/// </summary>
		private void AddAsyncMoveResult(StageAsyncResult ar)
		{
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
		/// Records the axis's result on every pending async result. Each result's AxisMoveResults
		/// dictionary is locked through its SyncRoot while the entry is added, in addition to
		/// asyncLockObject.
		/// </summary>
		private void UpdateAsyncMoveResult(IAxisBase axis, MovedEventArgs moveResult)
		{
			lock (this.asyncLockObject)
			{
				foreach (StageAsyncResult result in this.asyncResults)
				{
					Dictionary<IAxisBase, MovedEventArgs> dictionary = result.AxisMoveResults;
					lock (((ICollection)dictionary).SyncRoot)
					{
						result.AddMoveResult(axis, moveResult);
					}
				}
			}
		}

		private void OnAxisMoved(object sender, MovedEventArgs e)
		{
			// Events arriving while no stage move is in progress are ignored.
			if (this.movingAxes == null)
			{
				return;
			}

			MovedEventArgs movedArgs;
			List<StageAsyncResult> pendingResults;
			lock (this.movingAxesLock)
			{
				if (this.movingAxes == null)
				{
					return;
				}

				int stillCount = 0;
				// In one pass, marks the sender's slot finished, saving its position, unit and
				// flags, and counts the slots that are still non-null.
				for (int i = 0; i < this.movingAxes.Length; i++)
				{
					if (object.ReferenceEquals(sender, this.movingAxes[i]))
					{
						this.afterMovePositions[i] = e.Position;
						this.afterMoveUnits[i] = e.Unit;
						// OR-ing the flags keeps a single abort or error from any axis in the
						// combined result.
						this.afterMoveAborted = this.afterMoveAborted || e.MoveAborted;
						this.afterMoveError = this.afterMoveError || e.HasError;
						this.UpdateAsyncMoveResult(this.movingAxes[i], e);
						this.movingAxes[i] = null;
					}

					if (object.ReferenceEquals(null, this.movingAxes[i]) == false)
					{
						stillCount++;
					}
				}

				// Waits until every commanded axis has reported. For example, with three pending
				// axes, the first two events return here and the third raises Moved.
				if (stillCount != 0)
				{
					return;
				}

				// Takes the collected state and the pending results, and resets the per-move state
				// before raising Moved, so a handler or callback can start the next move.
				movedArgs = new MovedEventArgs(this.afterMovePositions, this.afterMoveUnits, this.afterMoveAborted, this.afterMoveError);
				lock (this.asyncLockObject)
				{
					pendingResults = new List<StageAsyncResult>(this.asyncResults);
					this.asyncResults.Clear();
				}

				// Reset so that later axis events are ignored until the next Move or MoveToHome.
				this.movingAxes = null;
				this.afterMoveAborted = false;
				this.afterMoveError = false;
				this.afterMovePositions = null;
				this.afterMoveUnits = null;
			}

			// Raises the combined event with the per-axis positions and units collected above,
			// outside movingAxesLock, so a handler or callback that waits for the next move does
			// not block that move's axis events.
			this.OnMoved(movedArgs);

			foreach (StageAsyncResult result in pendingResults)
			{
				// Each pending result receives this last axis's event args and is
				// completed with SyncProcess(false).
				result.MoveResult = e;
				result.SyncProcess(false);
			}
		}
		#endregion //Method
		#region ICloneable Members

		object ICloneable.Clone()
		{
			// Same copy as the IMotion Clone, which builds a new stage, so disposing it leaves this
			// stage's axes in place.
			return this.Clone();
		}

		#endregion //ICloneable Members

	}
}
