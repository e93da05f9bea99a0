using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// This class provides a strong C# wrapper around the DS301 emergency
    /// communication message enabling the field process to write an emergency
    /// message to the CAN network.  This is most often used when serious
    /// errors occur in the field process and the errors need to be reported
    /// to the Master controller nodes.  The format of the message is consistent
    /// with the DS-301 emergency message.
    /// </summary>
    public class CanEmergencyMsg
    {
        /// <summary>
        /// Size in bytes of the manufactured error field buffer.
        /// </summary>
        public const int ManErrFieldSize = 5;

        // Emergency error codes (CiA 301/401 and manufacturer specific) the error trackers look for.
        public const uint ErrorCode12TripUnder = 0x3201;
        public const uint ErrorCode12TripOver = 0x3202;
        public const uint ErrorCode12ExtVUndervoltage = 0x3203;
        public const uint ErrorCode12ExtSrcCurrent = 0x2311;
        public const uint ErrorCode12ExtSinkCurrent = 0x2312;
        public const uint ErrorCode12IntCurrent = 0x2313;
        public const uint ErrorCode12IntVCCurrent = 0x2314;
        public const uint ErrorCode12ExtVCCurrent = 0x2315;
        public const uint ErrorCode12ExtNetEmergStop = 0x5020;
        public const uint ErrorCode12ExtNodeEmergStop = 0xFF01;
        public const uint ErrorCode12VOutputCurrentHigh = 0x2310;
        public const uint ErrorCode12VShortToGround = 0x2320;
        public const uint ErrorCode12VLoadDump = 0x2330;
        public const uint ErrorCode12VInputVoltageHigh = 0x3110;
        public const uint ErrorCode12VInputVoltageLow = 0x3120;
        public const uint ErrorCode12VInternalVoltageHigh = 0x3210;
        public const uint ErrorCode12VInternalVoltageLow = 0x3220;
        public const uint ErrorCode12VOutputVoltageHigh = 0x3310;
        public const uint ErrorCode12VOutputVoltageLow = 0x3320;
        public const uint ErrorCodeZoomTripOver = 0x2381;
        public const uint ErrorCodeZoomStall = 0xFF81;

        private byte errorRegister;     // Holds error register from: /DS-301/communication/Error Register/0x1001/0x00
        private UInt16 errorCode;             // Holds error code from: /DS-301/communication/Pre-defined Error Field/0x1003-0x00
        private byte[] manufacturerErrorField;  // Holds more specific manufacturer error information

        // Hidden Ivars
        private byte nodeId;                // Holds the node id of the Field node sending this message.
 
        /// <summary>
        /// Constructs the emergency message from data of the right type and
        /// size as defined in the DS-301 spec.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorRegister"></param>
        /// <param name="manErrField"></param>
        /// <param name="nodeId"></param>
        [CLSCompliant(false)]
        public CanEmergencyMsg(UInt16 errorCode, byte errorRegister, byte[] manErrField, byte nodeId)
        {
            if (manErrField.Length != ManErrFieldSize)
            {
                throw new ArgumentException("CanEmergencyMsg constructor, invalid size", "manErrField");
            }

            if (nodeId > 127)
            {
                throw new ArgumentOutOfRangeException("nodeId", nodeId, "[CanEmergencyMsg.new] value greater than maximum allowable node id.");
            }

            // Store our assignments
            this.errorCode = errorCode;
            this.errorRegister = errorRegister;
            this.manufacturerErrorField = new byte[5];
            manErrField.CopyTo(this.manufacturerErrorField, 0);

            // Store our node id.
            this.nodeId = nodeId;
        }

        /// <summary>
        /// Gets the error code for this emergency message.
        /// </summary>
        [CLSCompliant(false)]
        public UInt32 ErrorCode
        {
            get { return this.errorCode; }
        }

        /// <summary>
        /// Gets the error register for this emergency message.
        /// </summary>
        public EmcyErrorRegister ErrorRegister
        {
            get { return (EmcyErrorRegister) this.errorRegister; }
        }

        /// <summary>
        /// Gets the manufacturer data error field for this emergency
        /// message.
        /// </summary>
        public byte[] ManufacturerErrorField
        {
            get { return this.manufacturerErrorField; }
        }

        /// <summary>
        /// Gets the node id field for this message.
        /// </summary>
        public byte NodeId
        {
            get { return this.nodeId; }
        }

        /// <summary>
        /// Gets the flag if the error register is RESET.
        /// </summary>
        public bool ErrorReset
        {
            get { return this.ErrorCode == 0 && (this.ErrorRegister & EmcyErrorRegister.AllErrors) == 0; }
        }

        /// <summary>
        /// Produces a string representation of the message.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("NodeId: {0} Code: {1} Register: {2} ManErrField: {3}-{4}-{5}-{6}-{7}",
                    this.NodeId, this.ErrorCode, this.ErrorRegister, this.ManufacturerErrorField[0], this.ManufacturerErrorField[1],
                    this.ManufacturerErrorField[2], this.ManufacturerErrorField[3], this.ManufacturerErrorField[4]);
        }

        /// <summary>
        /// Produces a string representation of the message.
        /// </summary>
        /// <returns></returns>
        public string ToString(string format)
        {
            return string.Format("NodeId: {0} Code: {1} Register: {2} ManErrField: {3}-{4}-{5}-{6}-{7}",
                                this.NodeId.ToString(format), this.ErrorCode.ToString(format), 
                                (format != null && format.Length > 1) ? this.errorRegister.ToString(format) : this.ErrorRegister.ToString(format),
                                this.ManufacturerErrorField[0].ToString(format), 
                                this.ManufacturerErrorField[1].ToString(format),
                                this.ManufacturerErrorField[2].ToString(format), 
                                this.ManufacturerErrorField[3].ToString(format), 
                                this.ManufacturerErrorField[4].ToString(format));
        }


    }
}
