/*
 * Stand-in for a CiA 402 (DS402) servo drive on the virtual CAN network: a node simulator that
 * acts on the drive's object dictionary held by VirtualCanInterface. Each controlword the master
 * writes (by SDO or receive PDO) is answered with the statusword of the matching device state
 * (switch on disabled, ready to switch on, switched on, operation enabled, quick stop). In
 * operation enabled, a new set-point (bit 4) in profile position mode is acknowledged and the
 * target position (absolute, or relative with bit 6) becomes the actual position with target
 * reached; in homing mode bit 4 homes the drive to zero with homing attained; in profile velocity
 * mode the target velocity becomes the actual velocity. Acknowledge and completion each follow
 * after ResponseTime, so every statusword step reaches the master in its own transmit PDO. The
 * mode written is shown in the modes of operation display, and a mode change clears the
 * mode-specific statusword bits. The drive never faults. It is made by type name from the
 * network's "Node Simulators" section (Type, NodeId).
 */
using System;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    public class VirtualDS402Drive : INodeSimulator
    {
        private const ushort ControlwordIndex = 0x6040;
        private const ushort StatuswordIndex = 0x6041;
        private const ushort ModesOfOperationIndex = 0x6060;
        private const ushort ModesOfOperationDisplayIndex = 0x6061;
        private const ushort PositionDemandIndex = 0x6062;
        private const ushort PositionActualInternalIndex = 0x6063;
        private const ushort PositionActualIndex = 0x6064;
        private const ushort VelocityActualIndex = 0x606C;
        private const ushort TargetPositionIndex = 0x607A;
        private const ushort TargetVelocityIndex = 0x60FF;

        private const sbyte ProfilePositionMode = 1;
        private const sbyte ProfileVelocityMode = 3;
        private const sbyte HomingMode = 6;

        // Statusword bits.
        private const ushort ReadyToSwitchOn = 0x0001;
        private const ushort SwitchedOn = 0x0002;
        private const ushort OperationEnabled = 0x0004;
        private const ushort VoltageEnabled = 0x0010;
        private const ushort QuickStopOff = 0x0020;
        private const ushort SwitchOnDisabled = 0x0040;
        private const ushort Remote = 0x0200;
        private const ushort TargetReached = 0x0400;
        private const ushort SetPointAcknowledge = 0x1000;
        private const ushort StateMask = 0x006F;

        // Controlword bits.
        private const ushort NewSetPoint = 0x0010;
        private const ushort RelativeSetPoint = 0x0040;
        private const ushort FaultReset = 0x0080;
        private const ushort Halt = 0x0100;

        /// <summary>Milliseconds from a set-point to its acknowledge, and from that to completion.</summary>
        private const int ResponseTime = 120;

        private readonly object syncRoot = new object();
        private readonly Timer stepTimer;
        private Action pendingStep;
        private sbyte lastMode;
        private VirtualCanInterface canInterface;
        private DeviceConfiguration configuration;
        private byte nodeId = 1;
        private ushort lastControlword;
        private ushort stateBits = SwitchOnDisabled;
        private ushort motionBits = TargetReached;

        public VirtualDS402Drive()
        {
            this.stepTimer = new Timer(this.RunPendingStep, null, Timeout.Infinite, Timeout.Infinite);
        }

        public byte NodeId
        {
            get { return this.nodeId; }
            set { this.nodeId = value; }
        }

        public void VirtualInterfaceInitialized(VirtualCanInterface vci, DeviceConfiguration configuration)
        {
            lock (this.syncRoot)
            {
                this.canInterface = vci;
                this.configuration = configuration;
                this.lastControlword = 0;
                this.stateBits = SwitchOnDisabled;
                this.motionBits = TargetReached;
                this.WritePosition(0);
                this.WriteStatusword();
            }
        }

        public void SdoWrite(Sdo sdo)
        {
            if (sdo == null || sdo.NodeId != this.nodeId)
            {
                return;
            }

            switch (sdo.Index)
            {
                case ControlwordIndex:
                case ModesOfOperationIndex:
                    this.Evaluate();
                    break;
            }
        }

        public void SdoRead(Sdo sdo)
        {
        }

        /// <summary>
        /// A receive PDO of this node has updated the dictionary; act on the controlword it may carry.
        /// </summary>
        public void TransmitPdo(Pdo pdo)
        {
            if (pdo == null || this.configuration == null)
            {
                return;
            }

            foreach (PdoMap map in this.configuration.Dictionary.ReceivePdoMaps)
            {
                if (map.CobId == pdo.CobId.Id)
                {
                    // Off the sender's thread: the bus delivers a PDO while it holds its own lock,
                    // and evaluating reads the dictionary back through the bus.
                    ThreadPool.QueueUserWorkItem(state => this.Evaluate());
                    return;
                }
            }
        }

        public void EmergencyTransmitted(CanEmergencyMsg message)
        {
        }

        public void NmtCommand(int nodeId, NmtCommand state)
        {
        }

        /// <summary>
        /// Moves the device state machine by the current controlword and runs the operation mode.
        /// </summary>
        private void Evaluate()
        {
            lock (this.syncRoot)
            {
                if (this.canInterface == null)
                {
                    return;
                }

                ushort controlword = (ushort)this.ReadInt32(ControlwordIndex, 2);
                sbyte mode = (sbyte)this.ReadInt32(ModesOfOperationIndex, 1);
                this.WriteValue(ModesOfOperationDisplayIndex, new byte[] { (byte)mode });
                if (mode != this.lastMode)
                {
                    this.lastMode = mode;
                    this.motionBits = (ushort)(this.motionBits & ~SetPointAcknowledge);
                }

                bool risingSetPoint = (controlword & NewSetPoint) != 0 && (this.lastControlword & NewSetPoint) == 0;
                bool risingFaultReset = (controlword & FaultReset) != 0 && (this.lastControlword & FaultReset) == 0;
                this.lastControlword = controlword;

                this.stateBits = NextState(this.stateBits, controlword, risingFaultReset);
                bool enabled = this.stateBits == (ReadyToSwitchOn | SwitchedOn | OperationEnabled | VoltageEnabled | QuickStopOff);

                if (!enabled || (controlword & Halt) != 0)
                {
                    this.Schedule(null);
                    this.motionBits = (ushort)((this.motionBits & SetPointAcknowledge) | TargetReached);
                }
                else if (mode == ProfilePositionMode && risingSetPoint)
                {
                    int target = this.ReadInt32(TargetPositionIndex, 4);
                    int destination = (controlword & RelativeSetPoint) != 0 ? this.ReadInt32(PositionActualIndex, 4) + target : target;
                    this.Schedule(() =>
                    {
                        this.motionBits = SetPointAcknowledge;
                        this.Schedule(() =>
                        {
                            this.WritePosition(destination);
                            this.motionBits = SetPointAcknowledge | TargetReached;
                        });
                    });
                }
                else if (mode == HomingMode && risingSetPoint)
                {
                    this.motionBits = 0;
                    this.Schedule(() =>
                    {
                        this.WritePosition(0);
                        this.motionBits = SetPointAcknowledge | TargetReached;
                    });
                }
                else if (mode == ProfileVelocityMode)
                {
                    int velocity = this.ReadInt32(TargetVelocityIndex, 4);
                    this.WriteInt32(VelocityActualIndex, velocity);
                    this.motionBits = velocity == 0 ? TargetReached : (ushort)0;
                }
                else if ((controlword & NewSetPoint) == 0)
                {
                    this.motionBits = (ushort)(this.motionBits & ~SetPointAcknowledge);
                }

                this.WriteStatusword();
            }
        }

        /// <summary>
        /// Runs <paramref name="step"/> after ResponseTime, replacing any step still pending (null cancels).
        /// </summary>
        private void Schedule(Action step)
        {
            this.pendingStep = step;
            this.stepTimer.Change(step == null ? Timeout.Infinite : ResponseTime, Timeout.Infinite);
        }

        private void RunPendingStep(object state)
        {
            lock (this.syncRoot)
            {
                Action step = this.pendingStep;
                this.pendingStep = null;
                if (step != null && this.canInterface != null)
                {
                    step();
                    this.WriteStatusword();
                }
            }
        }

        /// <summary>
        /// The device state reached from <paramref name="state"/> by <paramref name="controlword"/>.
        /// </summary>
        private static ushort NextState(ushort state, ushort controlword, bool faultReset)
        {
            const ushort ready = ReadyToSwitchOn | QuickStopOff;
            const ushort switchedOn = ReadyToSwitchOn | SwitchedOn | VoltageEnabled | QuickStopOff;
            const ushort operation = ReadyToSwitchOn | SwitchedOn | OperationEnabled | VoltageEnabled | QuickStopOff;
            const ushort quickStop = ReadyToSwitchOn | SwitchedOn | OperationEnabled | VoltageEnabled;

            if (faultReset || (controlword & 0x0002) == 0)
            {
                // Fault reset, or disable voltage.
                return SwitchOnDisabled;
            }

            if ((controlword & 0x0004) == 0)
            {
                // Quick stop: active while operation was enabled, else switch on disabled.
                return state == operation || state == quickStop ? quickStop : SwitchOnDisabled;
            }

            if ((controlword & 0x0001) == 0)
            {
                // Shutdown.
                return ready;
            }

            // Switch on, or enable operation.
            return (controlword & 0x0008) == 0 ? switchedOn : operation;
        }

        private void WriteStatusword()
        {
            ushort statusword = (ushort)(this.stateBits | Remote | this.motionBits);
            this.WriteValue(StatuswordIndex, BitConverter.GetBytes(statusword));
        }

        /// <summary>The demanded and the actual position are the same: the drive follows exactly.</summary>
        private void WritePosition(int position)
        {
            this.WriteInt32(PositionDemandIndex, position);
            this.WriteInt32(PositionActualInternalIndex, position);
            this.WriteInt32(PositionActualIndex, position);
        }

        private int ReadInt32(ushort index, int size)
        {
            Sdo sdo = new Sdo(this.nodeId, index, 0, 4);
            this.canInterface.SdoRead(sdo);
            switch (size)
            {
                case 1:
                    return (sbyte)sdo.Data[0];
                case 2:
                    return BitConverter.ToUInt16(sdo.Data, 0);
                default:
                    return BitConverter.ToInt32(sdo.Data, 0);
            }
        }

        private void WriteInt32(ushort index, int value)
        {
            this.WriteValue(index, BitConverter.GetBytes(value));
        }

        private void WriteValue(ushort index, byte[] data)
        {
            this.canInterface.SdoWrite(new Sdo(this.nodeId, index, 0, data));
        }
    }
}
