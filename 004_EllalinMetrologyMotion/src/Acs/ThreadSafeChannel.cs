/*
 * Wraps another IChannel and runs each command and query in a CaptureComm/ReleaseComm bracket on
 * that inner channel. The constructor takes a non-null inner channel and stores it in one readonly
 * field, which is the only state. A bracketed method calls CaptureComm, then calls the inner
 * member of the same name with the same arguments inside try, and calls ReleaseComm in finally.
 * Return values and out parameters come straight from the inner call, and exceptions pass through
 * after the release. Each call gets its own bracket, so a sequence of calls made through this
 * wrapper is not held together. The ACSC_ integer properties are read straight through with no
 * bracket.
 */
using SPIIPLUSCOM450Lib;
using System;

namespace Ellalin.Metrology.Motion.Acs
{
    /// <summary>
    /// Wrap a lock around all interactions with the Channels. 
    /// This is the only way to guarantee thread safety, as even reads can cause collisions.
    /// 
    /// Some commands have an Async counterpart.
    /// Realistically, since this has a channel through which all commands from our system will be performed, and we actually aren't using
    /// many of the features which make Async important (we aren't using the entire ACS system, e.g. communicating to multiple devices), 
    /// we can just do everything synchronously.
    /// </summary>
    public class ThreadSafeChannel : IChannel
    {
        #region Private Data Members

        /// <summary>
        /// The wrapped channel that every member delegates to. It is set only in the constructor
        /// and, being readonly, cannot be replaced later, so all brackets and forwarded calls reach
        /// the same inner object for the wrapper's whole life.
        /// </summary>
        private readonly IChannel channel;

        #endregion Private Data Member

        /// <summary>
        /// Takes the channel to wrap. Because the null check throws before the assignment, a
        /// constructed wrapper never holds a null inner channel, and no member needs its own null
        /// test.
        /// </summary>
        public ThreadSafeChannel(IChannel baseChannel)
        {
            // Rejecting null here means a bad argument fails at construction rather than as a
            // NullReferenceException on the first forwarded call.
            if(baseChannel == null)
            {
                // The string names the parameter so the exception's ParamName matches the
                // constructor argument, "baseChannel".
                throw new ArgumentNullException("baseChannel");
            }
            // Assigned only after the check passes, so the field is either a valid reference or
            // the object was never created.
            channel = baseChannel;
        }

        /// <summary>
        /// Passes straight through to the inner CaptureComm without a try/finally pair of its own,
        /// unlike the command and query members below it.
        /// </summary>
        public void CaptureComm()
        {
            channel.CaptureComm();
        }

        public void ReleaseComm()
        {
            channel.CaptureComm();
            try
            {
                channel.ReleaseComm();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// CaptureComm is called before the try rather than inside it. If CaptureComm itself
        /// throws, the finally block is never entered, so ReleaseComm is only ever paired with a
        /// capture that succeeded.
        /// </summary>
        public void AddPointM(object Axes, object Point)
        {
            channel.CaptureComm();
            try
            {
                // Axes and Point are untyped objects. They go through with no shape or length
                // check, so what they must contain is decided entirely by the inner channel.
                channel.AddPointM(Axes, Point);
            }
            finally
            {
                // The finally clause runs whether AddPointM returns or throws. A failing command
                // therefore still ends its bracket before the exception reaches the caller.
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// This is the single-axis form, taking an int Axis. Flags and Dwell are passed as given,
        /// and the wrapper supplies no defaults.
        /// </summary>
        public void MultiPoint(int Flags, int Axis, double Dwell)
        {
            channel.CaptureComm();
            try
            {
                channel.MultiPoint(Flags, Axis, Dwell);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// This is the multi-axis counterpart of MultiPoint: Axes is an object instead of an int,
        /// and the wrapper neither inspects nor converts it.
        /// </summary>
        public void MultiPointM(int Flags, object Axes, double Dwell)
        {
            channel.CaptureComm();
            try
            {
                channel.MultiPointM(Flags, Axes, Dwell);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Flags, Axes and Point reach the inner ToPointM in the same order they arrive. Nothing is
        /// combined, defaulted or stored here.
        /// </summary>
        public void ToPointM(int Flags, object Axes, object Point)
        {
            channel.CaptureComm();
            try
            {
                channel.ToPointM(Flags, Axes, Point);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// No state is kept between calls. A GoM issued after a ToPointM from another thread is not
        /// linked to it by this class, because each call opens and closes its own bracket.
        /// </summary>
        public void GoM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.GoM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// An exception from the inner HaltM still goes through the finally release and then
        /// propagates unchanged. The wrapper neither catches nor retries.
        /// </summary>
        public void HaltM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.HaltM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Direction is an object and Velocity a double. Both pass through untouched, so units and
        /// sign conventions are whatever the inner channel uses.
        /// </summary>
        public void JogM(int Flags, object Axes, object Direction, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.JogM(Flags, Axes, Direction, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Like every bracketed member, KillM runs its inner call only after CaptureComm has
        /// returned, because the capture comes first in sequence.
        /// </summary>
        public void KillM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.KillM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes no argument. The inner KillAll is called with nothing, and the bracket is the only
        /// extra work done here.
        /// </summary>
        public void KillAll()
        {
            channel.CaptureComm();
            try
            {
                channel.KillAll();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axes and Point reach the inner Line1 unchanged. As with the other path commands, no
        /// point is stored or validated in this class.
        /// </summary>
        public void Line1(object Axes, object Point)
        {
            channel.CaptureComm();
            try
            {
                channel.Line1(Axes, Point);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// DisableM and EnableM are separate bracketed calls. A caller who needs a disable and a
        /// later enable to happen as one unit gets no such grouping from this wrapper.
        /// </summary>
        public void DisableM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.DisableM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Forwards Axes inside its own bracket. A prior DisableM has no effect on what this method
        /// does locally, since no axis state is tracked here.
        /// </summary>
        public void EnableM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.EnableM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Formula is a string passed verbatim. No parsing, trimming or escaping happens in the
        /// wrapper.
        /// </summary>
        public void SetMaster(int Axis, string Formula)
        {
            channel.CaptureComm();
            try
            {
                channel.SetMaster(Axis, Formula);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Rotation is an int passed as given, together with Center and FinalPoint as untyped
        /// objects.
        /// </summary>
        public void Arc1(object Axes, object Center, object FinalPoint, int Rotation)
        {
            channel.CaptureComm();
            try
            {
                channel.Arc1(Axes, Center, FinalPoint, Rotation);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Differs from Arc1 by taking a double Angle instead of a FinalPoint and a Rotation. Both
        /// forward their arguments in declared order.
        /// </summary>
        public void Arc2(object Axes, object Center, double Angle)
        {
            channel.CaptureComm();
            try
            {
                channel.Arc2(Axes, Center, Angle);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Mask is a short here, narrower than the int masks used by SetFaultMask and
        /// SetResponseMask. It is forwarded as a short without widening.
        /// </summary>
        public void AssignPins(int Axis, short Mask)
        {
            channel.CaptureComm();
            try
            {
                channel.AssignPins(Axis, Mask);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Single-axis form: only the int Axis is forwarded.
        /// </summary>
        public void Break(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Break(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Multi-axis form of Break, with Axes forwarded as an untouched object.
        /// </summary>
        public void BreakM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.BreakM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Forwards one int Axis. Out-of-range axis numbers are not checked here and reach the
        /// inner channel as given.
        /// </summary>
        public void Disable(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Disable(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The all-axes form takes no argument and is bracketed the same way as Disable.
        /// </summary>
        public void DisableAll()
        {
            channel.CaptureComm();
            try
            {
                channel.DisableAll();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Interrupt is a plain int, forwarded as given. The ACSC_INTR_ properties near the end of
        /// the class are read from the same inner channel.
        /// </summary>
        public void DisableEvent(int Interrupt)
        {
            channel.CaptureComm();
            try
            {
                channel.DisableEvent(Interrupt);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reason travels with Axis as an int. The wrapper places no limit on its value.
        /// </summary>
        public void DisableExt(int Axis, int Reason)
        {
            channel.CaptureComm();
            try
            {
                channel.DisableExt(Axis, Reason);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Fault is an int passed together with Axis. The wrapper keeps no record of which faults
        /// it has disabled.
        /// </summary>
        public void DisableFault(int Axis, int Fault)
        {
            channel.CaptureComm();
            try
            {
                channel.DisableFault(Axis, Fault);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Response and Axis go through unchanged, and no per-axis response state is cached here.
        /// </summary>
        public void DisableResponse(int Axis, int Response)
        {
            channel.CaptureComm();
            try
            {
                channel.DisableResponse(Axis, Response);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The single-axis enable. Its result depends only on the inner call, since this method
        /// adds only the bracket.
        /// </summary>
        public void Enable(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Enable(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Mirrors DisableEvent: the same single int argument and the same bracket, calling the
        /// inner EnableEvent instead.
        /// </summary>
        public void EnableEvent(int Interrupt)
        {
            channel.CaptureComm();
            try
            {
                channel.EnableEvent(Interrupt);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Mirrors DisableFault with the same two ints. Calling it twice sends two separate
        /// bracketed inner calls, because nothing here removes duplicates.
        /// </summary>
        public void EnableFault(int Axis, int Fault)
        {
            channel.CaptureComm();
            try
            {
                channel.EnableFault(Axis, Fault);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Mirrors DisableResponse. Axis and Response are forwarded in declared order.
        /// </summary>
        public void EnableResponse(int Axis, int Response)
        {
            channel.CaptureComm();
            try
            {
                channel.EnableResponse(Axis, Response);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The single-axis form of EndSequence, with Axis passed as given.
        /// </summary>
        public void EndSequence(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.EndSequence(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The multi-axis form, with Axes kept as an untouched object.
        /// </summary>
        public void EndSequenceM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.EndSequenceM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Rate goes along with Point, both as doubles, for the one Axis given.
        /// </summary>
        public void ExtAddPoint(int Axis, double Point, double Rate)
        {
            channel.CaptureComm();
            try
            {
                channel.ExtAddPoint(Axis, Point, Rate);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes a single double Rate for all of Axes, while Point is an object. The wrapper does
        /// not split Rate per axis.
        /// </summary>
        public void ExtAddPointM(object Axes, object Point, double Rate)
        {
            channel.CaptureComm();
            try
            {
                channel.ExtAddPointM(Axes, Point, Rate);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Adds a double Velocity after the arguments that Arc1 takes. The first four arguments
        /// have the same meaning and order as in Arc1.
        /// </summary>
        public void ExtArc1(object Axes, object Center, object FinalPoint, int Rotation, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.ExtArc1(Axes, Center, FinalPoint, Rotation, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Adds a double Velocity after the arguments of Arc2. Angle and Center pass through
        /// unchanged.
        /// </summary>
        public void ExtArc2(object Axes, object Center, double Angle, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.ExtArc2(Axes, Center, Angle, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Line1 with an extra Velocity double. Axes and Point are forwarded in the same order as
        /// Line1.
        /// </summary>
        public void ExtLine1(object Axes, object Point, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.ExtLine1(Axes, Point, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// ToPoint plus two doubles, Velocity and EndVelocity. The wrapper does not compare them or
        /// enforce any order between them.
        /// </summary>
        public void ExtToPoint(int Flags, int Axis, double Point, double Velocity, double EndVelocity)
        {
            channel.CaptureComm();
            try
            {
                channel.ExtToPoint(Flags, Axis, Point, Velocity, EndVelocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The multi-axis counterpart of ExtToPoint. Axes and Point are objects, while the two
        /// velocities stay single doubles.
        /// </summary>
        public void ExtToPointM(int Flags, object Axes, object Point, double Velocity, double EndVelocity)
        {
            channel.CaptureComm();
            try
            {
                channel.ExtToPointM(Flags, Axes, Point, Velocity, EndVelocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Clears for one Axis only. A multi-axis clear needs FaultClearM below.
        /// </summary>
        public void FaultClear(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.FaultClear(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axes is forwarded as an object. Each FaultClearM is its own bracket, independent of any
        /// GetFault read made before it.
        /// </summary>
        public void FaultClearM(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.FaultClearM(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The single-axis start. Any motion set up by earlier calls is not tracked here, so Go
        /// relies entirely on the inner channel's state.
        /// </summary>
        public void Go(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Go(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axes goes to the inner Group unchanged. The grouping is not mirrored in this class, so
        /// Split and SplitAll below do not consult it.
        /// </summary>
        public void Group(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.Group(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Single-axis Halt, forwarded as given.
        /// </summary>
        public void Halt(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Halt(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Flags, Axis and Velocity are passed in declared order. Unlike JogM, there is no
        /// Direction argument.
        /// </summary>
        public void Jog(int Flags, int Axis, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.Jog(Flags, Axis, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Single-axis Kill with only Axis forwarded. The bracket still applies when the inner call
        /// fails.
        /// </summary>
        public void Kill(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Kill(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Kill with an extra int Reason, forwarded beside Axis.
        /// </summary>
        public void KillExt(int Axis, int Reason)
        {
            channel.CaptureComm();
            try
            {
                channel.KillExt(Axis, Reason);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Seven arguments pass through in the same order. The From/To pairs are not checked, so a
        /// To1 smaller than From1 reaches the inner channel exactly as given.
        /// </summary>
        public void LoadFileToIntegerVariable(int NBuf, string Var, int From1, int To1, int From2, int To2, string Filename)
        {
            channel.CaptureComm();
            try
            {
                // Filename is handed to the inner channel. No path check or file access happens in
                // this class.
                channel.LoadFileToIntegerVariable(NBuf, Var, From1, To1, From2, To2, Filename);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Same parameter list as LoadFileToIntegerVariable, calling the inner real-valued loader
        /// instead. The bracket spans the whole call.
        /// </summary>
        public void LoadFileToRealVariable(int NBuf, string Var, int From1, int To1, int From2, int To2, string Filename)
        {
            channel.CaptureComm();
            try
            {
                channel.LoadFileToRealVariable(NBuf, Var, From1, To1, From2, To2, Filename);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Eight arguments are passed in order. FirstPoint, Interval and LastPoint are ints, while
        /// Width and TbPeriod are doubles.
        /// </summary>
        public void PegI(int Flags, int Axis, double Width, int FirstPoint, int Interval, int LastPoint, int TbNumber, double TbPeriod)
        {
            channel.CaptureComm();
            try
            {
                channel.PegI(Flags, Axis, Width, FirstPoint, Interval, LastPoint, TbNumber, TbPeriod);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Differs from PegI by taking PointArray and StateArray as strings where PegI takes
        /// FirstPoint, Interval and LastPoint ints.
        /// </summary>
        public void PegR(int Flags, int Axis, double Width, string PointArray, string StateArray, int TbNumber, double TbPeriod)
        {
            channel.CaptureComm();
            try
            {
                channel.PegR(Flags, Axis, Width, PointArray, StateArray, TbNumber, TbPeriod);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Matrix is a string and Axes an object. Both are forwarded without parsing.
        /// </summary>
        public void Projection(object Axes, string Matrix)
        {
            channel.CaptureComm();
            try
            {
                channel.Projection(Axes, Matrix);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Flags, Axes and Point are passed as given. Each Segment call is bracketed separately
        /// from any other call made to build up a path.
        /// </summary>
        public void Segment(int Flags, object Axes, object Point)
        {
            channel.CaptureComm();
            try
            {
                channel.Segment(Flags, Axes, Point);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Sets acceleration for one Axis. The value is not stored, so GetAcceleration reads it
        /// back from the inner channel.
        /// </summary>
        public void SetAcceleration(int Axis, double Acceleration)
        {
            channel.CaptureComm();
            try
            {
                channel.SetAcceleration(Axis, Acceleration);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Same signature as SetAcceleration. The wrapper treats both identically, and only the
        /// inner member called differs.
        /// </summary>
        public void SetAccelerationImm(int Axis, double Acceleration)
        {
            channel.CaptureComm();
            try
            {
                channel.SetAccelerationImm(Axis, Acceleration);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Port and Value are both ints, and the wrapper does not range-check either one.
        /// </summary>
        public void SetAnalogOutput(int Port, int Value)
        {
            channel.CaptureComm();
            try
            {
                channel.SetAnalogOutput(Port, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The option value is not remembered here. GetCommOptions below reads it back through its
        /// own bracket.
        /// </summary>
        public void SetCommOptions(int Options)
        {
            channel.CaptureComm();
            try
            {
                channel.SetCommOptions(Options);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Key, Index and Value go to the inner SetConf in that order. GetConf takes the same Key
        /// and Index to read a value back.
        /// </summary>
        public void SetConf(int Key, int Index, double Value)
        {
            channel.CaptureComm();
            try
            {
                channel.SetConf(Key, Index, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Sets deceleration for one Axis. Paired with GetDeceleration, which has no cached value
        /// to fall back on.
        /// </summary>
        public void SetDeceleration(int Axis, double Deceleration)
        {
            channel.CaptureComm();
            try
            {
                channel.SetDeceleration(Axis, Deceleration);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The Imm twin of SetDeceleration, with an identical wrapper body.
        /// </summary>
        public void SetDecelerationImm(int Axis, double Deceleration)
        {
            channel.CaptureComm();
            try
            {
                channel.SetDecelerationImm(Axis, Deceleration);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The port-wide form takes a single Value for the whole Port. SetExtOutput below adds a
        /// Bit index instead.
        /// </summary>
        public void SetExtOutputPort(int Port, int Value)
        {
            channel.CaptureComm();
            try
            {
                channel.SetExtOutputPort(Port, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Port, Bit and Value are forwarded in order. Value is an int, and no 0/1 check is made
        /// here.
        /// </summary>
        public void SetExtOutput(int Port, int Bit, int Value)
        {
            channel.CaptureComm();
            try
            {
                channel.SetExtOutput(Port, Bit, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Writes a position for one Axis. A later GetFPosition is a separate bracket, so another
        /// thread's call can run between the two.
        /// </summary>
        public void SetFPosition(int Axis, double FPosition)
        {
            channel.CaptureComm();
            try
            {
                channel.SetFPosition(Axis, FPosition);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Mask is an int forwarded with Axis. GetFaultMask reads it back from the inner channel.
        /// </summary>
        public void SetFaultMask(int Axis, int Mask)
        {
            channel.CaptureComm();
            try
            {
                channel.SetFaultMask(Axis, Mask);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Keyed by Interrupt rather than Axis. Mask is forwarded as given.
        /// </summary>
        public void SetInterruptMask(int Interrupt, int Mask)
        {
            channel.CaptureComm();
            try
            {
                channel.SetInterruptMask(Interrupt, Mask);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Jerk for one Axis, forwarded as a double.
        /// </summary>
        public void SetJerk(int Axis, double Jerk)
        {
            channel.CaptureComm();
            try
            {
                channel.SetJerk(Axis, Jerk);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The Imm twin of SetJerk, with the same argument handling.
        /// </summary>
        public void SetJerkImm(int Axis, double Jerk)
        {
            channel.CaptureComm();
            try
            {
                channel.SetJerkImm(Axis, Jerk);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// KillDeceleration for one Axis. GetKillDeceleration reads it back separately.
        /// </summary>
        public void SetKillDeceleration(int Axis, double KillDeceleration)
        {
            channel.CaptureComm();
            try
            {
                channel.SetKillDeceleration(Axis, KillDeceleration);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The Imm twin of SetKillDeceleration.
        /// </summary>
        public void SetKillDecelerationImm(int Axis, double KillDeceleration)
        {
            channel.CaptureComm();
            try
            {
                channel.SetKillDecelerationImm(Axis, KillDeceleration);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Writes a whole Port with one int Value. SetOutput below targets a single Bit.
        /// </summary>
        public void SetOutputPort(int Port, int Value)
        {
            channel.CaptureComm();
            try
            {
                channel.SetOutputPort(Port, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Port, Bit and Value are passed in order, and none is checked here.
        /// </summary>
        public void SetOutput(int Port, int Bit, int Value)
        {
            channel.CaptureComm();
            try
            {
                channel.SetOutput(Port, Bit, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Writes an R position for one Axis. It is the counterpart of GetRPosition, as
        /// SetFPosition is of GetFPosition.
        /// </summary>
        public void SetRPosition(int Axis, double RPosition)
        {
            channel.CaptureComm();
            try
            {
                channel.SetRPosition(Axis, RPosition);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Mask for one Axis, read back through GetResponseMask.
        /// </summary>
        public void SetResponseMask(int Axis, int Mask)
        {
            channel.CaptureComm();
            try
            {
                channel.SetResponseMask(Axis, Mask);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Value is an int applied through the inner channel for the given Axis.
        /// GetSafetyInputPortInv reads it back.
        /// </summary>
        public void SetSafetyInputPortInv(int Axis, int Value)
        {
            channel.CaptureComm();
            try
            {
                channel.SetSafetyInputPortInv(Axis, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// IP is a string passed verbatim. No address parsing happens in the wrapper.
        /// </summary>
        public void SetServer(string IP)
        {
            channel.CaptureComm();
            try
            {
                channel.SetServer(IP);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Adds an int Port to SetServer's IP string. The wrapper applies no default port.
        /// </summary>
        public void SetServerExt(string IP, int Port)
        {
            channel.CaptureComm();
            try
            {
                channel.SetServerExt(IP, Port);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Username, Password and Domain are passed straight to the inner call. This class does not
        /// store or log any of them.
        /// </summary>
        public void SetServerExtLogin(string IP, int Port, string Username, string Password, string Domain)
        {
            channel.CaptureComm();
            try
            {
                channel.SetServerExtLogin(IP, Port, Username, Password, Domain);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Timeout is forwarded without bounds checking. It is not kept here, so GetTimeout reads
        /// the value back from the inner channel.
        /// </summary>
        public void SetTimeout(int Timeout)
        {
            channel.CaptureComm();
            try
            {
                channel.SetTimeout(Timeout);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Velocity for one Axis as a double. Read back by GetVelocity.
        /// </summary>
        public void SetVelocity(int Axis, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.SetVelocity(Axis, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The Imm twin of SetVelocity.
        /// </summary>
        public void SetVelocityImm(int Axis, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.SetVelocityImm(Axis, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Flags and Axis go to the inner Slave in declared order.
        /// </summary>
        public void Slave(int Flags, int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Slave(Flags, Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Slave plus two doubles, Left and Right, forwarded in order. No check is made that Left
        /// is below Right.
        /// </summary>
        public void SlaveStalled(int Flags, int Axis, double Left, double Right)
        {
            channel.CaptureComm();
            try
            {
                channel.SlaveStalled(Flags, Axis, Left, Right);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Flags, Axis and Period are forwarded. Period is a double and is not checked for zero or
        /// a negative value.
        /// </summary>
        public void Spline(int Flags, int Axis, double Period)
        {
            channel.CaptureComm();
            try
            {
                channel.Spline(Flags, Axis, Period);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The multi-axis Spline, with Axes as an object and a single Period for all of them.
        /// </summary>
        public void SplineM(int Flags, object Axes, double Period)
        {
            channel.CaptureComm();
            try
            {
                channel.SplineM(Flags, Axes, Period);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axes is forwarded as an object. The wrapper keeps no group list, so it cannot reject
        /// axes that were never grouped.
        /// </summary>
        public void Split(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.Split(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes no argument, and the bracket is the only added behaviour.
        /// </summary>
        public void SplitAll()
        {
            channel.CaptureComm();
            try
            {
                channel.SplitAll();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buffer is an int forwarded as given. RunBuffer and SuspendBuffer take the same kind of
        /// index.
        /// </summary>
        public void StopBuffer(int Buffer)
        {
            channel.CaptureComm();
            try
            {
                channel.StopBuffer(Buffer);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes no argument. WaitCollectEnd and CollectB use their own separate brackets.
        /// </summary>
        public void StopCollect()
        {
            channel.CaptureComm();
            try
            {
                channel.StopCollect();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Stops for one Axis only, with the argument forwarded unchanged.
        /// </summary>
        public void StopPeg(int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.StopPeg(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axes is forwarded as an object inside the bracket.
        /// </summary>
        public void Stopper(object Axes)
        {
            channel.CaptureComm();
            try
            {
                channel.Stopper(Axes);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buffer index forwarded as given. Each suspend is bracketed independently of StopBuffer
        /// or RunBuffer calls.
        /// </summary>
        public void SuspendBuffer(int Buffer)
        {
            channel.CaptureComm();
            try
            {
                channel.SuspendBuffer(Buffer);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The single-axis point move. Flags, Axis and Point are forwarded in order, and no
        /// velocity argument is passed here.
        /// </summary>
        public void ToPoint(int Flags, int Axis, double Point)
        {
            channel.CaptureComm();
            try
            {
                channel.ToPoint(Flags, Axis, Point);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Flags and Axis go through unchanged.
        /// </summary>
        public void Track(int Flags, int Axis)
        {
            channel.CaptureComm();
            try
            {
                channel.Track(Flags, Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// ReleaseComm runs only after the inner call returns, so the bracket lasts as long as the
        /// wait does, up to whatever Timeout the inner channel honours.
        /// </summary>
        public void WaitCollectEnd(int Timeout)
        {
            channel.CaptureComm();
            try
            {
                channel.WaitCollectEnd(Timeout);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Port, Bit, State and Timeout are forwarded in order. As with the other Wait members, the
        /// release waits for the inner call to finish.
        /// </summary>
        public void WaitInput(int Port, int Bit, int State, int Timeout)
        {
            channel.CaptureComm();
            try
            {
                channel.WaitInput(Port, Bit, State, Timeout);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axis and Timeout are forwarded. Other calls made through this wrapper, including from
        /// other threads, still enter their own CaptureComm while this call is inside its bracket.
        /// </summary>
        public void WaitLogicalMotionEnd(int Axis, int Timeout)
        {
            channel.CaptureComm();
            try
            {
                channel.WaitLogicalMotionEnd(Axis, Timeout);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The same bracket-spans-the-wait shape as WaitLogicalMotionEnd, calling the inner
        /// WaitMotionEnd instead.
        /// </summary>
        public void WaitMotionEnd(int Axis, int Timeout)
        {
            channel.CaptureComm();
            try
            {
                channel.WaitMotionEnd(Axis, Timeout);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axis, State and Timeout are passed in order. The State value is not limited to any range
        /// here.
        /// </summary>
        public void WaitMotorEnabled(int Axis, int State, int Timeout)
        {
            channel.CaptureComm();
            try
            {
                channel.WaitMotorEnabled(Axis, State, Timeout);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Iterations is an int forwarded without checks.
        /// </summary>
        public void SetIterations(int Iterations)
        {
            channel.CaptureComm();
            try
            {
                channel.SetIterations(Iterations);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Like every bracketed member, CancelOperation calls CaptureComm first and reaches the
        /// inner CancelOperation only after that call returns.
        /// </summary>
        public void CancelOperation()
        {
            channel.CaptureComm();
            try
            {
                channel.CancelOperation();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buffer and Timeout are forwarded. The bracket covers the full wait.
        /// </summary>
        public void WaitProgramEnd(int Buffer, int Timeout)
        {
            channel.CaptureComm();
            try
            {
                channel.WaitProgramEnd(Buffer, Timeout);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Each Fire member takes one int Param and calls the inner member of the same name.
        /// GeneralFire below takes the Interrupt as an argument instead of having it fixed by the
        /// method.
        /// </summary>
        public void FireACSPL_PROGRAM(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireACSPL_PROGRAM(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Same shape as FireACSPL_PROGRAM, with Param passed as given.
        /// </summary>
        public void FireCOMMAND(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireCOMMAND(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireCYCLE(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireCYCLE(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Param is forwarded unchanged. The wrapper gives this Fire member no priority, so it
        /// captures in sequence like the others.
        /// </summary>
        public void FireEMERGENCY(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireEMERGENCY(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireINPUT(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireINPUT(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireLOGICALMOTIONEND(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireLOGICALMOTIONEND(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// One of a pair with FireMARK2 below, differing only in which inner member is called.
        /// </summary>
        public void FireMARK1(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireMARK1(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireMARK2(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireMARK2(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireMESSAGE(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireMESSAGE(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Param is forwarded, and the bracket closes in finally even if the inner call throws.
        /// </summary>
        public void FireMOTIONFAILURE(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireMOTIONFAILURE(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireMOTIONPHASECHANGE(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireMOTIONPHASECHANGE(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireMOTIONSTART(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireMOTIONSTART(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FireMOTORFAILURE(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireMOTORFAILURE(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FirePEG(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FirePEG(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Same single-argument shape as the other Fire members.
        /// </summary>
        public void FirePHYSICALMOTIONEND(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FirePHYSICALMOTIONEND(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        public void FirePROGRAMEND(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FirePROGRAMEND(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The last of the single-argument Fire members. It is bracketed the same way.
        /// </summary>
        public void FireTRIGGER(int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.FireTRIGGER(Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Filename is passed verbatim, and no file I/O happens in this class. WriteLogFile,
        /// OpenLogFile and CloseLogFile use their own brackets.
        /// </summary>
        public void FlushLogFile(string Filename)
        {
            channel.CaptureComm();
            try
            {
                channel.FlushLogFile(Filename);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Both Interrupt and Param are ints forwarded in order. No check is made that Interrupt
        /// matches one of the ACSC_INTR_ property values.
        /// </summary>
        public void GeneralFire(int Interrupt, int Param)
        {
            channel.CaptureComm();
            try
            {
                channel.GeneralFire(Interrupt, Param);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// A return inside try is evaluated before the finally runs. The inner GetACSCHandle
        /// completes while captured, and ReleaseComm runs before the value reaches the caller.
        /// </summary>
        public int GetACSCHandle()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetACSCHandle();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads go through the same bracket as writes. There is no cached copy, so two calls can
        /// return different values.
        /// </summary>
        public double GetAcceleration(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetAcceleration(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The returned int comes straight from the inner channel for the given Port.
        /// </summary>
        public int GetAnalogInput(int Port)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetAnalogInput(Port);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The read-back counterpart of SetAnalogOutput.
        /// </summary>
        public int GetAnalogOutput(int Port)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetAnalogOutput(Port);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The state int is returned unmodified. No bit tests or decoding are done here.
        /// </summary>
        public int GetAxisState(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetAxisState(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes no argument and returns the inner int as is. It is bracketed like any other query.
        /// </summary>
        public int GetCOMLibraryVersion()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetCOMLibraryVersion();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back the value last set through SetCommOptions, or by any other route, from the
        /// inner channel.
        /// </summary>
        public int GetCommOptions()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetCommOptions();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Key and Index are forwarded, and the double is returned without conversion.
        /// </summary>
        public double GetConf(int Key, int Index)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetConf(Key, Index);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns the inner double for Axis. The value is the inner channel's current one, not one
        /// remembered from SetDeceleration.
        /// </summary>
        public double GetDeceleration(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetDeceleration(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Has no setter in this class. SetTimeout affects the value GetTimeout returns, not
        /// necessarily this one.
        /// </summary>
        public int GetDefaultTimeout()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetDefaultTimeout();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// ErrorCode is forwarded as given, and the string is returned as the inner channel
        /// produces it.
        /// </summary>
        public string GetErrorString(int ErrorCode)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetErrorString(ErrorCode);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// arrIPAddress is assigned by the inner call through its own out argument. If that call
        /// throws, the exception leaves after ReleaseComm, and the caller's variable is never read.
        /// </summary>
        public int GetEthernetCards(
            out object arrIPAddress,
            string BroadcastAddress)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetEthernetCards(out arrIPAddress, BroadcastAddress);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Port and Bit are forwarded, and the int is returned unmodified.
        /// </summary>
        public int GetExtInput(int Port, int Bit)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetExtInput(Port, Bit);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The whole-port read for external inputs, with no bit extraction done here.
        /// </summary>
        public int GetExtInputPort(int Port)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetExtInputPort(Port);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back a single external output bit written through SetExtOutput.
        /// </summary>
        public int GetExtOutput(int Port, int Bit)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetExtOutput(Port, Bit);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back an external output port written through SetExtOutputPort.
        /// </summary>
        public int GetExtOutputPort(int Port)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetExtOutputPort(Port);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns the raw fault int for Axis, unmodified.
        /// </summary>
        public int GetFault(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetFault(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back the mask written through SetFaultMask.
        /// </summary>
        public int GetFaultMask(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetFaultMask(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Position for one Axis as a double, read inside the bracket.
        /// </summary>
        public double GetFPosition(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetFPosition(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The velocity counterpart of GetFPosition, with the same single-axis bracket.
        /// </summary>
        public double GetFVelocity(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetFVelocity(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns a string with no caching. Each call goes back to the inner channel.
        /// </summary>
        public string GetFirmwareVersion()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetFirmwareVersion();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// bClear is an int, not a bool, and is forwarded as given.
        /// </summary>
        public string GetHistory(int bClear)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetHistory(bClear);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns the index-state int for Axis. ResetIndexState below takes the same Axis with a
        /// Mask.
        /// </summary>
        public int GetIndexState(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetIndexState(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Port and Bit in, int out, with no conversion to bool.
        /// </summary>
        public int GetInput(int Port, int Bit)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetInput(Port, Bit);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The whole-port read of inputs, returned as the inner int.
        /// </summary>
        public int GetInputPort(int Port)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetInputPort(Port);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Keyed by Interrupt. Reads back what SetInterruptMask wrote.
        /// </summary>
        public int GetInterruptMask(int Interrupt)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetInterruptMask(Interrupt);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back jerk for one Axis.
        /// </summary>
        public double GetJerk(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetJerk(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back kill deceleration for one Axis.
        /// </summary>
        public double GetKillDeceleration(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetKillDeceleration(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes no argument and returns the inner int, separately from GetCOMLibraryVersion.
        /// </summary>
        public int GetLibraryVersion()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetLibraryVersion();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns the int for Axis as given by the inner channel.
        /// </summary>
        public int GetMotionError(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetMotionError(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Paired with GetMotionError. The wrapper body is identical and only the inner member
        /// differs.
        /// </summary>
        public int GetMotorError(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetMotorError(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns the motor state int unmodified. No check against the ACSC_MST_ properties is
        /// made here.
        /// </summary>
        public int GetMotorState(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetMotorState(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back a single output bit.
        /// </summary>
        public int GetOutput(int Port, int Bit)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetOutput(Port, Bit);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back a whole output port.
        /// </summary>
        public int GetOutputPort(int Port)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetOutputPort(Port);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Three out arrays are filled by the inner call and handed back directly. The int return
        /// value comes from the same call, all inside one bracket.
        /// </summary>
        public int GetPCICards(out object arrBusNumber, out object arrSlotNumber, out object arrFunction)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetPCICards(out arrBusNumber, out arrSlotNumber, out arrFunction);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buffer index in, error int out.
        /// </summary>
        public int GetProgramError(int Buffer)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetProgramError(Buffer);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns the program state int for Buffer. Comparing it with the ACSC_PST_ properties is
        /// left to the caller.
        /// </summary>
        public int GetProgramState(int Buffer)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetProgramState(Buffer);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Position read for one Axis. It is the counterpart of SetRPosition.
        /// </summary>
        public double GetRPosition(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetRPosition(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Velocity read for one Axis, alongside GetRPosition.
        /// </summary>
        public double GetRVelocity(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetRVelocity(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back the mask set through SetResponseMask.
        /// </summary>
        public int GetResponseMask(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetResponseMask(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The second argument is named INPUT and is forwarded with Axis. The int result is
        /// returned unmodified.
        /// </summary>
        public int GetSafetyInput(int Axis, int INPUT)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetSafetyInput(Axis, INPUT);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Whole-port safety read for one Axis.
        /// </summary>
        public int GetSafetyInputPort(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetSafetyInputPort(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back the value written through SetSafetyInputPortInv.
        /// </summary>
        public int GetSafetyInputPortInv(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetSafetyInputPortInv(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Returns the inner string. No formatting is done here.
        /// </summary>
        public string GetSerialNumber()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetSerialNumber();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Timeout is forwarded, and the bracket is held for as long as the inner call takes to
        /// return a message.
        /// </summary>
        public string GetSingleMessage(int Timeout)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetSingleMessage(Timeout); ;
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back the timeout last applied, from the inner channel rather than from a copy held
        /// here.
        /// </summary>
        public int GetTimeout()
        {
            channel.CaptureComm();
            try
            {
                return channel.GetTimeout();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Reads back velocity for one Axis.
        /// </summary>
        public double GetVelocity(int Axis)
        {
            channel.CaptureComm();
            try
            {
                return channel.GetVelocity(Axis);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Send and Receive each get their own bracket. Nothing in this class stops another
        /// thread's call from running between a Send and the Receive that follows it.
        /// </summary>
        public string Receive()
        {
            channel.CaptureComm();
            try
            {
                return channel.Receive();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Axis and Mask are forwarded. The index state read by GetIndexState is not updated
        /// locally.
        /// </summary>
        public void ResetIndexState(int Axis, int Mask)
        {
            channel.CaptureComm();
            try
            {
                channel.ResetIndexState(Axis, Mask);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buffer and Label are passed as given. The Label string is not checked for emptiness.
        /// </summary>
        public void RunBuffer(int Buffer, string Label)
        {
            channel.CaptureComm();
            try
            {
                channel.RunBuffer(Buffer, Label);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Command is passed verbatim. Any reply is not read here, so that needs a separate Receive
        /// call with its own bracket.
        /// </summary>
        public void Send(string Command)
        {
            channel.CaptureComm();
            try
            {
                channel.Send(Command);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Sends Command and returns the inner string within a single bracket, unlike a Send
        /// followed by a Receive.
        /// </summary>
        public string Transaction(string Command)
        {
            channel.CaptureComm();
            try
            {
                return channel.Transaction(Command);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buffer index in, the inner string out.
        /// </summary>
        public string UploadBuffer(int Buffer)
        {
            channel.CaptureComm();
            try
            {
                return channel.UploadBuffer(Buffer);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Code, Facility and Severity are filled by the inner call and returned to the caller,
        /// along with its int result. COMErrorCode is passed as given.
        /// </summary>
        public int ParseCOMErrorCode(int COMErrorCode, out int Code, out int Facility, out int Severity)
        {
            channel.CaptureComm();
            try
            {
                return channel.ParseCOMErrorCode(COMErrorCode, out Code, out Facility, out Severity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The same shape as Transaction: the string is passed verbatim, and the string reply is
        /// returned from within one bracket.
        /// </summary>
        public string RawTransaction(string Command)
        {
            channel.CaptureComm();
            try
            {
                return channel.RawTransaction(Command);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Address is forwarded without alignment or range checks.
        /// </summary>
        public int ReadDPRAMInteger(int Address)
        {
            channel.CaptureComm();
            try
            {
                return channel.ReadDPRAMInteger(Address);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The double counterpart of ReadDPRAMInteger, with the same address handling.
        /// </summary>
        public double ReadDPRAMReal(int Address)
        {
            channel.CaptureComm();
            try
            {
                return channel.ReadDPRAMReal(Address);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Six arguments are forwarded in order, and the inner object is returned without
        /// conversion. Its runtime type depends on the inner channel.
        /// </summary>
        public object ReadVariable(
            string Variable,
            int NBuf,
            int From1,
            int To1,
            int From2,
            int To2)
        {
            channel.CaptureComm();
            try
            {
                return channel.ReadVariable(Variable, NBuf, From1, To1, From2, To2);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The same parameters as ReadVariable, calling the matrix-returning inner member. The
        /// result is still typed as object here.
        /// </summary>
        public object ReadVariableAsMatrix(
            string Variable,
            int NBuf,
            int From1,
            int To1,
            int From2,
            int To2)
        {
            channel.CaptureComm();
            try
            {
                return channel.ReadVariableAsMatrix(Variable, NBuf, From1, To1, From2, To2);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes two single indices, Ind1 and Ind2, instead of From/To ranges. The object comes
        /// back as is.
        /// </summary>
        public object ReadVariableAsScalar(string Variable, int NBuf, int Ind1, int Ind2)
        {
            channel.CaptureComm();
            try
            {
                return channel.ReadVariableAsScalar(Variable, NBuf, Ind1, Ind2);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The same parameter list as ReadVariable, calling the vector-returning inner member.
        /// </summary>
        public object ReadVariableAsVector(
            string Variable,
            int NBuf,
            int From1,
            int To1,
            int From2,
            int To2)
        {
            channel.CaptureComm();
            try
            {
                return channel.ReadVariableAsVector(Variable, NBuf, From1, To1, From2, To2);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Writes an int at Address. ReadDPRAMInteger is a separate bracket, so a read-after-write
        /// is not grouped.
        /// </summary>
        public void WriteDPRAMInteger(int Address, int Value)
        {
            channel.CaptureComm();
            try
            {
                channel.WriteDPRAMInteger(Address, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Writes a double at Address, with the same handling as the integer form.
        /// </summary>
        public void WriteDPRAMReal(int Address, double Value)
        {
            channel.CaptureComm();
            try
            {
                channel.WriteDPRAMReal(Address, Value);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buf is passed verbatim to the inner log writer. Nothing is buffered in this class.
        /// </summary>
        public void WriteLogFile(string Buf)
        {
            channel.CaptureComm();
            try
            {
                channel.WriteLogFile(Buf);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Value comes first here, unlike ReadVariable, followed by the same Variable, NBuf and
        /// From/To arguments, all forwarded in order.
        /// </summary>
        public void WriteVariable(object Value, string Variable, int NBuf, int From1, int To1, int From2, int To2)
        {
            channel.CaptureComm();
            try
            {
                channel.WriteVariable(Value, Variable, NBuf, From1, To1, From2, To2);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// This property has no bracket. Each read re-evaluates the expression and queries the
        /// inner channel, so no value is cached.
        /// </summary>
        public int ACSC_AMF_VELOCITYLOCK => channel.ACSC_AMF_VELOCITYLOCK;

        /// <summary>
        /// Read straight from the inner channel on every access, like the other ACSC_ properties.
        /// </summary>
        public int ACSC_DEFAULT_REMOTE_PORT => channel.ACSC_DEFAULT_REMOTE_PORT;

        /// <summary>
        /// Axis, Point and Velocity are forwarded as given.
        /// </summary>
        public void AddPVPoint(int Axis, double Point, double Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.AddPVPoint(Axis, Point, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Point and Velocity are both objects here, one per axis in Axes, and the wrapper does not
        /// check that their lengths match.
        /// </summary>
        public void AddPVPointM(object Axes, object Point, object Velocity)
        {
            channel.CaptureComm();
            try
            {
                channel.AddPVPointM(Axes, Point, Velocity);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// AddPVPoint plus a TimeInterval double, forwarded last.
        /// </summary>
        public void AddPVTPoint(int Axis, double Point, double Velocity, double TimeInterval)
        {
            channel.CaptureComm();
            try
            {
                channel.AddPVTPoint(Axis, Point, Velocity, TimeInterval);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The multi-axis AddPVTPoint. TimeInterval stays a single double shared by all Axes.
        /// </summary>
        public void AddPVTPointM(object Axes, object Point, object Velocity, double TimeInterval)
        {
            channel.CaptureComm();
            try
            {
                channel.AddPVTPointM(Axes, Point, Velocity, TimeInterval);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The single-axis form of AddPointM, with Axis an int and Point a double.
        /// </summary>
        public void AddPoint(int Axis, double Point)
        {
            channel.CaptureComm();
            try
            {
                channel.AddPoint(Axis, Point);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Program is passed verbatim to be appended to Buffer. LoadBuffer below takes the same
        /// pair.
        /// </summary>
        public void AppendBuffer(int Buffer, string Program)
        {
            channel.CaptureComm();
            try
            {
                channel.AppendBuffer(Buffer, Program);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// FromLine and ToLine are forwarded unchecked, so an empty or reversed range reaches the
        /// inner call as given.
        /// </summary>
        public void ClearBuffer(int Buffer, int FromLine, int ToLine)
        {
            channel.CaptureComm();
            try
            {
                channel.ClearBuffer(Buffer, FromLine, ToLine);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Takes no argument and is bracketed.
        /// </summary>
        public void ClearVariables()
        {
            channel.CaptureComm();
            try
            {
                channel.ClearVariables();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Bracketed like other calls, so ReleaseComm is still called on the inner channel in
        /// finally after CloseComm returns or throws.
        /// </summary>
        public void CloseComm()
        {
            channel.CaptureComm();
            try
            {
                channel.CloseComm();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Counterpart of OpenHistoryBuffer. Each is bracketed on its own.
        /// </summary>
        public void CloseHistoryBuffer()
        {
            channel.CaptureComm();
            try
            {
                channel.CloseHistoryBuffer();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Counterpart of OpenLogFile, with no argument.
        /// </summary>
        public void CloseLogFile()
        {
            channel.CaptureComm();
            try
            {
                channel.CloseLogFile();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Counterpart of OpenMessageBuffer.
        /// </summary>
        public void CloseMessageBuffer()
        {
            channel.CaptureComm();
            try
            {
                channel.CloseMessageBuffer();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Five arguments are forwarded in order. Array and Vars are strings passed verbatim, and
        /// NSample and Period are ints not checked for zero.
        /// </summary>
        public void CollectB(int Flags, string Array, int NSample, int Period, string Vars)
        {
            channel.CaptureComm();
            try
            {
                channel.CollectB(Flags, Array, NSample, Period, Vars);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// CommandName is passed verbatim. Unlike Transaction, no reply is returned.
        /// </summary>
        public void Command(string CommandName)
        {
            channel.CaptureComm();
            try
            {
                channel.Command(CommandName);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Buffer index forwarded as given.
        /// </summary>
        public void CompileBuffer(int Buffer)
        {
            channel.CaptureComm();
            try
            {
                channel.CompileBuffer(Buffer);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Type is an int and Name a string, both forwarded. The wrapper does not record declared
        /// names.
        /// </summary>
        public void DeclareVariable(int Type, string Name)
        {
            channel.CaptureComm();
            try
            {
                channel.DeclareVariable(Type, Name);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Program is forwarded for Buffer. Compiling and running are separate bracketed calls,
        /// through CompileBuffer and RunBuffer.
        /// </summary>
        public void LoadBuffer(int Buffer, string Program)
        {
            channel.CaptureComm();
            try
            {
                channel.LoadBuffer(Buffer, Program);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Filename is handed to the inner channel, and no file access happens here.
        /// </summary>
        public void LoadBuffersFromFile(string Filename)
        {
            channel.CaptureComm();
            try
            {
                channel.LoadBuffersFromFile(Filename);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// The inner CaptureComm is called before any connection is opened by this call, because
        /// the capture precedes the forwarded call.
        /// </summary>
        public void OpenCommDirect()
        {
            channel.CaptureComm();
            try
            {
                channel.OpenCommDirect();
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Address and Protocol are forwarded. ACSC_SOCKET_DGRAM_PORT and ACSC_SOCKET_STREAM_PORT
        /// at the end are read from the same inner channel.
        /// </summary>
        public void OpenCommEthernet(string Address, int Protocol)
        {
            channel.CaptureComm();
            try
            {
                channel.OpenCommEthernet(Address, Protocol);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// SlotNumber is forwarded as given, within the same capture-first order as the other Open
        /// members.
        /// </summary>
        public void OpenCommPCI(int SlotNumber)
        {
            channel.CaptureComm();
            try
            {
                channel.OpenCommPCI(SlotNumber);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Port and BaudRate are forwarded without validation.
        /// </summary>
        public void OpenCommSerial(int Port, int BaudRate)
        {
            channel.CaptureComm();
            try
            {
                channel.OpenCommSerial(Port, BaudRate);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Size is forwarded and not checked for zero.
        /// </summary>
        public void OpenHistoryBuffer(int Size)
        {
            channel.CaptureComm();
            try
            {
                channel.OpenHistoryBuffer(Size);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Filename is passed verbatim and stays open until CloseLogFile. The wrapper does not
        /// track whether a log is open.
        /// </summary>
        public void OpenLogFile(string Filename)
        {
            channel.CaptureComm();
            try
            {
                channel.OpenLogFile(Filename);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Size is forwarded as given, and CloseMessageBuffer undoes it through its own bracket.
        /// </summary>
        public void OpenMessageBuffer(int Size)
        {
            channel.CaptureComm();
            try
            {
                channel.OpenMessageBuffer(Size);
            }
            finally
            {
                channel.ReleaseComm();
            }
        }

        /// <summary>
        /// Like the properties above it, this has no capture or release. The getter simply
        /// evaluates the inner property each time.
        /// </summary>
        public int ACSC_AUTO => channel.ACSC_AUTO;

        public int ACSC_INT_TYPE => channel.ACSC_INT_TYPE;

        public int ACSC_MAX_LINE => channel.ACSC_MAX_LINE;

        public int ACSC_REAL_TYPE => channel.ACSC_REAL_TYPE;

        /// <summary>
        /// The ACSC_AMF_ group that starts here reads straight from the inner channel, one inner
        /// read per access.
        /// </summary>
        public int ACSC_AMF_CUBIC => channel.ACSC_AMF_CUBIC;

        public int ACSC_AMF_CYCLIC => channel.ACSC_AMF_CYCLIC;

        public int ACSC_AMF_ENDVELOCITY => channel.ACSC_AMF_ENDVELOCITY;

        public int ACSC_AMF_EXTRAPOLATED => channel.ACSC_AMF_EXTRAPOLATED;

        public int ACSC_AMF_MAXIMUM => channel.ACSC_AMF_MAXIMUM;

        public int ACSC_AMF_POSITIONLOCK => channel.ACSC_AMF_POSITIONLOCK;

        public int ACSC_AMF_RELATIVE => channel.ACSC_AMF_RELATIVE;

        public int ACSC_AMF_STALLED => channel.ACSC_AMF_STALLED;

        public int ACSC_AMF_SYNCHRONOUS => channel.ACSC_AMF_SYNCHRONOUS;

        public int ACSC_AMF_VARTIME => channel.ACSC_AMF_VARTIME;

        public int ACSC_AMF_VELOCITY => channel.ACSC_AMF_VELOCITY;

        public int ACSC_AMF_WAIT => channel.ACSC_AMF_WAIT;

        /// <summary>
        /// The ACSC_AST_ properties are unbracketed inner reads. GetAxisState returns an int that
        /// callers may compare with them.
        /// </summary>
        public int ACSC_AST_ACC => channel.ACSC_AST_ACC;

        public int ACSC_AST_DC => channel.ACSC_AST_DC;

        public int ACSC_AST_LEAD => channel.ACSC_AST_LEAD;

        public int ACSC_AST_MOVE => channel.ACSC_AST_MOVE;

        public int ACSC_AST_PEG => channel.ACSC_AST_PEG;

        public int ACSC_AST_POSLOCK => channel.ACSC_AST_POSLOCK;

        public int ACSC_AST_SEGMENT => channel.ACSC_AST_SEGMENT;

        public int ACSC_AST_VELLOCK => channel.ACSC_AST_VELLOCK;

        /// <summary>
        /// The axis-number properties delegate with no caching, so changing the inner channel's
        /// values would be seen on the next read.
        /// </summary>
        public int ACSC_AXIS_A => channel.ACSC_AXIS_A;

        public int ACSC_AXIS_B => channel.ACSC_AXIS_B;

        public int ACSC_AXIS_C => channel.ACSC_AXIS_C;

        public int ACSC_AXIS_D => channel.ACSC_AXIS_D;

        public int ACSC_AXIS_T => channel.ACSC_AXIS_T;

        public int ACSC_AXIS_X => channel.ACSC_AXIS_X;

        public int ACSC_AXIS_Y => channel.ACSC_AXIS_Y;

        public int ACSC_AXIS_Z => channel.ACSC_AXIS_Z;

        /// <summary>
        /// The rotation-direction values come from the inner channel unbracketed.
        /// </summary>
        public int ACSC_CLOCKWISE => channel.ACSC_CLOCKWISE;

        public int ACSC_COMM_AUTORECOVER_HW_ERROR => channel.ACSC_COMM_AUTORECOVER_HW_ERROR;

        public int ACSC_COMM_USE_CHECKSUM => channel.ACSC_COMM_USE_CHECKSUM;

        /// <summary>
        /// The ACSC_CONF_ key properties pass through to the inner channel, for use with SetConf
        /// and GetConf.
        /// </summary>
        public int ACSC_CONF_BRAKE_OUT_KEY => channel.ACSC_CONF_BRAKE_OUT_KEY;

        public int ACSC_CONF_DIGITAL_SOURCE_KEY => channel.ACSC_CONF_DIGITAL_SOURCE_KEY;

        public int ACSC_CONF_ENCODER_KEY => channel.ACSC_CONF_ENCODER_KEY;

        public int ACSC_CONF_INT_EDGE_KEY => channel.ACSC_CONF_INT_EDGE_KEY;

        public int ACSC_CONF_MFLAGS9_KEY => channel.ACSC_CONF_MFLAGS9_KEY;

        public int ACSC_CONF_OUT_KEY => channel.ACSC_CONF_OUT_KEY;

        public int ACSC_CONF_SP_OUT_PINS_KEY => channel.ACSC_CONF_SP_OUT_PINS_KEY;

        public int ACSC_CONF_WORD1_KEY => channel.ACSC_CONF_WORD1_KEY;

        public int ACSC_COUNTERCLOCKWISE => channel.ACSC_COUNTERCLOCKWISE;

        public int ACSC_DCF_CYCLIC => channel.ACSC_DCF_CYCLIC;

        public int ACSC_DCF_TEMPORAL => channel.ACSC_DCF_TEMPORAL;

        /// <summary>
        /// The ACSC_INTR_ group matches the Fire members by name. Each getter is a direct inner
        /// read.
        /// </summary>
        public int ACSC_INTR_ACSPL_PROGRAM => channel.ACSC_INTR_ACSPL_PROGRAM;

        public int ACSC_INTR_COMMAND => channel.ACSC_INTR_COMMAND;

        public int ACSC_INTR_CYCLE => channel.ACSC_INTR_CYCLE;

        public int ACSC_INTR_EMERGENCY => channel.ACSC_INTR_EMERGENCY;

        public int ACSC_INTR_INPUT => channel.ACSC_INTR_INPUT;

        public int ACSC_INTR_LOGICAL_MOTION_END => channel.ACSC_INTR_LOGICAL_MOTION_END;

        public int ACSC_INTR_MARK1 => channel.ACSC_INTR_MARK1;

        public int ACSC_INTR_MARK2 => channel.ACSC_INTR_MARK2;

        public int ACSC_INTR_MESSAGE => channel.ACSC_INTR_MESSAGE;

        public int ACSC_INTR_MOTION_FAILURE => channel.ACSC_INTR_MOTION_FAILURE;

        public int ACSC_INTR_MOTION_PHASE_CHANGE => channel.ACSC_INTR_MOTION_PHASE_CHANGE;

        public int ACSC_INTR_MOTION_START => channel.ACSC_INTR_MOTION_START;

        public int ACSC_INTR_MOTOR_FAILURE => channel.ACSC_INTR_MOTOR_FAILURE;

        public int ACSC_INTR_PEG => channel.ACSC_INTR_PEG;

        public int ACSC_INTR_PHYSICAL_MOTION_END => channel.ACSC_INTR_PHYSICAL_MOTION_END;

        public int ACSC_INTR_PROGRAM_END => channel.ACSC_INTR_PROGRAM_END;

        public int ACSC_INTR_TRIGGER => channel.ACSC_INTR_TRIGGER;

        /// <summary>
        /// The index-state properties are unbracketed pass-throughs.
        /// </summary>
        public int ACSC_IST_IND => channel.ACSC_IST_IND;

        public int ACSC_IST_IND2 => channel.ACSC_IST_IND2;

        public int ACSC_IST_MARK => channel.ACSC_IST_MARK;

        public int ACSC_IST_MARK2 => channel.ACSC_IST_MARK2;

        /// <summary>
        /// The axis mask properties read from the inner channel each time.
        /// </summary>
        public int ACSC_MASK_AXIS_A => channel.ACSC_MASK_AXIS_A;

        public int ACSC_MASK_AXIS_B => channel.ACSC_MASK_AXIS_B;

        public int ACSC_MASK_AXIS_C => channel.ACSC_MASK_AXIS_C;

        public int ACSC_MASK_AXIS_D => channel.ACSC_MASK_AXIS_D;

        public int ACSC_MASK_AXIS_T => channel.ACSC_MASK_AXIS_T;

        public int ACSC_MASK_AXIS_X => channel.ACSC_MASK_AXIS_X;

        public int ACSC_MASK_AXIS_Y => channel.ACSC_MASK_AXIS_Y;

        public int ACSC_MASK_AXIS_Z => channel.ACSC_MASK_AXIS_Z;

        /// <summary>
        /// The buffer mask properties follow the same pass-through pattern.
        /// </summary>
        public int ACSC_MASK_BUFFER_0 => channel.ACSC_MASK_BUFFER_0;

        public int ACSC_MASK_BUFFER_1 => channel.ACSC_MASK_BUFFER_1;

        public int ACSC_MASK_BUFFER_2 => channel.ACSC_MASK_BUFFER_2;

        public int ACSC_MASK_BUFFER_3 => channel.ACSC_MASK_BUFFER_3;

        public int ACSC_MASK_BUFFER_4 => channel.ACSC_MASK_BUFFER_4;

        public int ACSC_MASK_BUFFER_5 => channel.ACSC_MASK_BUFFER_5;

        public int ACSC_MASK_BUFFER_6 => channel.ACSC_MASK_BUFFER_6;

        public int ACSC_MASK_BUFFER_7 => channel.ACSC_MASK_BUFFER_7;

        public int ACSC_MASK_BUFFER_8 => channel.ACSC_MASK_BUFFER_8;

        public int ACSC_MASK_BUFFER_9 => channel.ACSC_MASK_BUFFER_9;

        /// <summary>
        /// The input mask properties are ordered as the interface lists them, not numerically, and
        /// each is an inner read.
        /// </summary>
        public int ACSC_MASK_INPUT_0 => channel.ACSC_MASK_INPUT_0;

        public int ACSC_MASK_INPUT_1 => channel.ACSC_MASK_INPUT_1;

        public int ACSC_MASK_INPUT_10 => channel.ACSC_MASK_INPUT_10;

        public int ACSC_MASK_INPUT_11 => channel.ACSC_MASK_INPUT_11;

        public int ACSC_MASK_INPUT_12 => channel.ACSC_MASK_INPUT_12;

        public int ACSC_MASK_INPUT_13 => channel.ACSC_MASK_INPUT_13;

        public int ACSC_MASK_INPUT_14 => channel.ACSC_MASK_INPUT_14;

        public int ACSC_MASK_INPUT_15 => channel.ACSC_MASK_INPUT_15;

        public int ACSC_MASK_INPUT_16 => channel.ACSC_MASK_INPUT_16;

        public int ACSC_MASK_INPUT_17 => channel.ACSC_MASK_INPUT_17;

        public int ACSC_MASK_INPUT_18 => channel.ACSC_MASK_INPUT_18;

        public int ACSC_MASK_INPUT_19 => channel.ACSC_MASK_INPUT_19;

        public int ACSC_MASK_INPUT_2 => channel.ACSC_MASK_INPUT_2;

        public int ACSC_MASK_INPUT_20 => channel.ACSC_MASK_INPUT_20;

        public int ACSC_MASK_INPUT_21 => channel.ACSC_MASK_INPUT_21;

        public int ACSC_MASK_INPUT_22 => channel.ACSC_MASK_INPUT_22;

        public int ACSC_MASK_INPUT_23 => channel.ACSC_MASK_INPUT_23;

        public int ACSC_MASK_INPUT_24 => channel.ACSC_MASK_INPUT_24;

        public int ACSC_MASK_INPUT_25 => channel.ACSC_MASK_INPUT_25;

        public int ACSC_MASK_INPUT_26 => channel.ACSC_MASK_INPUT_26;

        public int ACSC_MASK_INPUT_27 => channel.ACSC_MASK_INPUT_27;

        public int ACSC_MASK_INPUT_28 => channel.ACSC_MASK_INPUT_28;

        public int ACSC_MASK_INPUT_29 => channel.ACSC_MASK_INPUT_29;

        public int ACSC_MASK_INPUT_3 => channel.ACSC_MASK_INPUT_3;

        public int ACSC_MASK_INPUT_30 => channel.ACSC_MASK_INPUT_30;

        public int ACSC_MASK_INPUT_31 => channel.ACSC_MASK_INPUT_31;

        public int ACSC_MASK_INPUT_4 => channel.ACSC_MASK_INPUT_4;

        public int ACSC_MASK_INPUT_5 => channel.ACSC_MASK_INPUT_5;

        public int ACSC_MASK_INPUT_6 => channel.ACSC_MASK_INPUT_6;

        public int ACSC_MASK_INPUT_7 => channel.ACSC_MASK_INPUT_7;

        public int ACSC_MASK_INPUT_8 => channel.ACSC_MASK_INPUT_8;

        public int ACSC_MASK_INPUT_9 => channel.ACSC_MASK_INPUT_9;

        /// <summary>
        /// Motor-state properties that callers may compare with GetMotorState results, read from
        /// the inner channel.
        /// </summary>
        public int ACSC_MST_ACC => channel.ACSC_MST_ACC;

        public int ACSC_MST_ENABLE => channel.ACSC_MST_ENABLE;

        public int ACSC_MST_INPOS => channel.ACSC_MST_INPOS;

        public int ACSC_MST_MOVE => channel.ACSC_MST_MOVE;

        public int ACSC_NEGATIVE_DIRECTION => channel.ACSC_NEGATIVE_DIRECTION;

        public int ACSC_NONE => channel.ACSC_NONE;

        /// <summary>
        /// Program-state properties to compare with GetProgramState, each read straight through.
        /// </summary>
        public int ACSC_PST_AUTO => channel.ACSC_PST_AUTO;

        public int ACSC_PST_COMPILED => channel.ACSC_PST_COMPILED;

        public int ACSC_PST_DEBUG => channel.ACSC_PST_DEBUG;

        public int ACSC_PST_RUN => channel.ACSC_PST_RUN;

        public int ACSC_PST_SUSPEND => channel.ACSC_PST_SUSPEND;

        public int ACSC_POSITIVE_DIRECTION => channel.ACSC_POSITIVE_DIRECTION;

        /// <summary>
        /// The ACSC_SAFETY_ group delegates to the inner channel, one read per access.
        /// </summary>
        public int ACSC_SAFETY_AL => channel.ACSC_SAFETY_AL;

        public int ACSC_SAFETY_CL => channel.ACSC_SAFETY_CL;

        public int ACSC_SAFETY_CPE => channel.ACSC_SAFETY_CPE;

        public int ACSC_SAFETY_DRIVE => channel.ACSC_SAFETY_DRIVE;

        public int ACSC_SAFETY_ENC => channel.ACSC_SAFETY_ENC;

        public int ACSC_SAFETY_ENC2 => channel.ACSC_SAFETY_ENC2;

        public int ACSC_SAFETY_ENC2NC => channel.ACSC_SAFETY_ENC2NC;

        public int ACSC_SAFETY_ENCNC => channel.ACSC_SAFETY_ENCNC;

        public int ACSC_SAFETY_ES => channel.ACSC_SAFETY_ES;

        public int ACSC_SAFETY_HOT => channel.ACSC_SAFETY_HOT;

        public int ACSC_SAFETY_INT => channel.ACSC_SAFETY_INT;

        public int ACSC_SAFETY_INTGR => channel.ACSC_SAFETY_INTGR;

        public int ACSC_SAFETY_LL => channel.ACSC_SAFETY_LL;

        public int ACSC_SAFETY_LL2 => channel.ACSC_SAFETY_LL2;

        public int ACSC_SAFETY_MEM => channel.ACSC_SAFETY_MEM;

        public int ACSC_SAFETY_PE => channel.ACSC_SAFETY_PE;

        public int ACSC_SAFETY_PROG => channel.ACSC_SAFETY_PROG;

        public int ACSC_SAFETY_RL => channel.ACSC_SAFETY_RL;

        public int ACSC_SAFETY_RL2 => channel.ACSC_SAFETY_RL2;

        public int ACSC_SAFETY_SLL => channel.ACSC_SAFETY_SLL;

        public int ACSC_SAFETY_SP => channel.ACSC_SAFETY_SP;

        public int ACSC_SAFETY_SRL => channel.ACSC_SAFETY_SRL;

        public int ACSC_SAFETY_TIME => channel.ACSC_SAFETY_TIME;

        public int ACSC_SAFETY_VL => channel.ACSC_SAFETY_VL;

        /// <summary>
        /// Both socket properties at the end read straight from the inner channel without a
        /// bracket.
        /// </summary>
        public int ACSC_SOCKET_DGRAM_PORT => channel.ACSC_SOCKET_DGRAM_PORT;

        /// <summary>
        /// The last member. Like the other constants it has no try/finally and no capture.
        /// </summary>
        public int ACSC_SOCKET_STREAM_PORT => channel.ACSC_SOCKET_STREAM_PORT;
    }
}
