/*
 * Splits and rebuilds an 11-bit CANopen identifier in which the low 7 bits are the node ID and the
 * next 4 bits are the function code. The uint constructor masks its input, the byte constructor
 * stores its arguments as given, and Id masks again when it recombines them. Example: 0x181 gives
 * node 0x181 & 0x7F = 1 and function (0x181 >> 7) & 0xF = 3, and Id rebuilds 1 + (3 << 7) = 0x181.
 */
using System;

namespace Ellalin.Metrology.Can.DS301 {
    /// <summary>
    /// Conveys COB-ID for address and function code fields for
    /// CANopen messages
    /// </summary>
    public struct CobId {
        uint nodeId;
        uint functionCode;

        /// <summary>
        /// Initializes a new instance of the CobId structure
        /// </summary>
        /// <param name="nodeId">Node ID of the target applicaton/device</param>
        /// <param name="functionCode">Function code of the target device/applicaation</param>
        public CobId(byte nodeId, byte functionCode) {
            // Not masked here: nodeId 200 makes NodeId return 200, while Id keeps only 200 & 0x7F
            // = 72.
            this.nodeId = nodeId;
            this.functionCode = functionCode;
        }

        /// <summary>
        /// Initializes a new instance of the CobId structure
        /// </summary>
        /// <param name="id">Node ID and function code</param>
        [CLSCompliant(false)]
        public CobId(uint id) {
            // Mask ID to get the function code (4 bits) and node ID (7 bits)
            this.nodeId = (id & 0x7F);
            // Bits above bit 10 of id are discarded, so two ids that differ only in those bits
            // produce equal instances.
            this.functionCode = (id >> 7) & 0xF;
        }

        /// <summary>
        /// Gets the COB-ID identifier
        /// </summary>
        [CLSCompliant(false)]
        public uint Id {
            get {
                // The masks keep the fields from overlapping, so the addition works like a bitwise
                // OR.
                return (this.nodeId & 0x7F) + ((this.functionCode & 0xF) << 7);
            }
        }

        /// <summary>
        /// Gets the node ID for the target device.
        /// </summary>
        public byte NodeId {
            // Cannot overflow, because the field comes either from a byte or from a 7-bit mask.
            get { return Convert.ToByte(this.nodeId); }
        }

        /// <summary>
        /// Gets the function code for the target device.
        /// </summary>
        public byte FunctionCode {
            get { return Convert.ToByte(this.functionCode); }
        }

        /// <summary>
        /// Tests whether an object instance is equal to the current instance
        /// </summary>
        /// <param name="obj">Object to be tested</param>
        /// <returns>True if the object instances are equal, false otherwise</returns>
        public override bool Equals(object obj) {
            if (!(obj is CobId))
                return false;
            return this.Equals((CobId)obj);
        }

        /// <summary>
        /// Tests whether an object instance is equal to the current instance
        /// </summary>
        /// <param name="value">Object to be tested</param>
        /// <returns>True if the object instances are equal, false otherwise</returns>
        public bool Equals(CobId value) {
            // Compares the stored fields, not Id, so instances whose fields differ only in bits
            // that Id drops are unequal.
            if (!this.NodeId.Equals(value.NodeId)) return false;
            if (!this.FunctionCode.Equals(value.FunctionCode)) return false;
            return true;
        }

        /// <summary>
        /// Compares to CobId instances for equality
        /// </summary>
        /// <param name="id1">CobId instance to compare</param>
        /// <param name="id2">CobId instance to compare</param>
        /// <returns>True if the instances are equal, false otherwise</returns>
        public static bool operator ==(CobId id1, CobId id2) {
            return id1.Equals(id2);
        }

        /// <summary>
        /// Compares to CobId instances for inequality
        /// </summary>
        /// <param name="id1">CobId instance to compare</param>
        /// <param name="id2">CobId instance to compare</param>
        /// <returns>True if the object instances are not equal, false otherwise</returns>
        public static bool operator !=(CobId id1, CobId id2) {
            return !(id1 == id2);
        }

        /// <summary>
        /// Gets the hash code of the current instance
        /// </summary>
        /// <returns>An unsigned integer value</returns>
        public override int GetHashCode() {
            // Equal instances have identical fields, so the value-type hash agrees with Equals.
            return base.GetHashCode();
        }
    }
}
