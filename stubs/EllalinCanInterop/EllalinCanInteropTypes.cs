// Stand-in for the data types of Ellalin.Metrology.Can.EllalinCan.Interop, the managed wrapper of the
// native EllalinCANopen.dll (Ethernet CAN bridge driver). Only the members EllalinCanBridge.cs uses.
using System;

namespace Ellalin.Metrology.Can.EllalinCan.Interop
{
    /// <summary>
    /// IP and MAC address of a bridge on the LAN, as raw bytes.
    /// </summary>
    public class EllalinCanBridgeAddress
    {
        public byte[] IPAddress;
        public byte[] MacAddress;
    }

    /// <summary>
    /// A process data object as the driver sends and receives it.
    /// </summary>
    public class EllalinCanPdo
    {
        public uint CobId;
        public byte[] Data;
        public byte Size;
    }

    /// <summary>
    /// Outcome of an SDO transfer: bytes transferred, driver result code and CiA 301 abort code.
    /// </summary>
    public struct EllalinCanSdoResult
    {
        public int Size;
        public int ResultCode;
        public int AbortCode;
    }

    /// <summary>
    /// A service data object request: the entry (node, index, subindex), the data buffer and the result.
    /// </summary>
    public class EllalinCanSdo
    {
        public byte NodeId;
        public uint Index;
        public uint SubIndex;
        public int BufferSize;
        public byte[] Data;
        public EllalinCanSdoResult Result;
    }

    /// <summary>
    /// An emergency message as the driver reports it, with the bridge's own error fields.
    /// </summary>
    public class EllalinCanEmergency
    {
        public int ErrorCode;
        public byte ErrorRegister;
        public byte[] ManufacturerErrorField;
        public byte NodeId;
        public int ErrorType;
        public int BridgeError;
    }
}
