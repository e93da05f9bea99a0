/*
 * Turns the laser firmware's emergency messages into tracked errors and removes them once the
 * device reports the matching register bit as clear. Six known emergency error codes each map to a
 * fixed slot of a 32-entry table, and any other code goes to the base handler. CreateError fills a
 * slot only when it is empty, so repeated emergencies raise one error. ClearErrors clears and
 * untracks each stored error whose bit is zero in the register value it is given. That value comes
 * from bytes 3 and 4 of an emergency's manufacturer field, or from the upper half of
 * ManufacturerStatusRegister in UpdateErrorStatus.
 */
using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    /// <summary>
    /// Detects and tracks errors which may arise in normal operation of the System Modular
    /// laser firmware.
    /// </summary>
    public class StabilizedLaserErrorHandler : CanErrorHandler
    {
        private const int numberOfErrorRegisterBits = 32;
        /// <summary>
        /// Slot n holds the error raised for register bit n, or null when none is active.
        /// </summary>
        private CanError[] errorRegisterErrors;

        /// <summary>
        /// Initializes a new instance of the <see cref="StabilizedLaserErrorHandler"/> class.
        /// </summary>
        /// <param name="node">CAN node with which an error may be associated.</param>
        public StabilizedLaserErrorHandler(CanNode node): base(node)
        {
            this.errorRegisterErrors = new CanError[numberOfErrorRegisterBits];
        }

        /// <inheritdoc/>
        public override void HandleEmergencyMessage(CanEmergencyMsg message)
        {
            if (message != null)
            {
                // Byte 4 is the high byte and byte 3 the low byte, e.g. 0x00 and 0x05 give 5, with
                // bits 0 and 2 set.
                int errorRegister = (message.ManufacturerErrorField[4] << 8) + message.ManufacturerErrorField[3];
                int errorRegisterBit = 5;
                ErrorCode errorCode = 0;
                string errorDescription = string.Empty;
                switch (message.ErrorCode)
                {
                    case 0x5020: // Vsync lost
                        errorCode = ErrorCode.StabilizedLaserVsyncLost;
                        errorDescription = "A loss of Vsync has been detected in the Vsync signal for a period of more than 100ms.";
                        errorRegisterBit = 2;
                        break;
                    case 0x6010: // watchdog expired
                        errorCode = ErrorCode.StabilizedLaserWatchdogExpired;
                        errorDescription = "The watchdog timer expired";
                        errorRegisterBit = 15;
                        break;
                    case 0x8110: // CAN bus buffer overflow
                        errorCode = ErrorCode.StabilizedLaserCanBusBufferOverflow;
                        errorDescription = "The CAN bus receiver buffer has overflowed";
                        errorRegisterBit = 6;
                        break;
                    case 0xFF01: // interlock activated
                        errorCode = ErrorCode.StabilizedLaserInterlockActivated;
                        errorDescription = "The laser interlock has been activated";
                        errorRegisterBit = 0;
                        break;
                    case 0xFF02: // lock lost
                        errorCode = ErrorCode.StabilizedLaserLostLock;
                        errorDescription = "The stabilised laser has lost lock";
                        errorRegisterBit = 1;
                        break;
                    case 0xFF03: // mode hop
                        errorCode = ErrorCode.StabilizedLaserModeHop;
                        errorDescription = "A mode hop has been detected";
                        errorRegisterBit = 3;
                        break;
                    default:
                        base.HandleEmergencyMessage(message);
                        break;
                }

                // Only the six known codes set a description, so codes passed to the base handler
                // create nothing here.
                if (!string.IsNullOrEmpty(errorDescription))
                {
                    // The error is created before ClearErrors runs below, so it is kept only while
                    // this same message's register has its bit set.
                    CreateError(message, errorCode, errorDescription, errorRegisterBit);
                }

                // Runs for every non-null message, known code or not.
                ClearErrors(errorRegister);
            }
        }

        /// <inheritdoc/>
        public override void UpdateErrorStatus()
        {
            try
            {
                uint errorRegister =  Node.CommunicationProfile.ManufacturerStatusRegister;
                byte[] errorRegisterBits = BitConverter.GetBytes(errorRegister);
                // On a little-endian machine, bytes 2 and 3 are the upper 16 bits of the register,
                // e.g. 0x00050000 gives 5.
                ClearErrors((errorRegisterBits[3] << 8) + errorRegisterBits[2]);
                base.UpdateErrorStatus();
            }
            catch (SdoException){}
        }

        private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, string displayMessage, int errorRegisterBit)
        {
            // A filled slot is left untouched, so a later emergency for the same bit neither adds
            // an error nor replaces the stored message.
            if (this.errorRegisterErrors[errorRegisterBit] == null)
            {
                Error error = new Error(Severity.Error, errorCode,
                    RecoveryOption.None);
                // The node id is written in hexadecimal.
                error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
                error.Source = Node;
                error.Set();
                errorRegisterErrors[errorRegisterBit] = new CanError(error, message);
                InternalErrorTracker.Add(errorRegisterErrors[errorRegisterBit]);
            }
        }

        private void ClearErrors(int errorRegister)
        {
            int mask = 1;
            for (int bitIndex = 0; bitIndex < numberOfErrorRegisterBits; bitIndex++)
            {
                // The values passed in have at most 16 bits, so a stored error in slots 16 to 31
                // would always be cleared; the switch uses only slots 0 to 15.
                if ((errorRegisterErrors[bitIndex] != null) &&
                    ((errorRegister & mask) == 0))
                {
                    IErrorHandlingEntry entry = errorRegisterErrors[bitIndex];
                    entry.Error.Clear(RecoveryOption.None);
                    InternalErrorTracker.Remove(errorRegisterErrors[bitIndex]);
                    // Emptying the slot lets CreateError raise a fresh error if the bit is set
                    // again.
                    errorRegisterErrors[bitIndex] = null;
                }
                mask <<= 1;
            }
        }
    }
}
