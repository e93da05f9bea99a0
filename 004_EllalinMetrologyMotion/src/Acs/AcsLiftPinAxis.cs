using SPIIPLUSCOM450Lib;
using System;
using System.Threading;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
namespace Ellalin.Metrology.Motion.Acs
{
public class AcsLiftPinAxis : AcsAxis
{
    private const int ACSC_NONE = -1;
    private const int MovePinTimeout = 60000;       // Allow 60 seconds for pins to move.
    private static readonly ILog log = LogManager.GetLogger(typeof(AcsLiftPinAxis));
    private const int OutOfPositionPollCount = 5;         // Number of consecutive polls allowed off commanded position
    private readonly AcsAxisConfiguration configuration;
    private double fullUpPosition;
    private double partialUpPosition;
    private double downPosition;
    private AcsAxisPinState axisPinState;
    private AcsAxisPinState desiredPinState;
    private int lastPinState;
    private double lastPosition;
    private AcsLiftPinsAsyncResult currentAsyncResult;
    private ManualResetEvent pollingInactive;
    /// <summary>
    /// Event triggered when the state of the axis pin changes.
    /// </summary>
    public event EventHandler<ValueChangedEventArgs<AcsAxisPinState>> PinStateChanged;
    /// <summary>
    /// The constructor of the Lift Pin Axis class. Just passes it straight through to the Axis class.
    /// </summary>
    /// <param name="controller">The controller that this axis resides within.</param>
    /// <param name="config">AcsAxisConfiguration</param>
    public AcsLiftPinAxis(AcsMotionController controller, AcsAxisConfiguration config) : base(controller, config)
    {
        configuration = config;
        AlwaysPollPosition = true;
        pollingInactive = new ManualResetEvent(true);
    }
    /// <summary>
    /// Gets or sets the velocity at which the lift pins will travel while homing. Also used to set the initial
    /// speed of the pins after traveling away from the home sensor.
    /// </summary>
    public double HomeVelocity
    {
        get
        {
            return this.ReadDouble("LiftPinHomeVel");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The homing velocity must be greater than zero");
            }
            WriteScalar(value, "LiftPinHomeVel");
        }
    }
    /// <summary>
    /// Gets or sets the acceleration of the pins while homing.
    /// </summary>
    public double HomeAcceleration
    {
        get
        {
            return this.ReadDouble("LiftPinHomeAcc");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The homing acceleration must be greater than zero");
            }
            WriteScalar(value, "LiftPinHomeAcc");
        }
    }
    /// <summary>
    /// Gets or sets the deceleration of the pins while homing.
    /// </summary>
    public double HomeDeceleration
    {
        get
        {
            return this.ReadDouble("LiftPinHomeDec");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The homing deceleration must be greater than zero");
            }
            WriteScalar(value, "LiftPinHomeDec");
        }
    }
    /// <summary>
    /// Gets or sets the killing deceleration used of the pins while homing.
    /// </summary>
    public double HomeKillDeceleration
    {
        get
        {
            return this.ReadDouble("LiftPinHomeKDec");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The homing kill deceleration must be greater than zero");
            }
            WriteScalar(value, "LiftPinHomeKDec");
        }
    }
    /// <summary>
    /// Gets or sets the jerk value used while homing.
    /// </summary>
    public double HomeJerk
    {
        get
        {
            return this.ReadDouble("LiftPinHomeJerk");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The homing jerk must be greater than zero");
            }
            WriteScalar(value, "LiftPinHomeJerk");
        }
    }
    /// <summary>
    /// Gets or sets the velocity at which the pins will be moved.
    /// </summary>
    public double MoveVelocity
    {
        get
        {
            return this.ReadDouble("LiftPinVel");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The move velocity must be greater than zero");
            }
            WriteScalar(value, "LiftPinVel");
        }
    }
    /// <summary>
    /// Gets or sets the acceleration used when the pins are moved.
    /// </summary>
    public double MoveAcceleration
    {
        get
        {
            return this.ReadDouble("LiftPinAcc");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The move acceleration must be greater than zero");
            }
            WriteScalar(value, "LiftPinAcc");
        }
    }
    /// <summary>
    /// Gets or sets the deceleration used when the pins are moved.
    /// </summary>
    public double MoveDeceleration
    {
        get
        {
            return this.ReadDouble("LiftPinDec");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The move deceleration must be greater than zero");
            }
            WriteScalar(value, "LiftPinDec");
        }
    }
    /// <summary>
    /// Gets or sets the killing deceleration used when the pins are stopped.
    /// </summary>
    public double MoveKillDeceleration
    {
        get
        {
            return this.ReadDouble("LiftPinKDec");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The move kill deceleration must be greater than zero");
            }
            WriteScalar(value, "LiftPinKDec");
        }
    }
    /// <summary>
    /// Gets or sets the jerk value used when the pins are moved.
    /// </summary>
    public double MoveJerk
    {
        get
        {
            return this.ReadDouble("LiftPinJerk");
        }
        set
        {
            if (value <= 0.0)
            {
                throw new ArgumentException("The move jerk must be greater than zero");
            }
            WriteScalar(value, "LiftPinJerk");
        }
    }
    /// <summary>
    /// Gets or sets the full up position. Changes to this value automatically update the axis controller.
    /// </summary>
    public double FullUpPosition
    {
        get
        {
            return this.fullUpPosition;
        }
        set
        {
            this.fullUpPosition = value;
            WriteScalar(fullUpPosition, "RaisePinPos");
        }
    }
    /// <summary>
    /// Gets or sets the partial up position. Changes to this value automatically update the axis controller.
    /// </summary>
    public double PartialUpPosition
    {
        get
        {
            return this.partialUpPosition;
        }
        set
        {
            this.partialUpPosition = value;
            WriteScalar(partialUpPosition, "PartialRaisePinPos");
        }
    }
    /// <summary>
    /// Gets or sets the down position. Changes to this value automatically update the axis controller.
    /// </summary>
    public double DownPosition
    {
        get
        {
            return this.downPosition;
        }
        set
        {
            this.downPosition = value;
            WriteScalar(downPosition, "LowerPinPos");
        }
    }
    /// <summary>
    /// Gets the pin state.
    /// </summary>
    public AcsAxisPinState AxisPinState
    {
        get
        {
            return axisPinState;
        }
    }
    /// <summary>
    /// The method used to request that the Pins go into their Raised position (full up), waiting for them to get
    /// there.
    /// </summary>
    public AcsLiftPinError LiftPins()
    {
        return this.LiftPins(AcsLiftPinAxis.MovePinTimeout);
    }
    /// <summary>
    /// The method used to request that the Pins go into their Raised position (full up), waiting for them to get there.
    /// </summary>
    /// <param name="timeout">The maximum time to wait before assuming that the buffer did not run (in ms).</param>
    /// <returns>An <see cref="AcsLiftPinError"/>value indicating if a problem occurred.</returns>
    public AcsLiftPinError LiftPins(int timeout)
    {
        if (timeout <= 0)
        {
            throw new ArgumentException("The timeout must be greater than zero", "timeout");
        }
        IAsyncResult result = this.LiftPinsAsync(null);
        bool hasSignaled = result.AsyncWaitHandle.WaitOne(timeout, false);
        if (hasSignaled)
        {
            AcsLiftPinsAsyncResult ar = result as AcsLiftPinsAsyncResult;
            if (ar != null)
            {
                return ar.Error;
            }
            return AcsLiftPinError.Unknown;
        }
        //// The Program Buffer never completed, abort the running buffer and report
        //// ProgramBufferAborted
        currentAsyncResult = null;
        AbortMotionProgram();
        return AcsLiftPinError.ProgramBufferAborted;
    }
    /// <summary>
    /// Asynchronously request that the pins go into their up position, waiting for them to get there.
    /// </summary>
    /// <returns>An IAsyncResult that can be used to wait for the program buffer to complete.</returns>
    public IAsyncResult LiftPinsAsync()
    {
        return this.LiftPinsAsync(null);
    }
    /// <summary>
    /// Asynchronously request that the pins go into their up position, waiting for them to get there.
    /// </summary>
    /// <param name="callback">An AsyncCallback delegate used to handle the event when the program buffer completes.</param>
    /// <returns>An IAsyncResult that can be used to wait for the program buffer to complete.</returns>
    public IAsyncResult LiftPinsAsync(AsyncCallback callback)
    {
        AcsLiftPinsAsyncResult ar = new AcsLiftPinsAsyncResult(callback, this);
        if (this.currentAsyncResult != null)
        {
            ar.Error = AcsLiftPinError.CannotRunBuffer;
            ar.SyncProcess(true);
            return ar;
        }
        try
        {
            this.desiredPinState = AcsAxisPinState.Raised;
            this.RunMotionProgram("RAISE_PINS", this.RunBufferCallback);
            this.currentAsyncResult = ar;
        }
        catch (ApplicationException ex)
        {
            if (AcsLiftPinAxis.log.IsInfoEnabled)
            {
                string errorMsg = ExceptionFormatter.FormatDescription("Raise Pins Error: ", ex);
                AcsLiftPinAxis.log.Info(errorMsg, ex);
            }
            ar.Error = AcsLiftPinError.CannotRunBuffer;
            ar.SyncProcess(true);
        }
        catch (ArgumentException ex)
        {
            if (AcsLiftPinAxis.log.IsInfoEnabled)
            {
                string errorMsg = ExceptionFormatter.FormatDescription("Raise Pins Error: ", ex);
                AcsLiftPinAxis.log.Info(errorMsg, ex);
            }
            ar.Error = AcsLiftPinError.InvalidProgram;
            ar.SyncProcess(true);
        }
        return ar;
    }
    /// <summary>
    /// The method used to request that the Pins go into their Lowered position (down), waiting for them to get there.
    /// </summary>
    public AcsLiftPinError LowerPins()
    {
        return this.LowerPins(AcsLiftPinAxis.MovePinTimeout);
    }
    /// <summary>
    /// The method used to request that the Pins go into their Lowered position (down), waiting for them to get there.
    /// </summary>
    /// <param name="timeout">The maximum time to wait before assuming that the buffer did not run (in ms).</param>
    /// <returns>An <see cref="AcsLiftPinError"/>value indicating if a problem occurred.</returns>
    public AcsLiftPinError LowerPins(int timeout)
    {
        if (timeout <= 0)
        {
            throw new ArgumentException("The timeout must be greater than zero", "timeout");
        }
        IAsyncResult result = this.LowerPinsAsync(null);
        bool hasSignaled = result.AsyncWaitHandle.WaitOne(timeout, false);
        if (hasSignaled)
        {
            AcsLiftPinsAsyncResult ar = result as AcsLiftPinsAsyncResult;
            if (ar != null)
            {
                return ar.Error;
            }
            return AcsLiftPinError.Unknown;
        }
        //// The Program Buffer never completed, abort the running buffer and report
        //// ProgramBufferAborted
        currentAsyncResult = null;
        AbortMotionProgram();
        return AcsLiftPinError.ProgramBufferAborted;
    }
    /// <summary>
    /// Asynchronously request that the pins go into their down position, waiting for them to get there.
    /// </summary>
    /// <returns>An IAsyncResult that can be used to wait for the program buffer to complete.</returns>
    public IAsyncResult LowerPinsAsync()
    {
        return this.LowerPinsAsync(null);
    }
    /// <summary>
    /// Asynchronously request that the pins go into their down position, waiting for them to get there.
    /// </summary>
    /// <param name="callback">An AsyncCallback delegate used to handle the event when the program buffer completes.</param>
    /// <returns>An IAsyncResult that can be used to wait for the program buffer to complete.</returns>
    public IAsyncResult LowerPinsAsync(AsyncCallback callback)
    {
        AcsLiftPinsAsyncResult ar = new AcsLiftPinsAsyncResult(callback, this);
        if (this.currentAsyncResult != null)
        {
            ar.Error = AcsLiftPinError.CannotRunBuffer;
            ar.SyncProcess(true);
            return ar;
        }
        try
        {
            this.desiredPinState = AcsAxisPinState.Lowered;
            this.RunMotionProgram("LOWER_PINS", this.RunBufferCallback);
            this.currentAsyncResult = ar;
        }
        catch (ApplicationException ex)
        {
            if (AcsLiftPinAxis.log.IsInfoEnabled)
            {
                string errorMsg = ExceptionFormatter.FormatDescription("Lower Pins Error: ", ex);
                AcsLiftPinAxis.log.Info(errorMsg, ex);
            }
            ar.Error = AcsLiftPinError.CannotRunBuffer;
            ar.SyncProcess(true);
        }
        catch (ArgumentException ex)
        {
            if (AcsLiftPinAxis.log.IsInfoEnabled)
            {
                string errorMsg = ExceptionFormatter.FormatDescription("Lower Pins Error: ", ex);
                AcsLiftPinAxis.log.Info(errorMsg, ex);
            }
            ar.Error = AcsLiftPinError.InvalidProgram;
            ar.SyncProcess(true);
        }
        return ar;
    }
    /// <summary>
    /// The method used to request that the Pins go into their partial up position, waiting for them to get there.
    /// </summary>
    public AcsLiftPinError PartialLiftPins()
    {
        return this.PartialLiftPins(AcsLiftPinAxis.MovePinTimeout);
    }
    /// <summary>
    /// The method used to request that the Pins go into their partial up position, waiting for them to get there.
    /// </summary>
    /// <param name="timeout">The maximum time to wait before assuming that the buffer did not run (in ms).</param>
    /// <returns>An <see cref="AcsLiftPinError"/>value indicating if a problem occurred.</returns>
    public AcsLiftPinError PartialLiftPins(int timeout)
    {
        if (timeout <= 0)
        {
            throw new ArgumentException("The timeout must be greater than zero", "timeout");
        }
        IAsyncResult result = this.PartialLiftPinsAsync(null);
        bool hasSignaled = result.AsyncWaitHandle.WaitOne(timeout, false);
        if (hasSignaled)
        {
            AcsLiftPinsAsyncResult ar = result as AcsLiftPinsAsyncResult;
            if (ar != null)
            {
                return ar.Error;
            }
            return AcsLiftPinError.Unknown;
        }
        //// The Program Buffer never completed, abort the running buffer and report
        //// ProgramBufferAborted
        currentAsyncResult = null;
        AbortMotionProgram();
        return AcsLiftPinError.ProgramBufferAborted;
    }
    /// <summary>
    /// Asynchronously request that the pins go into their partial up position, waiting for them to get there.
    /// </summary>
    /// <returns>An IAsyncResult that can be used to wait for the program buffer to complete.</returns>
    public IAsyncResult PartialLiftPinsAsync()
    {
        return this.PartialLiftPinsAsync(null);
    }
    /// <summary>
    /// Asynchronously request that the pins go into their partial up position, waiting for them to get there.
    /// </summary>
    /// <param name="callback">An AsyncCallback delegate used to handle the event when the program buffer completes.</param>
    /// <returns>An IAsyncResult that can be used to wait for the program buffer to complete.</returns>
    public IAsyncResult PartialLiftPinsAsync(AsyncCallback callback)
    {
        AcsLiftPinsAsyncResult ar = new AcsLiftPinsAsyncResult(callback, this);
        if (this.currentAsyncResult != null)
        {
            ar.Error = AcsLiftPinError.CannotRunBuffer;
            ar.SyncProcess(true);
            return ar;
        }
        try
        {
            this.desiredPinState = AcsAxisPinState.Midpoint;
            this.RunMotionProgram("PARTIAL_RAISE_PINS", this.RunBufferCallback);
            this.currentAsyncResult = ar;
        }
        catch (ApplicationException ex)
        {
            if (AcsLiftPinAxis.log.IsInfoEnabled)
            {
                string errorMsg = ExceptionFormatter.FormatDescription("Partial Raise Pins Error: ", ex);
                AcsLiftPinAxis.log.Info(errorMsg, ex);
            }
            ar.Error = AcsLiftPinError.CannotRunBuffer;
            ar.SyncProcess(true);
        }
        catch (ArgumentException ex)
        {
            if (AcsLiftPinAxis.log.IsInfoEnabled)
            {
                string errorMsg = ExceptionFormatter.FormatDescription("Partial Raise Pins Error: ", ex);
                AcsLiftPinAxis.log.Info(errorMsg, ex);
            }
            ar.Error = AcsLiftPinError.InvalidProgram;
            ar.SyncProcess(true);
        }
        return ar;
    }
    /// <summary>
    /// Converts the LiftPinState and LastReportedPosition (both present on the axis token) into an
    /// AxisPinState.
    /// </summary>
    /// <param name="pinState">The current pin state.</param>
    /// <param name="position">The current last reported position.</param>
    private AcsAxisPinState ConvertPinState(int pinState, double position)
    {
        AcsAxisPinState state = AcsAxisPinState.Invalid;
        if (configuration.PositionDefinesPinState)
        {
            if (Math.Abs(fullUpPosition - position) < 1.0)
            {
                state = AcsAxisPinState.Raised;
            }
            else if (Math.Abs(downPosition - position) < 1.0)
            {
                state = AcsAxisPinState.Lowered;
            }
            else if (Math.Abs(partialUpPosition - position) < 1.0)
            {
                state = AcsAxisPinState.Midpoint;
            }
            else
            {
                state = AcsAxisPinState.NotInPosition;
            }
        }
        else
        {
            switch (pinState)
            {
                case 0:
                    if (Math.Abs(this.PartialUpPosition - position) < 1.0)
                    {
                        state = AcsAxisPinState.Midpoint;
                    }
                    else
                    {
                        state = AcsAxisPinState.NotInPosition;
                    }
                    break;
                case 1:
                    state = AcsAxisPinState.Raised;
                    break;
                case 2:
                    state = AcsAxisPinState.Lowered;
                    break;
                case 3:
                    state = AcsAxisPinState.Invalid;
                    break;
            }
        }
        return state;
    }
    private double ReadDouble(string variable)
    {
        double value;
        lock (this.Controller.AcsSyncRoot)
        {
            value = AcsChannelUtils.ReadDouble(this.Channel, variable);
        }
        return value;
    }
    private int ReadInt32(string variable)
    {
        int value;
        lock (this.Controller.AcsSyncRoot)
        {
            value = AcsChannelUtils.ReadInt32(this.Channel, variable);
        }
        return value;
    }
    private int ReadInt32(string variable, int index)
    {
        int value;
        lock (this.Controller.AcsSyncRoot)
        {
            value = AcsChannelUtils.ReadInt32(this.Channel, variable, index, index);
        }
        return value;
    }
    private void WriteScalar(object value, string variable)
    {
        lock (this.Controller.AcsSyncRoot)
        {
            this.Channel.WriteVariable(value, variable, -1, -1, -1, -1, -1);
        }
    }
    /// <summary>
    /// Method that handles the response to a RunBuffer call.
    /// </summary>
    /// <param name="result">An IAsyncResult</param>
    private void RunBufferCallback(IAsyncResult result)
    {
        if (this.currentAsyncResult == null)
        {
            return;
        }
        RunBufferAsyncResult asyncResult = result as RunBufferAsyncResult;
        if (asyncResult != null)
        {
            if (!asyncResult.Successful)
            {
                this.currentAsyncResult.Error = AcsLiftPinError.ProgramBufferAborted;
            }
            else
            {
                //// Run was successful, but program may have encountered errors.
                int liftPinFault = ReadInt32("LiftPinFault");
                switch (liftPinFault)
                {
                    case 0:
                        this.currentAsyncResult.Error = AcsLiftPinError.None;
                        break;
                    case 1:
                        this.currentAsyncResult.Error = AcsLiftPinError.AbortedAndAxisDisabled;
                        break;
                    case 2:
                        this.currentAsyncResult.Error = AcsLiftPinError.NotHomed;
                        break;
                    case 3:
                        this.currentAsyncResult.Error = AcsLiftPinError.AxisNotEnabled;
                        break;
                    case 4:
                        this.currentAsyncResult.Error = AcsLiftPinError.NotRaised;
                        break;
                    case 5:
                        this.currentAsyncResult.Error = AcsLiftPinError.NotLowered;
                        break;
                    case 6:
                        this.currentAsyncResult.Error = AcsLiftPinError.BothRaisedAndLowered;
                        break;
                    case 7:
                        this.currentAsyncResult.Error = AcsLiftPinError.Raised;
                        break;
                    case 8:
                        this.currentAsyncResult.Error = AcsLiftPinError.Lowered;
                        break;
                    default:
                        if (AcsLiftPinAxis.log.IsInfoEnabled)
                        {
                            AcsLiftPinAxis.log.InfoFormat("Unknown LiftPinFault value: {0}", liftPinFault);
                        }
                        this.currentAsyncResult.Error = AcsLiftPinError.Unknown;
                        break;
                }
                //// Now check to ensure that the pins have achieved their state.
                if (this.currentAsyncResult.Error == AcsLiftPinError.None)
                {
                    if (this.axisPinState != this.desiredPinState)
                    {
                        if (AcsLiftPinAxis.log.IsInfoEnabled)
                        {
                            //// Read the IN0 variable to get the up sensors (in debug)
                            int sensors = ReadInt32("IN", 0);
                            int status = ReadInt32("LimitStatus");
                            AcsLiftPinAxis.log.InfoFormat("Pin move finished, waiting for next poll - Pin State = {0} and {3}; IN0.1 = {1}; IN0.2 = {2}", axisPinState, (sensors & 2) >> 1, (sensors & 4) >> 2, status);
                        }
                        //// Perform up to five Wait Polls to get a LiftPin Status with the position.  This would normally
                        //// take six ticks (three for a polling tick, plus two to let the controller take the polling tick).
                        //// This takes six ticks, because between the time LiftPins is called (which waits for a polling tick
                        //// to even start pin movement) and when axisPinState is set.
                        int minTimeout = this.Controller.PollingInterval * 2;
                        int maxTimeout = this.Controller.PollingInterval * 6;
                        bool success = false;
                        for (int i = 0; i < AcsLiftPinAxis.OutOfPositionPollCount; i++)
                        {
                            success = this.WaitForNextPoll(minTimeout, maxTimeout);
                            if (success)
                            {
                                break;
                            }
                            else if (AcsLiftPinAxis.log.IsInfoEnabled)
                            {
                                AcsLiftPinAxis.log.InfoFormat("Wait for poll failed, try at most {0} more times", AcsLiftPinAxis.OutOfPositionPollCount - (i + 1));
                            }
                        }
                        //// Ensure that the polling thread has run.  This is a bit of a hack, but WaitForNextPoll will only ensure
                        //// that a Stop or Running poll has occured, not an Inactive poll (which might be the one to set the pin state).
                        pollingInactive.WaitOne(250, false);
                        if (AcsLiftPinAxis.log.IsInfoEnabled)
                        {
                            int sensors = ReadInt32("IN", 0);
                            int status = ReadInt32("LimitStatus");
                            AcsLiftPinAxis.log.InfoFormat("Next poll complete - Pin State = {0} and {3}; IN0.1 = {1}; IN0.2 = {2}; Poll Success: {4}", axisPinState, (sensors & 2) >> 1, (sensors & 4) >> 2, status, success);
                        }
                    }
                }
                else
                {
                    if (AcsLiftPinAxis.log.IsInfoEnabled)
                    {
                        AcsLiftPinAxis.log.InfoFormat("Pin move finished with an error: {0}", this.currentAsyncResult.Error);
                    }
                    //// There is an error, but the pins are either raised or lowered while an error
                    //// is set, so no more testing is needed.  LiftPinState will lie in this circumstance.
                }
            }
            asyncResult.Dispose();
        }
        else
        {
            if (AcsLiftPinAxis.log.IsInfoEnabled)
            {
                AcsLiftPinAxis.log.InfoFormat("RunBufferCallback parameter is not of type {0}", typeof(RunBufferAsyncResult));
            }
            this.currentAsyncResult.Error = AcsLiftPinError.Unknown;
        }
        // Cleared before completing, so a caller woken by the completion can start the next pin move.
        AcsLiftPinsAsyncResult finished = this.currentAsyncResult;
        this.currentAsyncResult = null;
        finished.SyncProcess(false);
    }
    /// <summary>
    /// Raises the PinStateChanged event.
    /// </summary>
    /// <param name="e">The event arguments for the pin state changed event.</param>
    protected virtual void OnPinStateChanged(ValueChangedEventArgs<AcsAxisPinState> e)
    {
        if (this.PinStateChanged != null)
        {
            this.PinStateChanged(this, e);
        }
    }
    /// <summary>
    /// Called to complete initialization of an Acs Axis that has been opened.  Initialization on this class
    /// will read the Lift Pins axis variables from the Controller back onto the C# class properties.  The
    /// parameters sent to the constructor is used to write back to the controller.
    /// </summary>
    public override void Initialize()
    {
        //// Assign the properties in the AcsLiftPinAxis class to whatever was sent done
        //// in the constructor.
        base.Initialize();
        //// We could also query for the current values from the device, but want to
        //// makes sure we validate parameters before allowing ourselves to be modified.
        this.HomeVelocity = this.configuration.LiftPinHomeVelocity;
        this.HomeAcceleration = this.configuration.LiftPinHomeAcceleration;
        this.HomeDeceleration = this.configuration.LiftPinHomeDeceleration;
        this.HomeKillDeceleration = this.configuration.LiftPinHomeKillDeceleration;
        this.HomeJerk = this.configuration.LiftPinHomeJerk;
        this.MoveVelocity = this.configuration.LiftPinMoveVelocity;
        this.MoveAcceleration = this.configuration.LiftPinMoveAcceleration;
        this.MoveDeceleration = this.configuration.LiftPinMoveDeceleration;
        this.MoveKillDeceleration = this.configuration.LiftPinMoveKillDeceleration;
        this.MoveJerk = this.configuration.LiftPinMoveJerk;
        this.FullUpPosition = this.configuration.LiftPinFullUpPosition;
        this.PartialUpPosition = this.configuration.LiftPinPartialUpPosition;
        this.DownPosition = this.configuration.LiftPinDownPosition;
    }
    internal override void Poll()
    {
        this.pollingInactive.Reset();
        try
        {
            base.Poll();
            int liftPinState = ReadInt32("LimitStatus");
            if (this.lastPinState != liftPinState || this.lastPosition != this.LastReportedPosition)
            {
                if (AcsLiftPinAxis.log.IsDebugEnabled)
                {
                    AcsLiftPinAxis.log.DebugFormat("Polled new pin state or position - Pin State = {0}; Position = {1}", liftPinState, this.LastReportedPosition);
                }
                //// Either the pin status or position has changed from the last poll.
                AcsAxisPinState state = ConvertPinState(liftPinState, this.LastReportedPosition);
                lastPinState = liftPinState;
                lastPosition = LastReportedPosition;
                if (axisPinState != state)
                {
                    if (AcsLiftPinAxis.log.IsDebugEnabled)
                    {
                        AcsLiftPinAxis.log.DebugFormat("Pin state changed from {0} to {1}", axisPinState, state);
                    }
                    //// The pin state has been changed, update the reported variable.
                    ValueChangedEventArgs<AcsAxisPinState> evt = new ValueChangedEventArgs<AcsAxisPinState>(axisPinState, state);
                    axisPinState = state;
                    OnPinStateChanged(evt);
                }
            }
        }
        finally
        {
            this.pollingInactive.Set();
        }
    }
    protected override void Dispose(bool disposeManagedResources)
    {
        try
        {
            if (disposeManagedResources && this.pollingInactive != null)
            {
                this.pollingInactive.Close();
                this.pollingInactive = null;
            }
        }
        finally
        {
            base.Dispose(disposeManagedResources);
        }
    }
}
}
