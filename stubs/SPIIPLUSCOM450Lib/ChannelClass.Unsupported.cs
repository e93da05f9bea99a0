/*
 * Stand-in for SPIIPLUSCOM450Lib.ChannelClass: the channel members that only ThreadSafeChannel
 * forwards and no project code uses. The simulated controller does not offer them.
 */
using System;

namespace SPIIPLUSCOM450Lib
{
    public partial class ChannelClass
    {
        /// <summary>
        /// Every member of this partial class throws the NotSupportedException built by
        /// NotSimulated, naming the member. The real ChannelClass instead passes the call to the
        /// connected controller and returns its answer. A call that works against hardware
        /// therefore fails here at once, before any argument is looked at.
        /// </summary>
        public void AddPointM(object Axes, object Point)
        {
            throw NotSimulated("AddPointM");
        }

        public void MultiPoint(int Flags, int Axis, double Dwell)
        {
            throw NotSimulated("MultiPoint");
        }

        public void MultiPointM(int Flags, object Axes, double Dwell)
        {
            throw NotSimulated("MultiPointM");
        }

        public void ToPointM(int Flags, object Axes, object Point)
        {
            throw NotSimulated("ToPointM");
        }

        public void GoM(object Axes)
        {
            throw NotSimulated("GoM");
        }

        public void HaltM(object Axes)
        {
            throw NotSimulated("HaltM");
        }

        public void JogM(int Flags, object Axes, object Direction, double Velocity)
        {
            throw NotSimulated("JogM");
        }

        public void KillM(object Axes)
        {
            throw NotSimulated("KillM");
        }

        /// <summary>
        /// The real KillAll stops motion on all axes of the controller; here it throws, so no axis
        /// is stopped and nothing is reset.
        /// </summary>
        public void KillAll()
        {
            throw NotSimulated("KillAll");
        }

        public void Line1(object Axes, object Point)
        {
            throw NotSimulated("Line1");
        }

        public void DisableM(object Axes)
        {
            throw NotSimulated("DisableM");
        }

        public void EnableM(object Axes)
        {
            throw NotSimulated("EnableM");
        }

        public void SetMaster(int Axis, string Formula)
        {
            throw NotSimulated("SetMaster");
        }

        public void Arc1(object Axes, object Center, object FinalPoint, int Rotation)
        {
            throw NotSimulated("Arc1");
        }

        public void Arc2(object Axes, object Center, double Angle)
        {
            throw NotSimulated("Arc2");
        }

        public void AssignPins(int Axis, short Mask)
        {
            throw NotSimulated("AssignPins");
        }

        public void Break(int Axis)
        {
            throw NotSimulated("Break");
        }

        public void BreakM(object Axes)
        {
            throw NotSimulated("BreakM");
        }

        public void Disable(int Axis)
        {
            throw NotSimulated("Disable");
        }

        public void DisableAll()
        {
            throw NotSimulated("DisableAll");
        }

        public void DisableEvent(int Interrupt)
        {
            throw NotSimulated("DisableEvent");
        }

        public void DisableExt(int Axis, int Reason)
        {
            throw NotSimulated("DisableExt");
        }

        public void DisableFault(int Axis, int Fault)
        {
            throw NotSimulated("DisableFault");
        }

        public void DisableResponse(int Axis, int Response)
        {
            throw NotSimulated("DisableResponse");
        }

        public void Enable(int Axis)
        {
            throw NotSimulated("Enable");
        }

        public void EnableEvent(int Interrupt)
        {
            throw NotSimulated("EnableEvent");
        }

        public void EnableFault(int Axis, int Fault)
        {
            throw NotSimulated("EnableFault");
        }

        public void EnableResponse(int Axis, int Response)
        {
            throw NotSimulated("EnableResponse");
        }

        public void EndSequence(int Axis)
        {
            throw NotSimulated("EndSequence");
        }

        public void EndSequenceM(object Axes)
        {
            throw NotSimulated("EndSequenceM");
        }

        public void ExtAddPoint(int Axis, double Point, double Rate)
        {
            throw NotSimulated("ExtAddPoint");
        }

        public void ExtAddPointM(object Axes, object Point, double Rate)
        {
            throw NotSimulated("ExtAddPointM");
        }

        public void ExtArc1(object Axes, object Center, object FinalPoint, int Rotation, double Velocity)
        {
            throw NotSimulated("ExtArc1");
        }

        public void ExtArc2(object Axes, object Center, double Angle, double Velocity)
        {
            throw NotSimulated("ExtArc2");
        }

        public void ExtLine1(object Axes, object Point, double Velocity)
        {
            throw NotSimulated("ExtLine1");
        }

        public void ExtToPoint(int Flags, int Axis, double Point, double Velocity, double EndVelocity)
        {
            throw NotSimulated("ExtToPoint");
        }

        public void ExtToPointM(int Flags, object Axes, object Point, double Velocity, double EndVelocity)
        {
            throw NotSimulated("ExtToPointM");
        }

        public void FaultClear(int Axis)
        {
            throw NotSimulated("FaultClear");
        }

        public void FaultClearM(object Axes)
        {
            throw NotSimulated("FaultClearM");
        }

        public void Go(int Axis)
        {
            throw NotSimulated("Go");
        }

        public void Group(object Axes)
        {
            throw NotSimulated("Group");
        }

        public void Kill(int Axis)
        {
            throw NotSimulated("Kill");
        }

        public void KillExt(int Axis, int Reason)
        {
            throw NotSimulated("KillExt");
        }

        public void LoadFileToIntegerVariable(int NBuf, string Var, int From1, int To1, int From2, int To2, string Filename)
        {
            throw NotSimulated("LoadFileToIntegerVariable");
        }

        public void LoadFileToRealVariable(int NBuf, string Var, int From1, int To1, int From2, int To2, string Filename)
        {
            throw NotSimulated("LoadFileToRealVariable");
        }

        public void PegI(int Flags, int Axis, double Width, int FirstPoint, int Interval, int LastPoint, int TbNumber, double TbPeriod)
        {
            throw NotSimulated("PegI");
        }

        public void PegR(int Flags, int Axis, double Width, string PointArray, string StateArray, int TbNumber, double TbPeriod)
        {
            throw NotSimulated("PegR");
        }

        public void Projection(object Axes, string Matrix)
        {
            throw NotSimulated("Projection");
        }

        public void Segment(int Flags, object Axes, object Point)
        {
            throw NotSimulated("Segment");
        }

        public void SetAccelerationImm(int Axis, double Acceleration)
        {
            throw NotSimulated("SetAccelerationImm");
        }

        public void SetAnalogOutput(int Port, int Value)
        {
            throw NotSimulated("SetAnalogOutput");
        }

        public void SetCommOptions(int Options)
        {
            throw NotSimulated("SetCommOptions");
        }

        public void SetConf(int Key, int Index, double Value)
        {
            throw NotSimulated("SetConf");
        }

        public void SetDecelerationImm(int Axis, double Deceleration)
        {
            throw NotSimulated("SetDecelerationImm");
        }

        public void SetExtOutputPort(int Port, int Value)
        {
            throw NotSimulated("SetExtOutputPort");
        }

        public void SetExtOutput(int Port, int Bit, int Value)
        {
            throw NotSimulated("SetExtOutput");
        }

        public void SetFPosition(int Axis, double FPosition)
        {
            throw NotSimulated("SetFPosition");
        }

        public void SetFaultMask(int Axis, int Mask)
        {
            throw NotSimulated("SetFaultMask");
        }

        public void SetInterruptMask(int Interrupt, int Mask)
        {
            throw NotSimulated("SetInterruptMask");
        }

        public void SetJerkImm(int Axis, double Jerk)
        {
            throw NotSimulated("SetJerkImm");
        }

        public void SetKillDeceleration(int Axis, double KillDeceleration)
        {
            throw NotSimulated("SetKillDeceleration");
        }

        public void SetKillDecelerationImm(int Axis, double KillDeceleration)
        {
            throw NotSimulated("SetKillDecelerationImm");
        }

        public void SetOutputPort(int Port, int Value)
        {
            throw NotSimulated("SetOutputPort");
        }

        public void SetOutput(int Port, int Bit, int Value)
        {
            throw NotSimulated("SetOutput");
        }

        public void SetRPosition(int Axis, double RPosition)
        {
            throw NotSimulated("SetRPosition");
        }

        public void SetResponseMask(int Axis, int Mask)
        {
            throw NotSimulated("SetResponseMask");
        }

        public void SetSafetyInputPortInv(int Axis, int Value)
        {
            throw NotSimulated("SetSafetyInputPortInv");
        }

        public void SetServer(string IP)
        {
            throw NotSimulated("SetServer");
        }

        public void SetServerExt(string IP, int Port)
        {
            throw NotSimulated("SetServerExt");
        }

        /// <summary>
        /// The real SetServerExtLogin connects to a remote server with the given credentials; here
        /// the arguments are ignored and nothing is connected.
        /// </summary>
        public void SetServerExtLogin(string IP, int Port, string Username, string Password, string Domain)
        {
            throw NotSimulated("SetServerExtLogin");
        }

        public void SetTimeout(int Timeout)
        {
            throw NotSimulated("SetTimeout");
        }

        public void SetVelocityImm(int Axis, double Velocity)
        {
            throw NotSimulated("SetVelocityImm");
        }

        public void Slave(int Flags, int Axis)
        {
            throw NotSimulated("Slave");
        }

        public void SlaveStalled(int Flags, int Axis, double Left, double Right)
        {
            throw NotSimulated("SlaveStalled");
        }

        public void Spline(int Flags, int Axis, double Period)
        {
            throw NotSimulated("Spline");
        }

        public void SplineM(int Flags, object Axes, double Period)
        {
            throw NotSimulated("SplineM");
        }

        public void Split(object Axes)
        {
            throw NotSimulated("Split");
        }

        public void SplitAll()
        {
            throw NotSimulated("SplitAll");
        }

        public void StopCollect()
        {
            throw NotSimulated("StopCollect");
        }

        public void StopPeg(int Axis)
        {
            throw NotSimulated("StopPeg");
        }

        public void Stopper(object Axes)
        {
            throw NotSimulated("Stopper");
        }

        public void SuspendBuffer(int Buffer)
        {
            throw NotSimulated("SuspendBuffer");
        }

        public void Track(int Flags, int Axis)
        {
            throw NotSimulated("Track");
        }

        public void WaitCollectEnd(int Timeout)
        {
            throw NotSimulated("WaitCollectEnd");
        }

        public void WaitInput(int Port, int Bit, int State, int Timeout)
        {
            throw NotSimulated("WaitInput");
        }

        /// <summary>
        /// The real WaitLogicalMotionEnd blocks until motion on the axis ends or the timeout
        /// passes; here it throws at once without waiting.
        /// </summary>
        public void WaitLogicalMotionEnd(int Axis, int Timeout)
        {
            throw NotSimulated("WaitLogicalMotionEnd");
        }

        /// <summary>
        /// The real WaitMotionEnd blocks until the axis stops or the timeout passes; here it throws
        /// at once without waiting.
        /// </summary>
        public void WaitMotionEnd(int Axis, int Timeout)
        {
            throw NotSimulated("WaitMotionEnd");
        }

        public void WaitMotorEnabled(int Axis, int State, int Timeout)
        {
            throw NotSimulated("WaitMotorEnabled");
        }

        public void SetIterations(int Iterations)
        {
            throw NotSimulated("SetIterations");
        }

        public void CancelOperation()
        {
            throw NotSimulated("CancelOperation");
        }

        public void FireACSPL_PROGRAM(int Param)
        {
            throw NotSimulated("FireACSPL_PROGRAM");
        }

        public void FireCOMMAND(int Param)
        {
            throw NotSimulated("FireCOMMAND");
        }

        public void FireCYCLE(int Param)
        {
            throw NotSimulated("FireCYCLE");
        }

        public void FireEMERGENCY(int Param)
        {
            throw NotSimulated("FireEMERGENCY");
        }

        public void FireINPUT(int Param)
        {
            throw NotSimulated("FireINPUT");
        }

        public void FireLOGICALMOTIONEND(int Param)
        {
            throw NotSimulated("FireLOGICALMOTIONEND");
        }

        public void FireMARK1(int Param)
        {
            throw NotSimulated("FireMARK1");
        }

        public void FireMARK2(int Param)
        {
            throw NotSimulated("FireMARK2");
        }

        public void FireMESSAGE(int Param)
        {
            throw NotSimulated("FireMESSAGE");
        }

        public void FireMOTIONFAILURE(int Param)
        {
            throw NotSimulated("FireMOTIONFAILURE");
        }

        public void FireMOTIONPHASECHANGE(int Param)
        {
            throw NotSimulated("FireMOTIONPHASECHANGE");
        }

        public void FireMOTIONSTART(int Param)
        {
            throw NotSimulated("FireMOTIONSTART");
        }

        public void FireMOTORFAILURE(int Param)
        {
            throw NotSimulated("FireMOTORFAILURE");
        }

        public void FirePEG(int Param)
        {
            throw NotSimulated("FirePEG");
        }

        public void FirePHYSICALMOTIONEND(int Param)
        {
            throw NotSimulated("FirePHYSICALMOTIONEND");
        }

        public void FirePROGRAMEND(int Param)
        {
            throw NotSimulated("FirePROGRAMEND");
        }

        public void FireTRIGGER(int Param)
        {
            throw NotSimulated("FireTRIGGER");
        }

        public void FlushLogFile(string Filename)
        {
            throw NotSimulated("FlushLogFile");
        }

        public void GeneralFire(int Interrupt, int Param)
        {
            throw NotSimulated("GeneralFire");
        }

        /// <summary>
        /// The real GetACSCHandle returns the handle of the underlying connection; here no handle
        /// exists and the call throws.
        /// </summary>
        public int GetACSCHandle()
        {
            throw NotSimulated("GetACSCHandle");
        }

        public int GetAnalogInput(int Port)
        {
            throw NotSimulated("GetAnalogInput");
        }

        public int GetAnalogOutput(int Port)
        {
            throw NotSimulated("GetAnalogOutput");
        }

        public int GetAxisState(int Axis)
        {
            throw NotSimulated("GetAxisState");
        }

        public int GetCOMLibraryVersion()
        {
            throw NotSimulated("GetCOMLibraryVersion");
        }

        public int GetCommOptions()
        {
            throw NotSimulated("GetCommOptions");
        }

        public double GetConf(int Key, int Index)
        {
            throw NotSimulated("GetConf");
        }

        public double GetDeceleration(int Axis)
        {
            throw NotSimulated("GetDeceleration");
        }

        public int GetDefaultTimeout()
        {
            throw NotSimulated("GetDefaultTimeout");
        }

        public string GetErrorString(int ErrorCode)
        {
            throw NotSimulated("GetErrorString");
        }

        /// <summary>
        /// The real GetEthernetCards fills arrIPAddress with the controllers found and returns
        /// their count. Here the out argument is assigned only because C# requires it before the
        /// throw, so a caller never receives it.
        /// </summary>
        public int GetEthernetCards(out object arrIPAddress, string BroadcastAddress)
        {
            arrIPAddress = default(object);
            throw NotSimulated("GetEthernetCards");
        }

        public int GetExtInput(int Port, int Bit)
        {
            throw NotSimulated("GetExtInput");
        }

        public int GetExtInputPort(int Port)
        {
            throw NotSimulated("GetExtInputPort");
        }

        public int GetExtOutput(int Port, int Bit)
        {
            throw NotSimulated("GetExtOutput");
        }

        public int GetExtOutputPort(int Port)
        {
            throw NotSimulated("GetExtOutputPort");
        }

        public int GetFaultMask(int Axis)
        {
            throw NotSimulated("GetFaultMask");
        }

        public double GetFPosition(int Axis)
        {
            throw NotSimulated("GetFPosition");
        }

        public double GetFVelocity(int Axis)
        {
            throw NotSimulated("GetFVelocity");
        }

        public string GetFirmwareVersion()
        {
            throw NotSimulated("GetFirmwareVersion");
        }

        public string GetHistory(int bClear)
        {
            throw NotSimulated("GetHistory");
        }

        public int GetIndexState(int Axis)
        {
            throw NotSimulated("GetIndexState");
        }

        public int GetInput(int Port, int Bit)
        {
            throw NotSimulated("GetInput");
        }

        public int GetInputPort(int Port)
        {
            throw NotSimulated("GetInputPort");
        }

        public int GetInterruptMask(int Interrupt)
        {
            throw NotSimulated("GetInterruptMask");
        }

        public double GetJerk(int Axis)
        {
            throw NotSimulated("GetJerk");
        }

        public double GetKillDeceleration(int Axis)
        {
            throw NotSimulated("GetKillDeceleration");
        }

        public int GetLibraryVersion()
        {
            throw NotSimulated("GetLibraryVersion");
        }

        public int GetMotorState(int Axis)
        {
            throw NotSimulated("GetMotorState");
        }

        public int GetOutput(int Port, int Bit)
        {
            throw NotSimulated("GetOutput");
        }

        public int GetOutputPort(int Port)
        {
            throw NotSimulated("GetOutputPort");
        }

        /// <summary>
        /// The real GetPCICards returns the number of controller cards found and fills the three
        /// arrays. Here all three out arguments are assigned only to satisfy C#, and the call
        /// throws.
        /// </summary>
        public int GetPCICards(out object arrBusNumber, out object arrSlotNumber, out object arrFunction)
        {
            arrBusNumber = default(object);
            arrSlotNumber = default(object);
            arrFunction = default(object);
            throw NotSimulated("GetPCICards");
        }

        public int GetProgramError(int Buffer)
        {
            throw NotSimulated("GetProgramError");
        }

        public double GetRPosition(int Axis)
        {
            throw NotSimulated("GetRPosition");
        }

        public int GetResponseMask(int Axis)
        {
            throw NotSimulated("GetResponseMask");
        }

        public int GetSafetyInput(int Axis, int INPUT)
        {
            throw NotSimulated("GetSafetyInput");
        }

        public int GetSafetyInputPort(int Axis)
        {
            throw NotSimulated("GetSafetyInputPort");
        }

        public int GetSafetyInputPortInv(int Axis)
        {
            throw NotSimulated("GetSafetyInputPortInv");
        }

        public string GetSerialNumber()
        {
            throw NotSimulated("GetSerialNumber");
        }

        public string GetSingleMessage(int Timeout)
        {
            throw NotSimulated("GetSingleMessage");
        }

        public int GetTimeout()
        {
            throw NotSimulated("GetTimeout");
        }

        /// <summary>
        /// The real Receive returns text read from the controller; here it throws, so no reply can
        /// be read.
        /// </summary>
        public string Receive()
        {
            throw NotSimulated("Receive");
        }

        public void ResetIndexState(int Axis, int Mask)
        {
            throw NotSimulated("ResetIndexState");
        }

        /// <summary>
        /// The real Send writes the command text to the controller; here the command is dropped and
        /// the call throws.
        /// </summary>
        public void Send(string Command)
        {
            throw NotSimulated("Send");
        }

        /// <summary>
        /// The real Transaction sends the command and returns the controller's reply; here neither
        /// happens.
        /// </summary>
        public string Transaction(string Command)
        {
            throw NotSimulated("Transaction");
        }

        public string RawTransaction(string Command)
        {
            throw NotSimulated("RawTransaction");
        }

        public int ReadDPRAMInteger(int Address)
        {
            throw NotSimulated("ReadDPRAMInteger");
        }

        public double ReadDPRAMReal(int Address)
        {
            throw NotSimulated("ReadDPRAMReal");
        }

        /// <summary>
        /// The real ReadVariable returns the value or values of a controller variable over the
        /// given index ranges; here no value is read and the call throws.
        /// </summary>
        public object ReadVariable(string Variable, int NBuf, int From1, int To1, int From2, int To2)
        {
            throw NotSimulated("ReadVariable");
        }

        public object ReadVariableAsVector(string Variable, int NBuf, int From1, int To1, int From2, int To2)
        {
            throw NotSimulated("ReadVariableAsVector");
        }

        /// <summary>
        /// The real WriteDPRAMInteger stores the value in the controller's dual-port RAM at that
        /// address; here nothing is stored.
        /// </summary>
        public void WriteDPRAMInteger(int Address, int Value)
        {
            throw NotSimulated("WriteDPRAMInteger");
        }

        public void WriteDPRAMReal(int Address, double Value)
        {
            throw NotSimulated("WriteDPRAMReal");
        }

        public void WriteLogFile(string Buf)
        {
            throw NotSimulated("WriteLogFile");
        }

        public void AddPVPoint(int Axis, double Point, double Velocity)
        {
            throw NotSimulated("AddPVPoint");
        }

        public void AddPVPointM(object Axes, object Point, object Velocity)
        {
            throw NotSimulated("AddPVPointM");
        }

        public void AddPVTPoint(int Axis, double Point, double Velocity, double TimeInterval)
        {
            throw NotSimulated("AddPVTPoint");
        }

        public void AddPVTPointM(object Axes, object Point, object Velocity, double TimeInterval)
        {
            throw NotSimulated("AddPVTPointM");
        }

        public void AddPoint(int Axis, double Point)
        {
            throw NotSimulated("AddPoint");
        }

        public void AppendBuffer(int Buffer, string Program)
        {
            throw NotSimulated("AppendBuffer");
        }

        public void ClearBuffer(int Buffer, int FromLine, int ToLine)
        {
            throw NotSimulated("ClearBuffer");
        }

        public void ClearVariables()
        {
            throw NotSimulated("ClearVariables");
        }

        public void CloseHistoryBuffer()
        {
            throw NotSimulated("CloseHistoryBuffer");
        }

        public void CloseLogFile()
        {
            throw NotSimulated("CloseLogFile");
        }

        public void CloseMessageBuffer()
        {
            throw NotSimulated("CloseMessageBuffer");
        }

        public void CollectB(int Flags, string Array, int NSample, int Period, string Vars)
        {
            throw NotSimulated("CollectB");
        }

        public void Command(string CommandName)
        {
            throw NotSimulated("Command");
        }

        public void DeclareVariable(int Type, string Name)
        {
            throw NotSimulated("DeclareVariable");
        }

        public void LoadBuffersFromFile(string Filename)
        {
            throw NotSimulated("LoadBuffersFromFile");
        }

        public void OpenHistoryBuffer(int Size)
        {
            throw NotSimulated("OpenHistoryBuffer");
        }

        public void OpenLogFile(string Filename)
        {
            throw NotSimulated("OpenLogFile");
        }

        public void OpenMessageBuffer(int Size)
        {
            throw NotSimulated("OpenMessageBuffer");
        }

        /// <summary>
        /// In the real library each ACSC_ property returns a fixed constant, such as an axis index,
        /// a flag or a mask bit. Here even reading one throws, so code cannot build axis masks or
        /// flag values from these properties.
        /// </summary>
        public int ACSC_AMF_VELOCITYLOCK { get { throw NotSimulated("ACSC_AMF_VELOCITYLOCK"); } }
        public int ACSC_DEFAULT_REMOTE_PORT { get { throw NotSimulated("ACSC_DEFAULT_REMOTE_PORT"); } }
        public int ACSC_AUTO { get { throw NotSimulated("ACSC_AUTO"); } }
        public int ACSC_INT_TYPE { get { throw NotSimulated("ACSC_INT_TYPE"); } }
        public int ACSC_MAX_LINE { get { throw NotSimulated("ACSC_MAX_LINE"); } }
        public int ACSC_REAL_TYPE { get { throw NotSimulated("ACSC_REAL_TYPE"); } }
        public int ACSC_AMF_CUBIC { get { throw NotSimulated("ACSC_AMF_CUBIC"); } }
        public int ACSC_AMF_CYCLIC { get { throw NotSimulated("ACSC_AMF_CYCLIC"); } }
        public int ACSC_AMF_ENDVELOCITY { get { throw NotSimulated("ACSC_AMF_ENDVELOCITY"); } }
        public int ACSC_AMF_EXTRAPOLATED { get { throw NotSimulated("ACSC_AMF_EXTRAPOLATED"); } }
        public int ACSC_AMF_MAXIMUM { get { throw NotSimulated("ACSC_AMF_MAXIMUM"); } }
        public int ACSC_AMF_POSITIONLOCK { get { throw NotSimulated("ACSC_AMF_POSITIONLOCK"); } }
        public int ACSC_AMF_RELATIVE { get { throw NotSimulated("ACSC_AMF_RELATIVE"); } }
        public int ACSC_AMF_STALLED { get { throw NotSimulated("ACSC_AMF_STALLED"); } }
        public int ACSC_AMF_SYNCHRONOUS { get { throw NotSimulated("ACSC_AMF_SYNCHRONOUS"); } }
        public int ACSC_AMF_VARTIME { get { throw NotSimulated("ACSC_AMF_VARTIME"); } }
        public int ACSC_AMF_VELOCITY { get { throw NotSimulated("ACSC_AMF_VELOCITY"); } }
        public int ACSC_AMF_WAIT { get { throw NotSimulated("ACSC_AMF_WAIT"); } }
        public int ACSC_AST_ACC { get { throw NotSimulated("ACSC_AST_ACC"); } }
        public int ACSC_AST_DC { get { throw NotSimulated("ACSC_AST_DC"); } }
        public int ACSC_AST_LEAD { get { throw NotSimulated("ACSC_AST_LEAD"); } }
        public int ACSC_AST_MOVE { get { throw NotSimulated("ACSC_AST_MOVE"); } }
        public int ACSC_AST_PEG { get { throw NotSimulated("ACSC_AST_PEG"); } }
        public int ACSC_AST_POSLOCK { get { throw NotSimulated("ACSC_AST_POSLOCK"); } }
        public int ACSC_AST_SEGMENT { get { throw NotSimulated("ACSC_AST_SEGMENT"); } }
        public int ACSC_AST_VELLOCK { get { throw NotSimulated("ACSC_AST_VELLOCK"); } }
        public int ACSC_AXIS_A { get { throw NotSimulated("ACSC_AXIS_A"); } }
        public int ACSC_AXIS_B { get { throw NotSimulated("ACSC_AXIS_B"); } }
        public int ACSC_AXIS_C { get { throw NotSimulated("ACSC_AXIS_C"); } }
        public int ACSC_AXIS_D { get { throw NotSimulated("ACSC_AXIS_D"); } }
        public int ACSC_AXIS_T { get { throw NotSimulated("ACSC_AXIS_T"); } }
        public int ACSC_AXIS_X { get { throw NotSimulated("ACSC_AXIS_X"); } }
        public int ACSC_AXIS_Y { get { throw NotSimulated("ACSC_AXIS_Y"); } }
        public int ACSC_AXIS_Z { get { throw NotSimulated("ACSC_AXIS_Z"); } }
        public int ACSC_CLOCKWISE { get { throw NotSimulated("ACSC_CLOCKWISE"); } }
        public int ACSC_COMM_AUTORECOVER_HW_ERROR { get { throw NotSimulated("ACSC_COMM_AUTORECOVER_HW_ERROR"); } }
        public int ACSC_COMM_USE_CHECKSUM { get { throw NotSimulated("ACSC_COMM_USE_CHECKSUM"); } }
        public int ACSC_CONF_BRAKE_OUT_KEY { get { throw NotSimulated("ACSC_CONF_BRAKE_OUT_KEY"); } }
        public int ACSC_CONF_DIGITAL_SOURCE_KEY { get { throw NotSimulated("ACSC_CONF_DIGITAL_SOURCE_KEY"); } }
        public int ACSC_CONF_ENCODER_KEY { get { throw NotSimulated("ACSC_CONF_ENCODER_KEY"); } }
        public int ACSC_CONF_INT_EDGE_KEY { get { throw NotSimulated("ACSC_CONF_INT_EDGE_KEY"); } }
        public int ACSC_CONF_MFLAGS9_KEY { get { throw NotSimulated("ACSC_CONF_MFLAGS9_KEY"); } }
        public int ACSC_CONF_OUT_KEY { get { throw NotSimulated("ACSC_CONF_OUT_KEY"); } }
        public int ACSC_CONF_SP_OUT_PINS_KEY { get { throw NotSimulated("ACSC_CONF_SP_OUT_PINS_KEY"); } }
        public int ACSC_CONF_WORD1_KEY { get { throw NotSimulated("ACSC_CONF_WORD1_KEY"); } }
        public int ACSC_COUNTERCLOCKWISE { get { throw NotSimulated("ACSC_COUNTERCLOCKWISE"); } }
        public int ACSC_DCF_CYCLIC { get { throw NotSimulated("ACSC_DCF_CYCLIC"); } }
        public int ACSC_DCF_TEMPORAL { get { throw NotSimulated("ACSC_DCF_TEMPORAL"); } }
        public int ACSC_INTR_ACSPL_PROGRAM { get { throw NotSimulated("ACSC_INTR_ACSPL_PROGRAM"); } }
        public int ACSC_INTR_COMMAND { get { throw NotSimulated("ACSC_INTR_COMMAND"); } }
        public int ACSC_INTR_CYCLE { get { throw NotSimulated("ACSC_INTR_CYCLE"); } }
        public int ACSC_INTR_EMERGENCY { get { throw NotSimulated("ACSC_INTR_EMERGENCY"); } }
        public int ACSC_INTR_INPUT { get { throw NotSimulated("ACSC_INTR_INPUT"); } }
        public int ACSC_INTR_LOGICAL_MOTION_END { get { throw NotSimulated("ACSC_INTR_LOGICAL_MOTION_END"); } }
        public int ACSC_INTR_MARK1 { get { throw NotSimulated("ACSC_INTR_MARK1"); } }
        public int ACSC_INTR_MARK2 { get { throw NotSimulated("ACSC_INTR_MARK2"); } }
        public int ACSC_INTR_MESSAGE { get { throw NotSimulated("ACSC_INTR_MESSAGE"); } }
        public int ACSC_INTR_MOTION_FAILURE { get { throw NotSimulated("ACSC_INTR_MOTION_FAILURE"); } }
        public int ACSC_INTR_MOTION_PHASE_CHANGE { get { throw NotSimulated("ACSC_INTR_MOTION_PHASE_CHANGE"); } }
        public int ACSC_INTR_MOTION_START { get { throw NotSimulated("ACSC_INTR_MOTION_START"); } }
        public int ACSC_INTR_MOTOR_FAILURE { get { throw NotSimulated("ACSC_INTR_MOTOR_FAILURE"); } }
        public int ACSC_INTR_PEG { get { throw NotSimulated("ACSC_INTR_PEG"); } }
        public int ACSC_INTR_PHYSICAL_MOTION_END { get { throw NotSimulated("ACSC_INTR_PHYSICAL_MOTION_END"); } }
        public int ACSC_INTR_PROGRAM_END { get { throw NotSimulated("ACSC_INTR_PROGRAM_END"); } }
        public int ACSC_INTR_TRIGGER { get { throw NotSimulated("ACSC_INTR_TRIGGER"); } }
        public int ACSC_IST_IND { get { throw NotSimulated("ACSC_IST_IND"); } }
        public int ACSC_IST_IND2 { get { throw NotSimulated("ACSC_IST_IND2"); } }
        public int ACSC_IST_MARK { get { throw NotSimulated("ACSC_IST_MARK"); } }
        public int ACSC_IST_MARK2 { get { throw NotSimulated("ACSC_IST_MARK2"); } }
        public int ACSC_MASK_AXIS_A { get { throw NotSimulated("ACSC_MASK_AXIS_A"); } }
        public int ACSC_MASK_AXIS_B { get { throw NotSimulated("ACSC_MASK_AXIS_B"); } }
        public int ACSC_MASK_AXIS_C { get { throw NotSimulated("ACSC_MASK_AXIS_C"); } }
        public int ACSC_MASK_AXIS_D { get { throw NotSimulated("ACSC_MASK_AXIS_D"); } }
        public int ACSC_MASK_AXIS_T { get { throw NotSimulated("ACSC_MASK_AXIS_T"); } }
        public int ACSC_MASK_AXIS_X { get { throw NotSimulated("ACSC_MASK_AXIS_X"); } }
        public int ACSC_MASK_AXIS_Y { get { throw NotSimulated("ACSC_MASK_AXIS_Y"); } }
        public int ACSC_MASK_AXIS_Z { get { throw NotSimulated("ACSC_MASK_AXIS_Z"); } }
        public int ACSC_MASK_BUFFER_0 { get { throw NotSimulated("ACSC_MASK_BUFFER_0"); } }
        public int ACSC_MASK_BUFFER_1 { get { throw NotSimulated("ACSC_MASK_BUFFER_1"); } }
        public int ACSC_MASK_BUFFER_2 { get { throw NotSimulated("ACSC_MASK_BUFFER_2"); } }
        public int ACSC_MASK_BUFFER_3 { get { throw NotSimulated("ACSC_MASK_BUFFER_3"); } }
        public int ACSC_MASK_BUFFER_4 { get { throw NotSimulated("ACSC_MASK_BUFFER_4"); } }
        public int ACSC_MASK_BUFFER_5 { get { throw NotSimulated("ACSC_MASK_BUFFER_5"); } }
        public int ACSC_MASK_BUFFER_6 { get { throw NotSimulated("ACSC_MASK_BUFFER_6"); } }
        public int ACSC_MASK_BUFFER_7 { get { throw NotSimulated("ACSC_MASK_BUFFER_7"); } }
        public int ACSC_MASK_BUFFER_8 { get { throw NotSimulated("ACSC_MASK_BUFFER_8"); } }
        public int ACSC_MASK_BUFFER_9 { get { throw NotSimulated("ACSC_MASK_BUFFER_9"); } }
        public int ACSC_MASK_INPUT_0 { get { throw NotSimulated("ACSC_MASK_INPUT_0"); } }
        public int ACSC_MASK_INPUT_1 { get { throw NotSimulated("ACSC_MASK_INPUT_1"); } }
        public int ACSC_MASK_INPUT_10 { get { throw NotSimulated("ACSC_MASK_INPUT_10"); } }
        public int ACSC_MASK_INPUT_11 { get { throw NotSimulated("ACSC_MASK_INPUT_11"); } }
        public int ACSC_MASK_INPUT_12 { get { throw NotSimulated("ACSC_MASK_INPUT_12"); } }
        public int ACSC_MASK_INPUT_13 { get { throw NotSimulated("ACSC_MASK_INPUT_13"); } }
        public int ACSC_MASK_INPUT_14 { get { throw NotSimulated("ACSC_MASK_INPUT_14"); } }
        public int ACSC_MASK_INPUT_15 { get { throw NotSimulated("ACSC_MASK_INPUT_15"); } }
        public int ACSC_MASK_INPUT_16 { get { throw NotSimulated("ACSC_MASK_INPUT_16"); } }
        public int ACSC_MASK_INPUT_17 { get { throw NotSimulated("ACSC_MASK_INPUT_17"); } }
        public int ACSC_MASK_INPUT_18 { get { throw NotSimulated("ACSC_MASK_INPUT_18"); } }
        public int ACSC_MASK_INPUT_19 { get { throw NotSimulated("ACSC_MASK_INPUT_19"); } }
        public int ACSC_MASK_INPUT_2 { get { throw NotSimulated("ACSC_MASK_INPUT_2"); } }
        public int ACSC_MASK_INPUT_20 { get { throw NotSimulated("ACSC_MASK_INPUT_20"); } }
        public int ACSC_MASK_INPUT_21 { get { throw NotSimulated("ACSC_MASK_INPUT_21"); } }
        public int ACSC_MASK_INPUT_22 { get { throw NotSimulated("ACSC_MASK_INPUT_22"); } }
        public int ACSC_MASK_INPUT_23 { get { throw NotSimulated("ACSC_MASK_INPUT_23"); } }
        public int ACSC_MASK_INPUT_24 { get { throw NotSimulated("ACSC_MASK_INPUT_24"); } }
        public int ACSC_MASK_INPUT_25 { get { throw NotSimulated("ACSC_MASK_INPUT_25"); } }
        public int ACSC_MASK_INPUT_26 { get { throw NotSimulated("ACSC_MASK_INPUT_26"); } }
        public int ACSC_MASK_INPUT_27 { get { throw NotSimulated("ACSC_MASK_INPUT_27"); } }
        public int ACSC_MASK_INPUT_28 { get { throw NotSimulated("ACSC_MASK_INPUT_28"); } }
        public int ACSC_MASK_INPUT_29 { get { throw NotSimulated("ACSC_MASK_INPUT_29"); } }
        public int ACSC_MASK_INPUT_3 { get { throw NotSimulated("ACSC_MASK_INPUT_3"); } }
        public int ACSC_MASK_INPUT_30 { get { throw NotSimulated("ACSC_MASK_INPUT_30"); } }
        public int ACSC_MASK_INPUT_31 { get { throw NotSimulated("ACSC_MASK_INPUT_31"); } }
        public int ACSC_MASK_INPUT_4 { get { throw NotSimulated("ACSC_MASK_INPUT_4"); } }
        public int ACSC_MASK_INPUT_5 { get { throw NotSimulated("ACSC_MASK_INPUT_5"); } }
        public int ACSC_MASK_INPUT_6 { get { throw NotSimulated("ACSC_MASK_INPUT_6"); } }
        public int ACSC_MASK_INPUT_7 { get { throw NotSimulated("ACSC_MASK_INPUT_7"); } }
        public int ACSC_MASK_INPUT_8 { get { throw NotSimulated("ACSC_MASK_INPUT_8"); } }
        public int ACSC_MASK_INPUT_9 { get { throw NotSimulated("ACSC_MASK_INPUT_9"); } }
        public int ACSC_MST_ACC { get { throw NotSimulated("ACSC_MST_ACC"); } }
        public int ACSC_MST_ENABLE { get { throw NotSimulated("ACSC_MST_ENABLE"); } }
        public int ACSC_MST_INPOS { get { throw NotSimulated("ACSC_MST_INPOS"); } }
        public int ACSC_MST_MOVE { get { throw NotSimulated("ACSC_MST_MOVE"); } }
        public int ACSC_NEGATIVE_DIRECTION { get { throw NotSimulated("ACSC_NEGATIVE_DIRECTION"); } }
        public int ACSC_POSITIVE_DIRECTION { get { throw NotSimulated("ACSC_POSITIVE_DIRECTION"); } }
        public int ACSC_SAFETY_AL { get { throw NotSimulated("ACSC_SAFETY_AL"); } }
        public int ACSC_SAFETY_CL { get { throw NotSimulated("ACSC_SAFETY_CL"); } }
        public int ACSC_SAFETY_CPE { get { throw NotSimulated("ACSC_SAFETY_CPE"); } }
        public int ACSC_SAFETY_DRIVE { get { throw NotSimulated("ACSC_SAFETY_DRIVE"); } }
        public int ACSC_SAFETY_ENC { get { throw NotSimulated("ACSC_SAFETY_ENC"); } }
        public int ACSC_SAFETY_ENC2 { get { throw NotSimulated("ACSC_SAFETY_ENC2"); } }
        public int ACSC_SAFETY_ENC2NC { get { throw NotSimulated("ACSC_SAFETY_ENC2NC"); } }
        public int ACSC_SAFETY_ENCNC { get { throw NotSimulated("ACSC_SAFETY_ENCNC"); } }
        public int ACSC_SAFETY_ES { get { throw NotSimulated("ACSC_SAFETY_ES"); } }
        public int ACSC_SAFETY_HOT { get { throw NotSimulated("ACSC_SAFETY_HOT"); } }
        public int ACSC_SAFETY_INT { get { throw NotSimulated("ACSC_SAFETY_INT"); } }
        public int ACSC_SAFETY_INTGR { get { throw NotSimulated("ACSC_SAFETY_INTGR"); } }
        public int ACSC_SAFETY_LL { get { throw NotSimulated("ACSC_SAFETY_LL"); } }
        public int ACSC_SAFETY_LL2 { get { throw NotSimulated("ACSC_SAFETY_LL2"); } }
        public int ACSC_SAFETY_MEM { get { throw NotSimulated("ACSC_SAFETY_MEM"); } }
        public int ACSC_SAFETY_PE { get { throw NotSimulated("ACSC_SAFETY_PE"); } }
        public int ACSC_SAFETY_PROG { get { throw NotSimulated("ACSC_SAFETY_PROG"); } }
        public int ACSC_SAFETY_RL { get { throw NotSimulated("ACSC_SAFETY_RL"); } }
        public int ACSC_SAFETY_RL2 { get { throw NotSimulated("ACSC_SAFETY_RL2"); } }
        public int ACSC_SAFETY_SLL { get { throw NotSimulated("ACSC_SAFETY_SLL"); } }
        public int ACSC_SAFETY_SP { get { throw NotSimulated("ACSC_SAFETY_SP"); } }
        public int ACSC_SAFETY_SRL { get { throw NotSimulated("ACSC_SAFETY_SRL"); } }
        public int ACSC_SAFETY_TIME { get { throw NotSimulated("ACSC_SAFETY_TIME"); } }
        public int ACSC_SAFETY_VL { get { throw NotSimulated("ACSC_SAFETY_VL"); } }
        public int ACSC_SOCKET_DGRAM_PORT { get { throw NotSimulated("ACSC_SOCKET_DGRAM_PORT"); } }
        public int ACSC_SOCKET_STREAM_PORT { get { throw NotSimulated("ACSC_SOCKET_STREAM_PORT"); } }

        /// <summary>
        /// The helper returns the exception rather than throwing it, so each member can write throw
        /// NotSimulated(...). The C# compiler then accepts a member with a return type as ending
        /// without a return statement.
        /// </summary>
        private static NotSupportedException NotSimulated(string member)
        {
            return new NotSupportedException("The simulated controller does not offer " + member + ".");
        }
    }
}
