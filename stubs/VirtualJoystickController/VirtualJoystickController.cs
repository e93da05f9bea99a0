/*
 * Stand-in for the joystick motion controller (a CAN node, driven by Device/Joystick) on the virtual
 * CAN network: a node simulator that acts on the controller's object dictionary held by
 * VirtualCanInterface. Each axis i (registers 0x2010 + i) commands the drive node named for it in
 * DriveNodeIds. Writing the axis move destination (sub 6) moves the axis by the axis profile
 * (sub 4: absolute 0x01, relative 0x81): the target becomes the drive's actual position. Writing
 * the home profile (0x06) homes the axis to zero; the reset (0x00) and normal (0x20) profiles
 * re-enable it, halt (0x80) stops it and disable (0x40) disables it. Each command is acknowledged
 * with the axis status busy bit and, after ResponseTime, completed with busy cleared, so every
 * status step reaches the master in its own transmit PDO. A finished move reports the moving
 * direction control state; a finished home sets the homed bit. The axes are enabled from the
 * start, and the joystick control register (0x2000 sub 0x0A) reports them available. The
 * controller never faults. It is made by type name from the network's "Node Simulators" section
 * (Type, NodeId, DriveNodeIds).
 */
using System;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    public class VirtualJoystickController : INodeSimulator
    {
        private const ushort JoystickControlIndex = 0x2000;
        private const byte JoystickControlSubIndex = 0x0A;
        private const ushort AxisIndex0 = 0x2010;
        private const byte ProfileSubIndex = 4;
        private const byte StatusSubIndex = 5;
        private const byte DestinationSubIndex = 6;
        private const int AxisCount = 8;

        // Drive objects (CiA 402).
        private const ushort ControlwordIndex = 0x6040;
        private const ushort PositionDemandIndex = 0x6062;
        private const ushort PositionActualInternalIndex = 0x6063;
        private const ushort PositionActualIndex = 0x6064;

        // Axis move profiles.
        private const byte ResetDrive = 0x00;
        private const byte AbsolutePosition = 0x01;
        private const byte Home = 0x06;
        private const byte Normal = 0x20;
        private const byte Disable = 0x40;
        private const byte Halt = 0x80;
        private const byte RelativePosition = 0x81;

        // Axis status bits and control states.
        private const ushort Enabled = 0x0001;
        private const ushort Busy = 0x0002;
        private const ushort Homed = 0x4000;
        private const ushort MovingPositiveDirection = 0x0070;
        private const ushort MovingNegativeDirection = 0x0080;
        private const ushort ControlStateMask = 0x00F0;

        /// <summary>Milliseconds from a command's acknowledge to its completion.</summary>
        private const int ResponseTime = 120;

        private readonly object syncRoot = new object();
        private readonly Timer stepTimer;
        private readonly ushort[] axisStatus = new ushort[AxisCount];
        private readonly byte[] driveNodeIds = new byte[AxisCount];
        private Action pendingStep;
        private VirtualCanInterface canInterface;
        private byte nodeId = 1;
        private int availableAxes;
        private int joystickEnables;
        private bool writing;

        public VirtualJoystickController()
        {
            this.stepTimer = new Timer(this.RunPendingStep, null, Timeout.Infinite, Timeout.Infinite);
        }

        public byte NodeId
        {
            get { return this.nodeId; }
            set { this.nodeId = value; }
        }

        /// <summary>
        /// The drive node id (decimal) of each axis, in axis order, separated by commas.
        /// </summary>
        public string DriveNodeIds
        {
            get { return string.Join(",", Array.ConvertAll(this.driveNodeIds, id => id.ToString())); }
            set
            {
                string[] ids = value.Split(',');
                this.availableAxes = 0;
                for (int axis = 0; axis < AxisCount; axis++)
                {
                    this.driveNodeIds[axis] = axis < ids.Length ? byte.Parse(ids[axis].Trim()) : (byte)0;
                    if (this.driveNodeIds[axis] != 0)
                    {
                        this.availableAxes |= 1 << axis;
                    }
                }
            }
        }

        public void VirtualInterfaceInitialized(VirtualCanInterface vci, DeviceConfiguration configuration)
        {
            lock (this.syncRoot)
            {
                this.canInterface = vci;
                this.joystickEnables = 0;
                this.WriteJoystickControl();
                for (int axis = 0; axis < AxisCount; axis++)
                {
                    this.axisStatus[axis] = 0;
                    if (this.driveNodeIds[axis] != 0)
                    {
                        // The controller switches its drive on: shutdown, switch on, enable operation.
                        foreach (ushort controlword in new ushort[] { 0x0006, 0x0007, 0x000F })
                        {
                            this.WriteValue(this.driveNodeIds[axis], ControlwordIndex, 0, BitConverter.GetBytes(controlword));
                        }

                        this.axisStatus[axis] = Enabled;
                    }

                    this.WriteAxisStatus(axis);
                }
            }
        }

        public void SdoWrite(Sdo sdo)
        {
            if (sdo == null || sdo.NodeId != this.nodeId || this.writing)
            {
                // The controller's own writes come back here: they are no commands.
                return;
            }

            lock (this.syncRoot)
            {
                if (this.canInterface == null)
                {
                    return;
                }

                if (sdo.Index == JoystickControlIndex && sdo.SubIndex == JoystickControlSubIndex)
                {
                    // Bit 15 enables, else disables, the joystick of the axes in the low byte.
                    ushort value = BitConverter.ToUInt16(sdo.Data, 0);
                    int axes = value & 0xFF;
                    this.joystickEnables = (value & 0x8000) != 0 ? this.joystickEnables | axes : this.joystickEnables & ~axes;
                    this.WriteJoystickControl();
                    return;
                }

                int axis = (int)sdo.Index - AxisIndex0;
                if (axis < 0 || axis >= AxisCount || this.driveNodeIds[axis] == 0)
                {
                    return;
                }

                if (sdo.SubIndex == DestinationSubIndex)
                {
                    byte profile = this.ReadValue(this.nodeId, (ushort)sdo.Index, ProfileSubIndex)[0];
                    int target = BitConverter.ToInt32(sdo.Data, 0);
                    int start = BitConverter.ToInt32(this.ReadValue(this.driveNodeIds[axis], PositionActualIndex, 0), 0);
                    int destination = profile == RelativePosition ? start + target : target;
                    ushort direction = destination >= start ? MovingPositiveDirection : MovingNegativeDirection;
                    this.Acknowledge(axis, () =>
                    {
                        this.WriteDrivePosition(axis, destination);
                        this.axisStatus[axis] = (ushort)((this.axisStatus[axis] & ~ControlStateMask) | direction);
                    });
                }
                else if (sdo.SubIndex == ProfileSubIndex)
                {
                    switch (sdo.Data[0])
                    {
                        case Home:
                            this.Acknowledge(axis, () =>
                            {
                                this.WriteDrivePosition(axis, 0);
                                this.axisStatus[axis] |= Homed;
                            });
                            break;
                        case ResetDrive:
                        case Normal:
                            this.Acknowledge(axis, () => this.axisStatus[axis] |= Enabled);
                            break;
                        case Disable:
                            this.Acknowledge(axis, () => this.axisStatus[axis] &= unchecked((ushort)~Enabled));
                            break;
                        case Halt:
                            this.Schedule(null);
                            this.axisStatus[axis] &= unchecked((ushort)~Busy);
                            this.WriteAxisStatus(axis);
                            break;
                    }
                }
            }
        }

        public void SdoRead(Sdo sdo)
        {
        }

        public void TransmitPdo(Pdo pdo)
        {
        }

        public void EmergencyTransmitted(CanEmergencyMsg message)
        {
        }

        public void NmtCommand(int nodeId, NmtCommand state)
        {
        }

        /// <summary>
        /// Reports the axis busy now and runs <paramref name="complete"/> with busy cleared after ResponseTime.
        /// </summary>
        private void Acknowledge(int axis, Action complete)
        {
            this.axisStatus[axis] |= Busy;
            this.WriteAxisStatus(axis);
            this.Schedule(() =>
            {
                complete();
                this.axisStatus[axis] &= unchecked((ushort)~Busy);
                this.WriteAxisStatus(axis);
            });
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
                }
            }
        }

        /// <summary>The available axes in the high byte, the joystick enables in the low byte.</summary>
        private void WriteJoystickControl()
        {
            ushort value = (ushort)((this.availableAxes << 8) | this.joystickEnables);
            this.WriteValue(this.nodeId, JoystickControlIndex, JoystickControlSubIndex, BitConverter.GetBytes(value));
        }

        private void WriteAxisStatus(int axis)
        {
            this.WriteValue(this.nodeId, (ushort)(AxisIndex0 + axis), StatusSubIndex, BitConverter.GetBytes(this.axisStatus[axis]));
        }

        /// <summary>The drive follows exactly: its demanded and actual position are the same.</summary>
        private void WriteDrivePosition(int axis, int position)
        {
            byte[] data = BitConverter.GetBytes(position);
            this.WriteValue(this.driveNodeIds[axis], PositionDemandIndex, 0, data);
            this.WriteValue(this.driveNodeIds[axis], PositionActualInternalIndex, 0, data);
            this.WriteValue(this.driveNodeIds[axis], PositionActualIndex, 0, data);
        }

        private byte[] ReadValue(byte node, ushort index, byte subIndex)
        {
            Sdo sdo = new Sdo(node, index, subIndex, 4);
            this.canInterface.SdoRead(sdo);
            return sdo.Data;
        }

        private void WriteValue(byte node, ushort index, byte subIndex, byte[] data)
        {
            this.writing = true;
            try
            {
                this.canInterface.SdoWrite(new Sdo(node, index, subIndex, data));
            }
            finally
            {
                this.writing = false;
            }
        }
    }
}
