using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Motion.Interfaces;
namespace Ellalin.Metrology.Motion.Can
{
/// <summary>
/// Represents the state of a <seealso cref="Axis"/>
/// </summary>
public abstract class CanAxisState
{
    private object asyncLockObject = new object();
    private CanAxis axis;
    private List<AxisAsyncResult> asyncResults;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="axis">The axis reporting state changes.</param>
    internal CanAxisState(CanAxis axis)
    {
        this.axis = axis;
    }

#region Properties

    /// <summary>
    /// Gets the axis whose state is changing.
    /// </summary>
    protected CanAxis Axis
    {
        get
        {
            return this.axis;
        }
    }
    /// <summary>
    /// Returns true if the axis is able to continue changing state.  Otherwise, the axis remains in the current state.
    /// </summary>
    internal virtual bool CanChangeState
    {
        get { return true; }
    }
    internal abstract bool IsHomed { get; }
    /// <summary>
    /// Gets the <see cref="AxisMoveMode"/> of this axis.
    /// </summary>
    internal abstract AxisMoveMode MoveMode { get; set; }

#endregion

#region Methods

    /// <summary>
    /// Activates the gives axis state, allowing it to do work.
    /// </summary>
    /// <param name="isHomed">True if the axis is already homed, otherwise false.</param>
    internal abstract void Activate(bool isHomed);
    /// <summary>
    /// Deactivates the given axis state, allowing it to clean up any threads or other resources.
    /// </summary>
    internal abstract void Deactivate();
    internal virtual void HandleEmergency(CanEmergencyMsg msg)
    {
    }
    /// <summary>
    /// Requests the axis to move with constant velocity.  Usually used in conjunction with homing.
    /// </summary>
    /// <param name="velocity"></param>
    internal abstract void MoveAtVelocity(int velocity);
    /// <summary>
    /// Requests the axis to go into the homing state.  It will block the current thread until the axis reaches the
    /// ready state (or encounters an error).
    /// </summary>
    internal abstract void MoveToHome();
    internal abstract IAsyncResult MoveToHomeAsync(AsyncCallback callback);
    internal IAsyncResult MoveToHomeAsync()
    {
        return this.MoveToHomeAsync(null);
    }
    /// <summary>
    /// Requests the axis go into a moving state.  It will block the current thread until the axis reaches the
    /// ready state or encounters errors.
    /// </summary>
    /// <param name="position">The position to move to.</param>
    internal abstract void Move(int position);
    internal abstract IAsyncResult MoveAsync(int position, AsyncCallback callback);
    internal IAsyncResult MoveAsync(int position)
    {
        return this.MoveAsync(position, null);
    }
    /// <summary>
    /// Signals that a moving operation has completed.
    /// </summary>
    /// <param name="e">Event parameters.</param>
    protected void OnAfterMove(MovedEventArgs e)
    {
        if (this.Moved != null)
        {
            this.Moved(this, e);
        }
        
        lock (asyncLockObject)
        {
            if (this.asyncResults != null)
            {
                foreach (AxisAsyncResult result in this.asyncResults)
                {
                    result.MoveResult = e;
                    result.SyncProcess(false);
                }
                this.asyncResults.Clear();
            }
        }
    }
    protected void AddAsyncMoveResult(AxisAsyncResult ar)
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
    /// <summary>
    /// Halts the movement of the axis.
    /// </summary>
    internal abstract void Halt();
    /// <summary>
    /// Event that is signalled after the axis is positioned after a non-cyclic move.
    /// </summary>
    public event EventHandler<MovedEventArgs> Moved;
#endregion
}
}
