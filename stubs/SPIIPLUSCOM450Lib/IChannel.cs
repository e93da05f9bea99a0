/*
 * Stand-in for the SPIIPLUSCOM450Lib COM type library of the motion controller: the channel
 * interface, with the members ThreadSafeChannel forwards (generated from its declarations).
 */
namespace SPIIPLUSCOM450Lib
{
    /// <summary>
    /// Declares the contract for talking to the motion controller over one channel. It covers
    /// motion and configuration calls, many of them in pairs: one takes a single int Axis, and its
    /// M-suffixed twin takes an object Axes holding several axes. There are also waits bounded by a
    /// Timeout, reads that return int, double, string or object values, and get-only int properties
    /// that carry the library's named constants. The interface only declares these members, so any
    /// class implementing it must supply every one of them, including the constant properties and
    /// their values.
    /// </summary>
    public interface IChannel
    {
        void CaptureComm();
        void ReleaseComm();
        void AddPointM(object Axes, object Point);
        void MultiPoint(int Flags, int Axis, double Dwell);
        void MultiPointM(int Flags, object Axes, double Dwell);
        void ToPointM(int Flags, object Axes, object Point);
        void GoM(object Axes);
        void HaltM(object Axes);
        void JogM(int Flags, object Axes, object Direction, double Velocity);
        void KillM(object Axes);
        void KillAll();
        void Line1(object Axes, object Point);
        void DisableM(object Axes);
        void EnableM(object Axes);
        void SetMaster(int Axis, string Formula);
        void Arc1(object Axes, object Center, object FinalPoint, int Rotation);
        void Arc2(object Axes, object Center, double Angle);
        void AssignPins(int Axis, short Mask);
        void Break(int Axis);
        void BreakM(object Axes);
        void Disable(int Axis);
        void DisableAll();
        void DisableEvent(int Interrupt);
        void DisableExt(int Axis, int Reason);
        void DisableFault(int Axis, int Fault);
        void DisableResponse(int Axis, int Response);
        void Enable(int Axis);
        void EnableEvent(int Interrupt);
        void EnableFault(int Axis, int Fault);
        void EnableResponse(int Axis, int Response);
        void EndSequence(int Axis);
        void EndSequenceM(object Axes);
        void ExtAddPoint(int Axis, double Point, double Rate);
        void ExtAddPointM(object Axes, object Point, double Rate);
        void ExtArc1(object Axes, object Center, object FinalPoint, int Rotation, double Velocity);
        void ExtArc2(object Axes, object Center, double Angle, double Velocity);
        void ExtLine1(object Axes, object Point, double Velocity);
        void ExtToPoint(int Flags, int Axis, double Point, double Velocity, double EndVelocity);
        void ExtToPointM(int Flags, object Axes, object Point, double Velocity, double EndVelocity);
        void FaultClear(int Axis);
        void FaultClearM(object Axes);
        void Go(int Axis);
        void Group(object Axes);
        void Halt(int Axis);
        void Jog(int Flags, int Axis, double Velocity);
        void Kill(int Axis);
        void KillExt(int Axis, int Reason);
        void LoadFileToIntegerVariable(int NBuf, string Var, int From1, int To1, int From2, int To2, string Filename);
        void LoadFileToRealVariable(int NBuf, string Var, int From1, int To1, int From2, int To2, string Filename);
        void PegI(int Flags, int Axis, double Width, int FirstPoint, int Interval, int LastPoint, int TbNumber, double TbPeriod);
        void PegR(int Flags, int Axis, double Width, string PointArray, string StateArray, int TbNumber, double TbPeriod);
        void Projection(object Axes, string Matrix);
        void Segment(int Flags, object Axes, object Point);
        void SetAcceleration(int Axis, double Acceleration);
        void SetAccelerationImm(int Axis, double Acceleration);
        void SetAnalogOutput(int Port, int Value);
        void SetCommOptions(int Options);
        void SetConf(int Key, int Index, double Value);
        void SetDeceleration(int Axis, double Deceleration);
        void SetDecelerationImm(int Axis, double Deceleration);
        void SetExtOutputPort(int Port, int Value);
        void SetExtOutput(int Port, int Bit, int Value);
        void SetFPosition(int Axis, double FPosition);
        void SetFaultMask(int Axis, int Mask);
        void SetInterruptMask(int Interrupt, int Mask);
        void SetJerk(int Axis, double Jerk);
        void SetJerkImm(int Axis, double Jerk);
        void SetKillDeceleration(int Axis, double KillDeceleration);
        void SetKillDecelerationImm(int Axis, double KillDeceleration);
        void SetOutputPort(int Port, int Value);
        void SetOutput(int Port, int Bit, int Value);
        void SetRPosition(int Axis, double RPosition);
        void SetResponseMask(int Axis, int Mask);
        void SetSafetyInputPortInv(int Axis, int Value);
        void SetServer(string IP);
        void SetServerExt(string IP, int Port);
        void SetServerExtLogin(string IP, int Port, string Username, string Password, string Domain);
        void SetTimeout(int Timeout);
        void SetVelocity(int Axis, double Velocity);
        void SetVelocityImm(int Axis, double Velocity);
        void Slave(int Flags, int Axis);
        void SlaveStalled(int Flags, int Axis, double Left, double Right);
        void Spline(int Flags, int Axis, double Period);
        void SplineM(int Flags, object Axes, double Period);
        void Split(object Axes);
        void SplitAll();
        void StopBuffer(int Buffer);
        void StopCollect();
        void StopPeg(int Axis);
        void Stopper(object Axes);
        void SuspendBuffer(int Buffer);
        void ToPoint(int Flags, int Axis, double Point);
        void Track(int Flags, int Axis);
        void WaitCollectEnd(int Timeout);
        void WaitInput(int Port, int Bit, int State, int Timeout);
        void WaitLogicalMotionEnd(int Axis, int Timeout);
        void WaitMotionEnd(int Axis, int Timeout);
        void WaitMotorEnabled(int Axis, int State, int Timeout);
        void SetIterations(int Iterations);
        void CancelOperation();
        void WaitProgramEnd(int Buffer, int Timeout);
        void FireACSPL_PROGRAM(int Param);
        void FireCOMMAND(int Param);
        void FireCYCLE(int Param);
        void FireEMERGENCY(int Param);
        void FireINPUT(int Param);
        void FireLOGICALMOTIONEND(int Param);
        void FireMARK1(int Param);
        void FireMARK2(int Param);
        void FireMESSAGE(int Param);
        void FireMOTIONFAILURE(int Param);
        void FireMOTIONPHASECHANGE(int Param);
        void FireMOTIONSTART(int Param);
        void FireMOTORFAILURE(int Param);
        void FirePEG(int Param);
        void FirePHYSICALMOTIONEND(int Param);
        void FirePROGRAMEND(int Param);
        void FireTRIGGER(int Param);
        void FlushLogFile(string Filename);
        void GeneralFire(int Interrupt, int Param);
        int GetACSCHandle();
        double GetAcceleration(int Axis);
        int GetAnalogInput(int Port);
        int GetAnalogOutput(int Port);
        int GetAxisState(int Axis);
        int GetCOMLibraryVersion();
        int GetCommOptions();
        double GetConf(int Key, int Index);
        double GetDeceleration(int Axis);
        int GetDefaultTimeout();
        string GetErrorString(int ErrorCode);
        int GetEthernetCards(out object arrIPAddress, string BroadcastAddress);
        int GetExtInput(int Port, int Bit);
        int GetExtInputPort(int Port);
        int GetExtOutput(int Port, int Bit);
        int GetExtOutputPort(int Port);
        int GetFault(int Axis);
        int GetFaultMask(int Axis);
        double GetFPosition(int Axis);
        double GetFVelocity(int Axis);
        string GetFirmwareVersion();
        string GetHistory(int bClear);
        int GetIndexState(int Axis);
        int GetInput(int Port, int Bit);
        int GetInputPort(int Port);
        int GetInterruptMask(int Interrupt);
        double GetJerk(int Axis);
        double GetKillDeceleration(int Axis);
        int GetLibraryVersion();
        int GetMotionError(int Axis);
        int GetMotorError(int Axis);
        int GetMotorState(int Axis);
        int GetOutput(int Port, int Bit);
        int GetOutputPort(int Port);
        int GetPCICards(out object arrBusNumber, out object arrSlotNumber, out object arrFunction);
        int GetProgramError(int Buffer);
        int GetProgramState(int Buffer);
        double GetRPosition(int Axis);
        double GetRVelocity(int Axis);
        int GetResponseMask(int Axis);
        int GetSafetyInput(int Axis, int INPUT);
        int GetSafetyInputPort(int Axis);
        int GetSafetyInputPortInv(int Axis);
        string GetSerialNumber();
        string GetSingleMessage(int Timeout);
        int GetTimeout();
        double GetVelocity(int Axis);
        string Receive();
        void ResetIndexState(int Axis, int Mask);
        void RunBuffer(int Buffer, string Label);
        void Send(string Command);
        string Transaction(string Command);
        string UploadBuffer(int Buffer);
        int ParseCOMErrorCode(int COMErrorCode, out int Code, out int Facility, out int Severity);
        string RawTransaction(string Command);
        int ReadDPRAMInteger(int Address);
        double ReadDPRAMReal(int Address);
        object ReadVariable(string Variable, int NBuf, int From1, int To1, int From2, int To2);
        object ReadVariableAsMatrix(string Variable, int NBuf, int From1, int To1, int From2, int To2);
        object ReadVariableAsScalar(string Variable, int NBuf, int Ind1, int Ind2);
        object ReadVariableAsVector(string Variable, int NBuf, int From1, int To1, int From2, int To2);
        void WriteDPRAMInteger(int Address, int Value);
        void WriteDPRAMReal(int Address, double Value);
        void WriteLogFile(string Buf);
        void WriteVariable(object Value, string Variable, int NBuf, int From1, int To1, int From2, int To2);
        void AddPVPoint(int Axis, double Point, double Velocity);
        void AddPVPointM(object Axes, object Point, object Velocity);
        void AddPVTPoint(int Axis, double Point, double Velocity, double TimeInterval);
        void AddPVTPointM(object Axes, object Point, object Velocity, double TimeInterval);
        void AddPoint(int Axis, double Point);
        void AppendBuffer(int Buffer, string Program);
        void ClearBuffer(int Buffer, int FromLine, int ToLine);
        void ClearVariables();
        void CloseComm();
        void CloseHistoryBuffer();
        void CloseLogFile();
        void CloseMessageBuffer();
        void CollectB(int Flags, string Array, int NSample, int Period, string Vars);
        void Command(string CommandName);
        void CompileBuffer(int Buffer);
        void DeclareVariable(int Type, string Name);
        void LoadBuffer(int Buffer, string Program);
        void LoadBuffersFromFile(string Filename);
        void OpenCommDirect();
        void OpenCommEthernet(string Address, int Protocol);
        void OpenCommPCI(int SlotNumber);
        void OpenCommSerial(int Port, int BaudRate);
        void OpenHistoryBuffer(int Size);
        void OpenLogFile(string Filename);
        void OpenMessageBuffer(int Size);
        int ACSC_AMF_VELOCITYLOCK { get; }
        int ACSC_DEFAULT_REMOTE_PORT { get; }
        int ACSC_AUTO { get; }
        int ACSC_INT_TYPE { get; }
        int ACSC_MAX_LINE { get; }
        int ACSC_REAL_TYPE { get; }
        int ACSC_AMF_CUBIC { get; }
        int ACSC_AMF_CYCLIC { get; }
        int ACSC_AMF_ENDVELOCITY { get; }
        int ACSC_AMF_EXTRAPOLATED { get; }
        int ACSC_AMF_MAXIMUM { get; }
        int ACSC_AMF_POSITIONLOCK { get; }
        int ACSC_AMF_RELATIVE { get; }
        int ACSC_AMF_STALLED { get; }
        int ACSC_AMF_SYNCHRONOUS { get; }
        int ACSC_AMF_VARTIME { get; }
        int ACSC_AMF_VELOCITY { get; }
        int ACSC_AMF_WAIT { get; }
        int ACSC_AST_ACC { get; }
        int ACSC_AST_DC { get; }
        int ACSC_AST_LEAD { get; }
        int ACSC_AST_MOVE { get; }
        int ACSC_AST_PEG { get; }
        int ACSC_AST_POSLOCK { get; }
        int ACSC_AST_SEGMENT { get; }
        int ACSC_AST_VELLOCK { get; }
        int ACSC_AXIS_A { get; }
        int ACSC_AXIS_B { get; }
        int ACSC_AXIS_C { get; }
        int ACSC_AXIS_D { get; }
        int ACSC_AXIS_T { get; }
        int ACSC_AXIS_X { get; }
        int ACSC_AXIS_Y { get; }
        int ACSC_AXIS_Z { get; }
        int ACSC_CLOCKWISE { get; }
        int ACSC_COMM_AUTORECOVER_HW_ERROR { get; }
        int ACSC_COMM_USE_CHECKSUM { get; }
        int ACSC_CONF_BRAKE_OUT_KEY { get; }
        int ACSC_CONF_DIGITAL_SOURCE_KEY { get; }
        int ACSC_CONF_ENCODER_KEY { get; }
        int ACSC_CONF_INT_EDGE_KEY { get; }
        int ACSC_CONF_MFLAGS9_KEY { get; }
        int ACSC_CONF_OUT_KEY { get; }
        int ACSC_CONF_SP_OUT_PINS_KEY { get; }
        int ACSC_CONF_WORD1_KEY { get; }
        int ACSC_COUNTERCLOCKWISE { get; }
        int ACSC_DCF_CYCLIC { get; }
        int ACSC_DCF_TEMPORAL { get; }
        int ACSC_INTR_ACSPL_PROGRAM { get; }
        int ACSC_INTR_COMMAND { get; }
        int ACSC_INTR_CYCLE { get; }
        int ACSC_INTR_EMERGENCY { get; }
        int ACSC_INTR_INPUT { get; }
        int ACSC_INTR_LOGICAL_MOTION_END { get; }
        int ACSC_INTR_MARK1 { get; }
        int ACSC_INTR_MARK2 { get; }
        int ACSC_INTR_MESSAGE { get; }
        int ACSC_INTR_MOTION_FAILURE { get; }
        int ACSC_INTR_MOTION_PHASE_CHANGE { get; }
        int ACSC_INTR_MOTION_START { get; }
        int ACSC_INTR_MOTOR_FAILURE { get; }
        int ACSC_INTR_PEG { get; }
        int ACSC_INTR_PHYSICAL_MOTION_END { get; }
        int ACSC_INTR_PROGRAM_END { get; }
        int ACSC_INTR_TRIGGER { get; }
        int ACSC_IST_IND { get; }
        int ACSC_IST_IND2 { get; }
        int ACSC_IST_MARK { get; }
        int ACSC_IST_MARK2 { get; }
        int ACSC_MASK_AXIS_A { get; }
        int ACSC_MASK_AXIS_B { get; }
        int ACSC_MASK_AXIS_C { get; }
        int ACSC_MASK_AXIS_D { get; }
        int ACSC_MASK_AXIS_T { get; }
        int ACSC_MASK_AXIS_X { get; }
        int ACSC_MASK_AXIS_Y { get; }
        int ACSC_MASK_AXIS_Z { get; }
        int ACSC_MASK_BUFFER_0 { get; }
        int ACSC_MASK_BUFFER_1 { get; }
        int ACSC_MASK_BUFFER_2 { get; }
        int ACSC_MASK_BUFFER_3 { get; }
        int ACSC_MASK_BUFFER_4 { get; }
        int ACSC_MASK_BUFFER_5 { get; }
        int ACSC_MASK_BUFFER_6 { get; }
        int ACSC_MASK_BUFFER_7 { get; }
        int ACSC_MASK_BUFFER_8 { get; }
        int ACSC_MASK_BUFFER_9 { get; }
        int ACSC_MASK_INPUT_0 { get; }
        int ACSC_MASK_INPUT_1 { get; }
        int ACSC_MASK_INPUT_10 { get; }
        int ACSC_MASK_INPUT_11 { get; }
        int ACSC_MASK_INPUT_12 { get; }
        int ACSC_MASK_INPUT_13 { get; }
        int ACSC_MASK_INPUT_14 { get; }
        int ACSC_MASK_INPUT_15 { get; }
        int ACSC_MASK_INPUT_16 { get; }
        int ACSC_MASK_INPUT_17 { get; }
        int ACSC_MASK_INPUT_18 { get; }
        int ACSC_MASK_INPUT_19 { get; }
        int ACSC_MASK_INPUT_2 { get; }
        int ACSC_MASK_INPUT_20 { get; }
        int ACSC_MASK_INPUT_21 { get; }
        int ACSC_MASK_INPUT_22 { get; }
        int ACSC_MASK_INPUT_23 { get; }
        int ACSC_MASK_INPUT_24 { get; }
        int ACSC_MASK_INPUT_25 { get; }
        int ACSC_MASK_INPUT_26 { get; }
        int ACSC_MASK_INPUT_27 { get; }
        int ACSC_MASK_INPUT_28 { get; }
        int ACSC_MASK_INPUT_29 { get; }
        int ACSC_MASK_INPUT_3 { get; }
        int ACSC_MASK_INPUT_30 { get; }
        int ACSC_MASK_INPUT_31 { get; }
        int ACSC_MASK_INPUT_4 { get; }
        int ACSC_MASK_INPUT_5 { get; }
        int ACSC_MASK_INPUT_6 { get; }
        int ACSC_MASK_INPUT_7 { get; }
        int ACSC_MASK_INPUT_8 { get; }
        int ACSC_MASK_INPUT_9 { get; }
        int ACSC_MST_ACC { get; }
        int ACSC_MST_ENABLE { get; }
        int ACSC_MST_INPOS { get; }
        int ACSC_MST_MOVE { get; }
        int ACSC_NEGATIVE_DIRECTION { get; }
        int ACSC_NONE { get; }
        int ACSC_PST_AUTO { get; }
        int ACSC_PST_COMPILED { get; }
        int ACSC_PST_DEBUG { get; }
        int ACSC_PST_RUN { get; }
        int ACSC_PST_SUSPEND { get; }
        int ACSC_POSITIVE_DIRECTION { get; }
        int ACSC_SAFETY_AL { get; }
        int ACSC_SAFETY_CL { get; }
        int ACSC_SAFETY_CPE { get; }
        int ACSC_SAFETY_DRIVE { get; }
        int ACSC_SAFETY_ENC { get; }
        int ACSC_SAFETY_ENC2 { get; }
        int ACSC_SAFETY_ENC2NC { get; }
        int ACSC_SAFETY_ENCNC { get; }
        int ACSC_SAFETY_ES { get; }
        int ACSC_SAFETY_HOT { get; }
        int ACSC_SAFETY_INT { get; }
        int ACSC_SAFETY_INTGR { get; }
        int ACSC_SAFETY_LL { get; }
        int ACSC_SAFETY_LL2 { get; }
        int ACSC_SAFETY_MEM { get; }
        int ACSC_SAFETY_PE { get; }
        int ACSC_SAFETY_PROG { get; }
        int ACSC_SAFETY_RL { get; }
        int ACSC_SAFETY_RL2 { get; }
        int ACSC_SAFETY_SLL { get; }
        int ACSC_SAFETY_SP { get; }
        int ACSC_SAFETY_SRL { get; }
        int ACSC_SAFETY_TIME { get; }
        int ACSC_SAFETY_VL { get; }
        int ACSC_SOCKET_DGRAM_PORT { get; }
        int ACSC_SOCKET_STREAM_PORT { get; }
    }
}
