/*
 * Stand-in for SPIIPLUSCOM450Lib.ChannelClass, the COM channel to the motion controller. It is a
 * plain simulated controller held in memory: eight axes with their commanded and feedback
 * positions, velocity settings and motor state, the controller variables the axis code reads and
 * writes (standard per-axis variables, plus globals declared by GLOBAL lines of loaded program
 * buffers or created by a first write), and ten program buffers holding loaded program text.
 * A point-to-point move takes its target as the new position at once and reports motion start and
 * end; a jog runs at its velocity until halted; the buffer routines the axis code starts by label
 * run briefly on a worker thread and report program end: MOVE_TO_HOME homes the buffer's axis to zero, the
 * RAISE/LOWER/PARTIAL_RAISE_PINS routines move it to the position variable of that pin state,
 * RECOVER_* re-enable it. A point-to-point target beyond the axis's SRLIMIT or SLLIMIT is refused: the
 * motion is killed as it starts, and the FAULT word holds the software limit bit (as 004's
 * AcsFaultConverter reads it) until the next move within the limits. The connection address is only checked and
 * kept: the controller runs inside this process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace SPIIPLUSCOM450Lib
{
    public partial class ChannelClass : Channel
    {
        private const int AxisCount = 8;
        private const int BufferCount = 10;
        private const int None = -1;
        private const int AmfRelative = 0x02;
        private const int MstEnabled = 0x01;
        private const int MstInPosition = 0x10;
        private const int MstMoving = 0x20;
        private const int MflagsHomed = 0x08;
        private const int FaultSrl = 0x40;
        private const int FaultSll = 0x80;
        /// <summary>Milliseconds a program routine runs before it ends.</summary>
        private const int ProgramTime = 20;
        private const int DgramPort = 700;
        private const int StreamPort = 701;
        private const int PstCompiled = 0x01;
        private const int PstRun = 0x02;
        private const int PstSuspend = 0x04;
        private const int PstDebug = 0x20;
        private const int PstAuto = 0x80;

        private static readonly Regex GlobalDeclaration = new Regex(
            @"^\s*GLOBAL\s+(INT|REAL)\s+(\w+)\s*(?:\(\s*(\d+)\s*\))?\s*(?:\(\s*(\d+)\s*\))?",
            RegexOptions.IgnoreCase | RegexOptions.Multiline);

        private readonly object commLock = new object();
        private readonly object stateLock = new object();
        private readonly Dictionary<string, Variable> variables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        private readonly SimulatedAxis[] axes = new SimulatedAxis[AxisCount];
        private readonly string[] buffers = new string[BufferCount];
        private readonly bool[] compiled = new bool[BufferCount];
        private readonly bool[] running = new bool[BufferCount];
        private readonly ManualResetEvent[] programEnded = new ManualResetEvent[BufferCount];
        private bool open;
        private string address;

        public ChannelClass()
        {
            for (int i = 0; i < AxisCount; i++)
            {
                this.axes[i] = new SimulatedAxis();
                this.axes[i].Enabled = true;
            }

            for (int i = 0; i < BufferCount; i++)
            {
                this.buffers[i] = string.Empty;
                this.programEnded[i] = new ManualResetEvent(true);
            }

            this.Declare("VEL", false, AxisCount, 1, 10000.0);
            this.Declare("ACC", false, AxisCount, 1, 100000.0);
            this.Declare("DEC", false, AxisCount, 1, 100000.0);
            this.Declare("KDEC", false, AxisCount, 1, 1000000.0);
            this.Declare("JERK", false, AxisCount, 1, 1000000.0);
            // The limits of a stage, in counts of 0.1 nm (the axis code's 10000 per micrometer): 300 mm/s, 10 m/s2.
            this.Declare("XVEL", false, AxisCount, 1, 3e9);
            this.Declare("XACC", false, AxisCount, 1, 1e11);
            this.Declare("SLLIMIT", false, AxisCount, 1, -1000000.0);
            this.Declare("SRLIMIT", false, AxisCount, 1, 1000000.0);
            this.Declare("TARGRAD", false, AxisCount, 1, 0.0);
            this.Declare("EFAC", false, AxisCount, 1, 1.0);
            this.Declare("STEPF", false, AxisCount, 1, 1.0);
            this.Declare("MFLAGS", true, AxisCount, 1, 0.0);
            this.Declare("FAULT", true, AxisCount, 1, 0.0);
            this.Declare("MERR", true, AxisCount, 1, 0.0);
            this.Declare("IN", true, AxisCount, 1, 0.0);
            this.Declare("FPOS", false, AxisCount, 1, 0.0);
            this.Declare("RPOS", false, AxisCount, 1, 0.0);
            this.Declare("APOS", false, AxisCount, 1, 0.0);
            this.Declare("FVEL", false, AxisCount, 1, 0.0);
            this.Declare("RVEL", false, AxisCount, 1, 0.0);
            this.Declare("MST", true, AxisCount, 1, 0.0);
        }

        public event ChannelEventHandler MOTIONFAILURE;
        public event ChannelEventHandler MOTORFAILURE;
        public event ChannelEventHandler MOTIONSTART;
        public event ChannelEventHandler LOGICALMOTIONEND;
        public event ChannelEventHandler PHYSICALMOTIONEND;
        public event ChannelEventHandler PROGRAMEND;

        /// <summary>The address given to OpenCommEthernet, or null.</summary>
        public string Address
        {
            get { return this.address; }
        }

        public int ACSC_NONE { get { return None; } }

        public int ACSC_PST_COMPILED { get { return PstCompiled; } }

        public int ACSC_PST_RUN { get { return PstRun; } }

        public int ACSC_PST_SUSPEND { get { return PstSuspend; } }

        public int ACSC_PST_DEBUG { get { return PstDebug; } }

        public int ACSC_PST_AUTO { get { return PstAuto; } }

        #region Communication

        public void CaptureComm()
        {
            Monitor.Enter(this.commLock);
        }

        public void ReleaseComm()
        {
            Monitor.Exit(this.commLock);
        }

        /// <summary>Connects to the simulator, which is this object.</summary>
        public void OpenCommDirect()
        {
            this.open = true;
        }

        public void OpenCommEthernet(string Address, int Protocol)
        {
            IPAddress parsed;
            if (string.IsNullOrEmpty(Address) || !IPAddress.TryParse(Address, out parsed))
            {
                throw Error(131, "Invalid controller address '" + Address + "'.");
            }

            if (Protocol != DgramPort && Protocol != StreamPort)
            {
                throw Error(132, "Invalid ethernet protocol " + Protocol + ".");
            }

            this.address = Address;
            this.open = true;
        }

        /// <summary>
        /// This stub always throws, whereas the library opens the controller card in the given PCI
        /// slot when one is present.
        /// </summary>
        public void OpenCommPCI(int SlotNumber)
        {
            throw Error(133, "No PCI controller card is present.");
        }

        /// <summary>
        /// This stub always throws, whereas the library opens a serial connection to a controller
        /// on that port at the given baud rate.
        /// </summary>
        public void OpenCommSerial(int Port, int BaudRate)
        {
            throw Error(134, "No controller answers on serial port " + Port + ".");
        }

        public void CloseComm()
        {
            this.open = false;
        }

        /// <summary>
        /// Splits an HRESULT raised by this channel into its code, facility and severity; returns the code.
        /// </summary>
        public int ParseCOMErrorCode(int COMErrorCode, out int Code, out int Facility, out int Severity)
        {
            Code = COMErrorCode & 0xFFFF;
            Facility = (COMErrorCode >> 16) & 0x1FFF;
            Severity = (COMErrorCode >> 31) & 0x1;
            return Code;
        }

        #endregion

        #region Program buffers

        public void LoadBuffer(int Buffer, string Program)
        {
            lock (this.stateLock)
            {
                this.CheckBuffer(Buffer);
                this.buffers[Buffer] = Program ?? string.Empty;
                this.compiled[Buffer] = false;
            }
        }

        /// <summary>
        /// Compiles a buffer: its GLOBAL declarations become controller variables.
        /// </summary>
        public void CompileBuffer(int Buffer)
        {
            // Compiling here never reports a syntax error: only GLOBAL lines are read, and the
            // rest of the text is never checked. The library compiles the ACSPL+ program and
            // reports its errors.
            lock (this.stateLock)
            {
                this.CheckBuffer(Buffer);
                foreach (Match match in GlobalDeclaration.Matches(this.buffers[Buffer]))
                {
                    bool isInteger = string.Equals(match.Groups[1].Value, "INT", StringComparison.OrdinalIgnoreCase);
                    int rows = match.Groups[3].Success ? int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture) : 1;
                    int columns = match.Groups[4].Success ? int.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture) : 1;
                    if (!this.variables.ContainsKey(match.Groups[2].Value))
                    {
                        this.Declare(match.Groups[2].Value, isInteger, rows, columns, 0.0);
                    }
                }

                this.compiled[Buffer] = this.buffers[Buffer].Length > 0;
            }
        }

        public string UploadBuffer(int Buffer)
        {
            lock (this.stateLock)
            {
                this.CheckBuffer(Buffer);
                return this.buffers[Buffer];
            }
        }

        public int GetProgramState(int Buffer)
        {
            lock (this.stateLock)
            {
                this.CheckBuffer(Buffer);
                // Only the COMPILED and RUN bits are ever set here, so ACSC_PST_SUSPEND,
                // ACSC_PST_DEBUG and ACSC_PST_AUTO always read as clear. The library's state word
                // can carry those flags too.
                return (this.compiled[Buffer] ? PstCompiled : 0) | (this.running[Buffer] ? PstRun : 0);
            }
        }

        /// <summary>
        /// Starts the routine of the buffer that begins at <paramref name="Label"/> (the top when
        /// empty); it runs on the controller for ProgramTime and then reports its end. The routine
        /// acts on the axis of the same number.
        /// </summary>
        public void RunBuffer(int Buffer, string Label)
        {
            string label;
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckBuffer(Buffer);
                if (!this.compiled[Buffer])
                {
                    throw Error(3040, "Buffer " + Buffer + " is not compiled.");
                }

                if (this.running[Buffer])
                {
                    throw Error(3041, "Buffer " + Buffer + " is running.");
                }

                label = (Label ?? string.Empty).Trim();
                if (label.Length > 0 && !Regex.IsMatch(this.buffers[Buffer], @"^\s*" + Regex.Escape(label) + @"\s*:", RegexOptions.Multiline))
                {
                    throw Error(3042, "Label '" + label + "' is not in buffer " + Buffer + ".");
                }

                this.running[Buffer] = true;
                this.programEnded[Buffer].Reset();
            }

            // The routine is applied by this worker under stateLock, and PROGRAMEND is raised on a
            // thread-pool thread. A buffer numbered 8 or 9 has no axis of its own, so it only
            // reports its end.
            ThreadPool.QueueUserWorkItem(state =>
            {
                Thread.Sleep(ProgramTime);
                lock (this.stateLock)
                {
                    if (Buffer < AxisCount && this.running[Buffer])
                    {
                        this.RunRoutine(Buffer, label.ToUpperInvariant());
                    }

                    this.running[Buffer] = false;
                    this.programEnded[Buffer].Set();
                }

                Raise(this.PROGRAMEND, 1 << Buffer);
            });
        }

        /// <summary>Stops a running program before its routine acts.</summary>
        public void StopBuffer(int Buffer)
        {
            lock (this.stateLock)
            {
                this.CheckBuffer(Buffer);
                this.running[Buffer] = false;
            }
        }

        public void WaitProgramEnd(int Buffer, int Timeout)
        {
            this.CheckBuffer(Buffer);
            if (!this.programEnded[Buffer].WaitOne(Timeout))
            {
                throw Error(3043, "Buffer " + Buffer + " did not end in " + Timeout + " ms.");
            }
        }

        private void RunRoutine(int axis, string label)
        {
            SimulatedAxis state = this.axes[axis];
            switch (label)
            {
                case "MOVE_TO_HOME":
                    state.Stop();
                    state.Position = 0.0;
                    state.Enabled = true;
                    this.SetElement("MFLAGS", axis, (int)this.GetElement("MFLAGS", axis) | MflagsHomed);
                    break;
                case "RECOVER_AXIS":
                case "RECOVER_HOME_FAULT":
                    state.Enabled = true;
                    break;
                case "RAISE_PINS":
                    this.MovePins(state, "RaisePinPos", 1);
                    break;
                case "LOWER_PINS":
                    this.MovePins(state, "LowerPinPos", 2);
                    break;
                case "PARTIAL_RAISE_PINS":
                    this.MovePins(state, "PartialRaisePinPos", 0);
                    break;
            }
        }

        private void MovePins(SimulatedAxis state, string positionVariable, int limitStatus)
        {
            state.Stop();
            state.Position = this.GetElement(positionVariable, None);
            this.SetElement("LimitStatus", None, limitStatus);
            this.SetElement("LiftPinFault", None, 0);
        }

        #endregion

        #region Variables

        /// <summary>
        /// NBuf is ignored here, so every name is looked up among the global variables. The library
        /// uses NBuf to read the local variable of that program buffer.
        /// </summary>
        public object ReadVariableAsScalar(string Variable, int NBuf, int Ind1, int Ind2)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                Variable variable = this.Find(Variable);
                int row = Ind1 == None ? 0 : Ind1;
                int column = Ind2 == None ? 0 : Ind2;
                variable.Check(row, column, Variable);
                double value = this.Value(Variable, variable, row, column);
                return variable.IsInteger ? (object)(int)value : value;
            }
        }

        public object ReadVariableAsMatrix(string Variable, int NBuf, int From1, int To1, int From2, int To2)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                Variable variable = this.Find(Variable);
                int firstRow = From1 == None ? 0 : From1;
                int lastRow = To1 == None ? variable.Rows - 1 : To1;
                int firstColumn = From2 == None ? 0 : From2;
                int lastColumn = To2 == None ? variable.Columns - 1 : To2;
                variable.Check(lastRow, lastColumn, Variable);
                int rows = lastRow - firstRow + 1;
                int columns = lastColumn - firstColumn + 1;
                if (variable.IsInteger)
                {
                    int[,] result = new int[rows, columns];
                    for (int r = 0; r < rows; r++)
                        for (int c = 0; c < columns; c++)
                            result[r, c] = (int)this.Value(Variable, variable, firstRow + r, firstColumn + c);
                    return result;
                }
                else
                {
                    double[,] result = new double[rows, columns];
                    for (int r = 0; r < rows; r++)
                        for (int c = 0; c < columns; c++)
                            result[r, c] = this.Value(Variable, variable, firstRow + r, firstColumn + c);
                    return result;
                }
            }
        }

        /// <summary>
        /// Writes a scalar, a vector or a matrix into the given element range; a variable not yet
        /// declared is created with the size and type of what is written.
        /// </summary>
        public void WriteVariable(object Value, string Variable, int NBuf, int From1, int To1, int From2, int To2)
        {
            // NBuf is ignored here as well. Unlike the library, which reports an error for a
            // variable that is not declared, this stub creates the name on its first write.
            if (Value == null)
            {
                throw new ArgumentNullException("Value");
            }

            lock (this.stateLock)
            {
                this.CheckOpen();
                Array array = Value as Array;
                int firstRow = From1 == None ? 0 : From1;
                int firstColumn = From2 == None ? 0 : From2;
                int rows = array == null ? 1 : array.GetLength(0);
                int columns = array == null || array.Rank < 2 ? 1 : array.GetLength(1);
                Variable variable;
                if (!this.variables.TryGetValue(Variable, out variable))
                {
                    Type elementType = array == null ? Value.GetType() : array.GetType().GetElementType();
                    bool isInteger = elementType == typeof(int) || elementType == typeof(short) || elementType == typeof(long) || elementType == typeof(bool);
                    variable = this.Declare(Variable, isInteger, Math.Max(firstRow + rows, To1 + 1), Math.Max(firstColumn + columns, To2 + 1), 0.0);
                }

                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                    {
                        object element = array == null ? Value : (array.Rank < 2 ? array.GetValue(r) : array.GetValue(r, c));
                        variable.Check(firstRow + r, firstColumn + c, Variable);
                        this.Store(Variable, variable, firstRow + r, firstColumn + c, Convert.ToDouble(element, CultureInfo.InvariantCulture));
                    }
                }

                // The joystick request variables act as commands only in this stub. Writing a
                // nonzero first element runs the request at once, inside the write.
                this.RunJoystickFunction(Variable, variable);
            }
        }

        /// <summary>
        /// The ENABLE_ALL_JOYSTICKS and DISABLE_ALL_JOYSTICKS requests (element 0 set) switch the
        /// joystick of every axis, then report done (element 0 cleared) with no axis refused (element 1).
        /// </summary>
        private void RunJoystickFunction(string name, Variable variable)
        {
            bool enable = string.Equals(name, "ENABLE_ALL_JOYSTICKS", StringComparison.OrdinalIgnoreCase);
            if ((!enable && !string.Equals(name, "DISABLE_ALL_JOYSTICKS", StringComparison.OrdinalIgnoreCase)) || variable.Data[0, 0] == 0.0)
            {
                return;
            }

            for (int axis = 0; axis < AxisCount; axis++)
            {
                this.SetElement("JOYSTICK_ENABLED", axis, enable ? 1 : 0);
            }

            variable.Data[0, 0] = 0.0;
            if (variable.Rows > 1)
            {
                variable.Data[1, 0] = 0.0;
            }
        }

        private Variable Declare(string name, bool isInteger, int rows, int columns, double initial)
        {
            Variable variable = new Variable(isInteger, Math.Max(rows, 1), Math.Max(columns, 1));
            for (int r = 0; r < variable.Rows; r++)
                for (int c = 0; c < variable.Columns; c++)
                    variable.Data[r, c] = initial;
            this.variables[name] = variable;
            return variable;
        }

        private Variable Find(string name)
        {
            Variable variable;
            if (name != null && this.variables.TryGetValue(name, out variable))
            {
                return variable;
            }

            throw Error(1003, "Variable '" + name + "' is not declared.");
        }

        /// <summary>Reads one element; the axis state variables are read from the axis.</summary>
        private double Value(string name, Variable variable, int row, int column)
        {
            if (column == 0 && row < AxisCount)
            {
                SimulatedAxis axis = this.axes[row];
                switch (name.ToUpperInvariant())
                {
                    case "FPOS":
                    case "RPOS":
                    case "APOS":
                        return axis.CurrentPosition;
                    case "FVEL":
                    case "RVEL":
                        return axis.JogVelocity;
                    case "MST":
                        return (axis.Enabled ? MstEnabled : 0) | (axis.Jogging ? MstMoving : MstInPosition);
                }
            }

            return variable.Data[row, column];
        }

        private void Store(string name, Variable variable, int row, int column, double value)
        {
            if (column == 0 && row < AxisCount)
            {
                switch (name.ToUpperInvariant())
                {
                    case "FPOS":
                    case "RPOS":
                    case "APOS":
                        this.axes[row].Stop();
                        this.axes[row].Position = value;
                        return;
                }
            }

            variable.Data[row, column] = variable.IsInteger ? Math.Truncate(value) : value;
        }

        private double GetElement(string name, int index)
        {
            Variable variable = this.Find(name);
            int row = index == None ? 0 : index;
            variable.Check(row, 0, name);
            return this.Value(name, variable, row, 0);
        }

        private void SetElement(string name, int index, double value)
        {
            Variable variable;
            if (!this.variables.TryGetValue(name, out variable))
            {
                variable = this.Declare(name, true, index == None ? 1 : AxisCount, 1, 0.0);
            }

            int row = index == None ? 0 : index;
            variable.Check(row, 0, name);
            this.Store(name, variable, row, 0, value);
        }

        #endregion

        #region Motion

        public void SetVelocity(int Axis, double Velocity)
        {
            this.SetAxisValue("VEL", Axis, Velocity);
        }

        public double GetVelocity(int Axis)
        {
            return this.GetAxisValue("VEL", Axis);
        }

        public void SetAcceleration(int Axis, double Acceleration)
        {
            this.SetAxisValue("ACC", Axis, Acceleration);
        }

        public double GetAcceleration(int Axis)
        {
            return this.GetAxisValue("ACC", Axis);
        }

        public void SetDeceleration(int Axis, double Deceleration)
        {
            this.SetAxisValue("DEC", Axis, Deceleration);
        }

        public void SetJerk(int Axis, double Jerk)
        {
            this.SetAxisValue("JERK", Axis, Jerk);
        }

        /// <summary>The reference velocity: the jog velocity while jogging, else zero.</summary>
        public double GetRVelocity(int Axis)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckAxis(Axis);
                return this.axes[Axis].JogVelocity;
            }
        }

        /// <summary>
        /// Moves to <paramref name="Point"/> (relative with ACSC_AMF_RELATIVE) at once, or fails the
        /// motion with a software limit fault when the target lies beyond SRLIMIT or SLLIMIT.
        /// </summary>
        public void ToPoint(int Flags, int Axis, double Point)
        {
            // VEL, ACC, DEC and JERK are stored but never shape this move. All the motion events
            // are raised on the calling thread before ToPoint returns. With the library, the call
            // returns once the move is started, and the controller then runs the profile over
            // time.
            int limitFault;
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckAxis(Axis);
                SimulatedAxis axis = this.axes[Axis];
                axis.Stop();
                double target = (Flags & AmfRelative) != 0 ? axis.Position + Point : Point;
                limitFault = target > this.GetElement("SRLIMIT", Axis) ? FaultSrl : target < this.GetElement("SLLIMIT", Axis) ? FaultSll : 0;
                this.SetElement("FAULT", Axis, ((int)this.GetElement("FAULT", Axis) & ~(FaultSrl | FaultSll)) | limitFault);
                if (limitFault == 0)
                {
                    axis.Position = target;
                }
            }

            Raise(this.MOTIONSTART, 1 << Axis);
            if (limitFault != 0)
            {
                Raise(this.MOTIONFAILURE, 1 << Axis);
                return;
            }

            Raise(this.LOGICALMOTIONEND, 1 << Axis);
            Raise(this.PHYSICALMOTIONEND, 1 << Axis);
        }

        /// <summary>Runs the axis at <paramref name="Velocity"/> until Halt.</summary>
        public void Jog(int Flags, int Axis, double Velocity)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckAxis(Axis);
                SimulatedAxis axis = this.axes[Axis];
                axis.Stop();
                // The position grows linearly from the moment of this call, with no acceleration
                // ramp. The controller ramps the jog with its ACC and DEC settings.
                if (Velocity != 0.0)
                {
                    axis.StartJog(Velocity);
                }
            }

            Raise(this.MOTIONSTART, 1 << Axis);
        }

        public void Halt(int Axis)
        {
            bool wasMoving;
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckAxis(Axis);
                wasMoving = this.axes[Axis].Jogging;
                this.axes[Axis].Stop();
            }

            if (wasMoving)
            {
                Raise(this.LOGICALMOTIONEND, 1 << Axis);
                Raise(this.PHYSICALMOTIONEND, 1 << Axis);
            }
        }

        /// <summary>The fault bits of an axis, or of the controller for ACSC_NONE.</summary>
        public int GetFault(int Axis)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                if (Axis == None)
                {
                    // In this stub the controller-wide fault word is always zero.
                    return 0;
                }

                this.CheckAxis(Axis);
                return (int)this.variables["FAULT"].Data[Axis, 0];
            }
        }

        public int GetMotionError(int Axis)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckAxis(Axis);
                return (int)this.variables["MERR"].Data[Axis, 0];
            }
        }

        public int GetMotorError(int Axis)
        {
            return this.GetMotionError(Axis);
        }

        private void SetAxisValue(string name, int axis, double value)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckAxis(axis);
                this.variables[name].Data[axis, 0] = value;
            }
        }

        private double GetAxisValue(string name, int axis)
        {
            lock (this.stateLock)
            {
                this.CheckOpen();
                this.CheckAxis(axis);
                return this.variables[name].Data[axis, 0];
            }
        }

        #endregion

        #region Checks and events

        private static void Raise(ChannelEventHandler handler, int mask)
        {
            if (handler != null)
            {
                handler(mask);
            }
        }

        private void CheckOpen()
        {
            if (!this.open)
            {
                throw Error(130, "The communication channel is not open.");
            }
        }

        private void CheckAxis(int axis)
        {
            if (axis < 0 || axis >= AxisCount)
            {
                throw Error(3004, "Invalid axis " + axis + ".");
            }
        }

        private void CheckBuffer(int buffer)
        {
            if (buffer < 0 || buffer >= BufferCount)
            {
                throw Error(3005, "Invalid buffer " + buffer + ".");
            }
        }

        /// <summary>A controller error as COM raises it: an HRESULT of FACILITY_ITF carrying the code.</summary>
        private static COMException Error(int code, string message)
        {
            return new COMException(message, unchecked((int)0x80040000) | code);
        }

        #endregion

        private sealed class Variable
        {
            public Variable(bool isInteger, int rows, int columns)
            {
                this.IsInteger = isInteger;
                this.Data = new double[rows, columns];
            }

            public bool IsInteger { get; private set; }

            public double[,] Data { get; private set; }

            public int Rows { get { return this.Data.GetLength(0); } }

            public int Columns { get { return this.Data.GetLength(1); } }

            public void Check(int row, int column, string name)
            {
                if (row < 0 || row >= this.Rows || column < 0 || column >= this.Columns)
                {
                    throw Error(3065, "Index out of range for variable '" + name + "'.");
                }
            }
        }

        /// <summary>One axis: its position, whether it is enabled, and a running jog.</summary>
        private sealed class SimulatedAxis
        {
            private readonly Stopwatch jogClock = new Stopwatch();

            public double Position { get; set; }

            public bool Enabled { get; set; }

            public double JogVelocity { get; private set; }

            public bool Jogging { get { return this.JogVelocity != 0.0; } }

            public double CurrentPosition
            {
                get { return this.Position + this.JogVelocity * this.jogClock.Elapsed.TotalSeconds; }
            }

            public void StartJog(double velocity)
            {
                this.JogVelocity = velocity;
                this.jogClock.Restart();
            }

            public void Stop()
            {
                this.Position = this.CurrentPosition;
                this.JogVelocity = 0.0;
                this.jogClock.Reset();
            }
        }
    }
}
