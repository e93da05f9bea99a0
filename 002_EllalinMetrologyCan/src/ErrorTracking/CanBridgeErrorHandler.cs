/*
 * Turns emergency messages and the manufacturer status register of a CAN bridge node into tracked
 * errors. It keeps two slot tables: one per bit of an 8-bit bridge status and one per bit of a
 * 16-bit error register. Known emergency codes create at most one error per slot, and unknown
 * codes go to the base handler. After every message, and on each status poll, any slot whose bit
 * is now zero is cleared, removed from the tracker and emptied. That empty slot lets the same
 * condition be reported again later.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    public class CanBridgeErrorHandler : CanErrorHandler
    {
        /// <summary>
        /// Slot tables indexed by bit number. A non-null entry means the error for that bit is
        /// currently raised and tracked.
        /// </summary>
        private CanError[] bridgeStatusErrors = new CanError[numberOfBridgeStatusBits];
        private CanError[] errorRegisterErrors = new CanError[numberOfErrorRegisterBits];

        private const int numberOfBridgeStatusBits = 8;
        private const int numberOfErrorRegisterBits = 16;

        public CanBridgeErrorHandler(CanNode node)
            : base(node)
        { }

        public override void HandleEmergencyMessage(CanEmergencyMsg message)
        {
            if (message != null)
            {
                // Bridge status is byte 2 of the manufacturer field. The error register is built
                // little-endian from byte 3 (low) and byte 4 (high). For example, bytes 0x05,
                // 0x00, 0x02 at positions 2–4 give a bridge status of 0x05 and an error register
                // of 0x0200, which is bit 9.
                int bridgeStatus = message.ManufacturerErrorField[2];
                int errorRegister = (message.ManufacturerErrorField[3] + (message.ManufacturerErrorField[4] << 8));
                // Each known code is sent to either the bridge-status table or the error-register
                // table with a fixed bit number. The bit number must fit its table: 0–7 for bridge
                // status, 0–15 for the error register.
                switch (message.ErrorCode)
                {
                    case CanEmergencyMsg.ErrorCode12ExtSrcCurrent:
                        CreateBridgeStatusError(message, ErrorCode.CBridgeExternalCurrentSourceExceedsMaxError, "The current source on the external 12V power supply exceeeds 2A", 0x01);
                        break;
                    case CanEmergencyMsg.ErrorCode12ExtSinkCurrent:
                        CreateBridgeStatusError(message, ErrorCode.CBridgeExternalCurrentSinkExceedsMaxError, "The current sink on the external 12V power supply exceeds -100mA", 0x02);
                        break;
                    case CanEmergencyMsg.ErrorCode12IntCurrent:
                        CreateErrorRegisterError(message, ErrorCode.CBridgeInternalCurrentExceedsLimitError, "The current draw from the 12V supply exceeds the set value", 9);
                        break;
                    case CanEmergencyMsg.ErrorCode12IntVCCurrent:
                        CreateErrorRegisterError(message, ErrorCode.CBridgeInternalVoltageCurrentExceedsLimitError, "The internal CAN Bus current exceeds the set value", 10);
                        break;
                    case CanEmergencyMsg.ErrorCode12ExtVCCurrent:
                        CreateErrorRegisterError(message, ErrorCode.CBridgeExternalVoltageCurrentExceedsLimitError, "The external CAN Bus current exceeds the set value", 11);
                        break;
                    case CanEmergencyMsg.ErrorCode12TripUnder:
                        CreateErrorRegisterError(message, ErrorCode.CBridgeExternalVoltageUndervoltageError, "The external 12V supply dropped below the set value", 12);
                        break;
                    case CanEmergencyMsg.ErrorCode12TripOver:
                        CreateErrorRegisterError(message, ErrorCode.CBridgeExternalVoltageOvervoltageError, "The external 12V voltage supply rose above the set value", 13);
                        break;
                    case CanEmergencyMsg.ErrorCode12ExtVUndervoltage:
                        CreateBridgeStatusError(message, ErrorCode.CBridgeExternalCanBusUndervoltageError, "The external CAN Bus Voltage dropped below 11V", 0x03);
                        break;
                    case CanEmergencyMsg.ErrorCode12ExtNetEmergStop:
                        CreateErrorRegisterError(message, ErrorCode.CBridgeVSyncLostEmergencyStopError, "A loss of sync has been detected in the V-SYNC signal for a period of more than 100ms", 14);
                        break;
                    case CanEmergencyMsg.ErrorCode12ExtNodeEmergStop:
                        CreateBridgeStatusError(message, ErrorCode.CBridgeEmergencyStopError, "The emergency stop has been activated", 0x00);
                        break;
                    default:
                        base.HandleEmergencyMessage(message);
                        break;
                }
                // Runs after creation, so an error created above stays only if this same message
                // also has its bit set. Otherwise it is cleared straight away.
                ClearErrors(bridgeStatus, errorRegister);
            }
        }

        public override void UpdateErrorStatus()
        {
            try
            {
                // BitConverter returns the bytes in host order. On a little-endian host, byte 1
                // holds bits 8–15 (bridge status) and bytes 2–3 hold bits 16–31 (error register).
                // Byte 0 is not used. For example, 0x00040100 gives a bridge status of 0x01 and an
                // error register of 0x0004.
                uint statusRegister = Node.CommunicationProfile.ManufacturerStatusRegister;
                byte[] registerBytes = BitConverter.GetBytes(statusRegister);
                int bridgeRegister = registerBytes[1];
                int errorRegister = (registerBytes[2] + (registerBytes[3] << 8));
                ClearErrors(bridgeRegister, errorRegister);
                // Reached only if the register read succeeds. An SdoException skips both the
                // clearing and the base update and leaves all slots as they were.
                base.UpdateErrorStatus();
            }
            catch (SdoException)
            {
            }
        }

        private void ClearErrors(int bridgeStatus, int errorRegister)
        {
            int mask = 0x01;
            // The mask starts at bit 0 and doubles each pass, so index i is tested against bit i.
            // A slot is cleared only when it is occupied and its bit is zero in the reported
            // value.
            for (int i = 0; i < numberOfBridgeStatusBits; i++)
            {
                if ((bridgeStatusErrors[i] != null) && ((bridgeStatus & mask) == 0))
                {
                    IErrorHandlingEntry entry = bridgeStatusErrors[i];
                    entry.Error.Clear(RecoveryOption.SwitchOffErrorStageWhenAllErrorsAreCleared);
                    InternalErrorTracker.Remove(bridgeStatusErrors[i]);
                    // Emptying the slot is what allows a later emergency for the same bit to
                    // create a fresh error.
                    bridgeStatusErrors[i] = null;
                }
                mask <<= 1;
            }
            mask = 0x01;
            for (int i = 0; i < numberOfErrorRegisterBits; i++)
            {
                if ((errorRegisterErrors[i] != null) && ((errorRegister & mask) == 0))
                {
                    IErrorHandlingEntry entry = errorRegisterErrors[i];
                    entry.Error.Clear(RecoveryOption.SwitchOffErrorStageWhenAllErrorsAreCleared);
                    InternalErrorTracker.Remove(errorRegisterErrors[i]);
                    errorRegisterErrors[i] = null;
                }
                mask <<= 1;
            }
        }

        private void CreateErrorRegisterError(CanEmergencyMsg message, ErrorCode errorCode, String displayMessage, int bitNumber)
        {
            // A repeated emergency for a bit that is already tracked is ignored, so no duplicate
            // error is set or added.
            if (errorRegisterErrors[bitNumber] == null)
            {
                Error error = new Error(Severity.Error, errorCode, RecoveryOption.SwitchOffErrorStageWhenAllErrorsAreCleared);
                error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
                error.Source = Node;
                error.Set();
                errorRegisterErrors[bitNumber] = new CanError(error, message);
                InternalErrorTracker.Add(errorRegisterErrors[bitNumber]);
            }
        }

        private void CreateBridgeStatusError(CanEmergencyMsg message, ErrorCode errorCode, String displayMessage, int bitNumber)
        {
            // Same flow as the error-register path, but using the bridge-status table.
            if (bridgeStatusErrors[bitNumber] == null)
            {
                Error error = new Error(Severity.Error, errorCode, RecoveryOption.SwitchOffErrorStageWhenAllErrorsAreCleared);
                error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
                error.Source = Node;
                error.Set();
                bridgeStatusErrors[bitNumber] = new CanError(error, message);
                InternalErrorTracker.Add(bridgeStatusErrors[bitNumber]);
            }
        }
    }
}
