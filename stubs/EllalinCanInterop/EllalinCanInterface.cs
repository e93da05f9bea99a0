// Stand-in for Ellalin.Metrology.Can.EllalinCan.Interop.EllalinCanInterface, the managed wrapper of the
// native EllalinCANopen.dll that talks to an Ethernet CAN bridge. No native library or bridge is used:
// this machine plays the one bridge (IP 127.0.0.1, MAC StandInMacAddress). The bridge keeps each
// node's SDO entries in memory, so a read returns what was written; a node answers once something was
// written to it. NMT commands set the node states. It sends and raises nothing by itself: no device
// produces PDOs or emergencies, so the registered callbacks are kept but never called.
using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.EllalinCan.Interop
{
    public class EllalinCanInterface : IDisposable
    {
        public delegate void PdoReceivedCallback(EllalinCanPdo pdo);
        public delegate void EmergencyReceivedCallback(EllalinCanEmergency emergency);

        // Driver return values.
        private const int ReturnError = -1;
        private const int ReturnNotConnected = -2;
        private const int ReturnBufferTooSmall = -5;

        // SDO result codes and CiA 301 abort codes.
        private const int SdoResultOk = 1;
        private const int SdoResultTimeout = -3;
        private const int SdoResultServerAbort = 3;
        private const int AbortSdoTimeout = 0x05040000;
        private const int AbortObjectDoesNotExist = 0x06020000;

        // NMT commands and node states, as the driver numbers them.
        private const int NmtStart = 1, NmtStop = 2, NmtPreOperational = 3, NmtReset = 4, NmtResetCommunication = 5;
        private const int StateNone = 0, StateStopped = 1, StateOperational = 2, StatePreOperational = 3;
        private const byte SearchNotFound = 1, SearchFound = 2;
        private const int MaxNodeId = 127;

        /// <summary>
        /// MAC address of the bridge this stand-in plays (a locally administered address).
        /// </summary>
        public static readonly byte[] StandInMacAddress = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x01 };

        private readonly object syncRoot = new object();
        private readonly Dictionary<long, byte[]> sdoEntries = new Dictionary<long, byte[]>();
        private readonly int[] nodeStates = new int[MaxNodeId + 1];
        private readonly List<EllalinCanPdo> registeredPdos = new List<EllalinCanPdo>();
        private readonly Queue<EllalinCanPdo> receivedPdos = new Queue<EllalinCanPdo>();
        private byte[] bridgeIPAddress = { 127, 0, 0, 1 };
        private byte bridgeNodeId = 0x7F;
        private int bridgeBaudRate = 1000;
        private int tcpTimeout;
        private int pdoBufferSize;
        private bool isLoaded;
        private bool isConnected;
        private bool apiEventsEnabled;
        private PdoReceivedCallback pdoReceived;
        private EmergencyReceivedCallback emergencyReceived;

        public string DllName { get; set; }

        public bool IsConnected
        {
            get { lock (this.syncRoot) { return this.isConnected; } }
        }

        public void Load()
        {
            if (string.IsNullOrEmpty(this.DllName))
            {
                throw new DllNotFoundException("No CAN bridge driver library named.");
            }
            this.isLoaded = true;
        }

        public void EnumerateBridges(EllalinCanBridgeAddress[] bridges, out int found)
        {
            lock (this.syncRoot)
            {
                CheckLoaded();
                found = 0;
                if (bridges.Length > 0)
                {
                    bridges[0] = new EllalinCanBridgeAddress
                    {
                        IPAddress = (byte[])this.bridgeIPAddress.Clone(),
                        MacAddress = (byte[])StandInMacAddress.Clone()
                    };
                    found = 1;
                }
            }
        }

        public void Connect(EllalinCanBridgeAddress address, bool checkForOpenConnection)
        {
            lock (this.syncRoot)
            {
                CheckLoaded();
                if (!IsThisBridge(address) || (!IsEmpty(address.IPAddress) && !SameBytes(address.IPAddress, this.bridgeIPAddress)))
                {
                    throw new EllalinCanInteropException("No bridge answers at this address.", ReturnNotConnected);
                }
                this.isConnected = true;
            }
        }

        public void Disconnect()
        {
            lock (this.syncRoot)
            {
                this.isConnected = false;
            }
        }

        public void RegisterApiEvents(bool enable)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                this.apiEventsEnabled = enable;
            }
        }

        public void RegisterEvents(PdoReceivedCallback pdoCallback, EmergencyReceivedCallback emergencyCallback)
        {
            lock (this.syncRoot)
            {
                this.pdoReceived = pdoCallback;
                this.emergencyReceived = emergencyCallback;
            }
        }

        public void GetBridgeConfiguration(out byte nodeId, out int baudRate)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                nodeId = this.bridgeNodeId;
                baudRate = this.bridgeBaudRate;
            }
        }

        public void SetBridgeConfiguration(byte nodeId, int baudRate)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                if (nodeId == 0 || nodeId > MaxNodeId)
                {
                    throw new EllalinCanInteropException("Invalid bridge node id.", ReturnError);
                }
                this.bridgeNodeId = nodeId;
                this.bridgeBaudRate = baudRate;
            }
        }

        public void GetFirmwareVersion(out byte major, out byte minor)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                major = 1;
                minor = 0;
            }
        }

        public void SetTcpTimeout(int timeout)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                this.tcpTimeout = timeout;
            }
        }

        public void SetPdoBufferSize(int bufferSize)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                this.pdoBufferSize = bufferSize;
            }
        }

        public void SetIPAddress(EllalinCanBridgeAddress address)
        {
            lock (this.syncRoot)
            {
                CheckLoaded();
                if (!IsThisBridge(address) || IsEmpty(address.IPAddress) || address.IPAddress.Length != 4)
                {
                    throw new EllalinCanInteropException("No bridge with this MAC address.", ReturnError);
                }
                this.bridgeIPAddress = (byte[])address.IPAddress.Clone();
            }
        }

        public int GetLastBridgeError()
        {
            return 0;
        }

        public int GetLastBridgeResetCode()
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                return 0;
            }
        }

        public void ResetBridge()
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                this.registeredPdos.Clear();
                this.receivedPdos.Clear();
            }
        }

        public byte[] EnumerateNodes()
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                byte[] result = new byte[MaxNodeId + 1];
                for (int nodeId = 1; nodeId <= MaxNodeId; nodeId++)
                {
                    result[nodeId] = IsNodePresent((byte)nodeId) ? SearchFound : SearchNotFound;
                }
                return result;
            }
        }

        public int FindNode(byte nodeId)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                return IsNodePresent(nodeId) ? SearchFound : SearchNotFound;
            }
        }

        public int GetNodeState(byte nodeId)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                return nodeId <= MaxNodeId && IsNodePresent(nodeId) ? this.nodeStates[nodeId] : StateNone;
            }
        }

        /// <summary>
        /// Sends an NMT command to one node, or to all nodes when nodeId is 0; absent nodes ignore it.
        /// </summary>
        public void SetNodeState(int nodeId, int command)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                if (nodeId < 0 || nodeId > MaxNodeId)
                {
                    throw new EllalinCanInteropException("Invalid node id.", ReturnError);
                }
                int state;
                switch (command)
                {
                    case NmtStart: state = StateOperational; break;
                    case NmtStop: state = StateStopped; break;
                    case NmtPreOperational:
                    case NmtReset:
                    case NmtResetCommunication: state = StatePreOperational; break;
                    default: throw new EllalinCanInteropException("Invalid NMT command.", ReturnError);
                }
                for (int id = nodeId == 0 ? 1 : nodeId; id <= (nodeId == 0 ? MaxNodeId : nodeId); id++)
                {
                    if (IsNodePresent((byte)id))
                    {
                        this.nodeStates[id] = state;
                    }
                }
            }
        }

        public void SdoRead(EllalinCanSdo sdo)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                byte[] value;
                if (!IsNodePresent(sdo.NodeId))
                {
                    ThrowSdoAbort(sdo, SdoResultTimeout, AbortSdoTimeout, "SDO read timed out: node does not answer.");
                }
                if (!this.sdoEntries.TryGetValue(Key(sdo.NodeId, sdo.Index, sdo.SubIndex), out value))
                {
                    ThrowSdoAbort(sdo, SdoResultServerAbort, AbortObjectDoesNotExist, "SDO read aborted: object does not exist.");
                }
                if (value.Length > sdo.BufferSize)
                {
                    throw new EllalinCanInteropException("SDO read buffer too small.", ReturnBufferTooSmall);
                }
                byte[] data = new byte[sdo.BufferSize];
                Array.Copy(value, data, value.Length);
                sdo.Data = data;
                sdo.Result = new EllalinCanSdoResult { Size = value.Length, ResultCode = SdoResultOk };
            }
        }

        public void SdoWrite(EllalinCanSdo sdo)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                byte[] value = sdo.Data == null ? new byte[0] : (byte[])sdo.Data.Clone();
                if (!IsNodePresent(sdo.NodeId))
                {
                    this.nodeStates[sdo.NodeId] = StatePreOperational;
                }
                this.sdoEntries[Key(sdo.NodeId, sdo.Index, sdo.SubIndex)] = value;
                sdo.Result = new EllalinCanSdoResult { Size = value.Length, ResultCode = SdoResultOk };
            }
        }

        public void TransmitPdo(EllalinCanPdo pdo)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                CheckPdoSize(pdo);
            }
        }

        public void RequestPdo(EllalinCanPdo pdo)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
            }
        }

        public void RegisterPdo(EllalinCanPdo pdo)
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                CheckPdoSize(pdo);
                this.registeredPdos.Add(pdo);
            }
        }

        public void UnregisterPdos()
        {
            lock (this.syncRoot)
            {
                this.registeredPdos.Clear();
            }
        }

        /// <summary>
        /// Takes the oldest PDO from the receive buffer, or null when it is empty.
        /// </summary>
        public EllalinCanPdo GetPdo()
        {
            lock (this.syncRoot)
            {
                CheckConnected();
                return this.receivedPdos.Count > 0 ? this.receivedPdos.Dequeue() : null;
            }
        }

        public void Dispose()
        {
            Disconnect();
        }

        private bool IsNodePresent(byte nodeId)
        {
            return nodeId >= 1 && nodeId <= MaxNodeId && this.nodeStates[nodeId] != StateNone;
        }

        private static long Key(byte nodeId, uint index, uint subIndex)
        {
            return ((long)nodeId << 32) | ((index & 0xFFFF) << 8) | (subIndex & 0xFF);
        }

        private static void ThrowSdoAbort(EllalinCanSdo sdo, int resultCode, int abortCode, string message)
        {
            sdo.Result = new EllalinCanSdoResult { Size = 0, ResultCode = resultCode, AbortCode = abortCode };
            throw new EllalinCanInteropSdoException(message, sdo.Result);
        }

        private static void CheckPdoSize(EllalinCanPdo pdo)
        {
            if (pdo.Size > 8)
            {
                throw new EllalinCanInteropException("PDO data longer than 8 bytes.", ReturnError);
            }
        }

        private void CheckLoaded()
        {
            if (!this.isLoaded)
            {
                throw new EllalinCanInteropException("CAN bridge driver not loaded.", ReturnError);
            }
        }

        private void CheckConnected()
        {
            if (!this.isConnected)
            {
                throw new EllalinCanInteropException("Not connected to a CAN bridge.", ReturnNotConnected);
            }
        }

        private static bool IsThisBridge(EllalinCanBridgeAddress address)
        {
            return address != null && SameBytes(address.MacAddress, StandInMacAddress);
        }

        private static bool IsEmpty(byte[] bytes)
        {
            if (bytes == null)
                return true;
            foreach (byte b in bytes)
            {
                if (b != 0)
                    return false;
            }
            return true;
        }

        private static bool SameBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null || a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }
}
