/*
 * Tracks errors of a hand-held remote node in an 8-slot table, one slot per bit of the error
 * register in byte 0 of the manufacturer field. Only the 12 V under-voltage trip creates an error
 * here, in slot 1. Every other code goes to the base handler. Each emergency message, and each
 * status poll, clears slots whose bits are zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    public class HandheldRemoteErrorHandler : CanErrorHandler
    {
        private CanError[] errorRegisterErrors;
        private const int numberOfErrorRegisterBits = 8;

        public HandheldRemoteErrorHandler(CanNode node)
            : base(node)
        {
            errorRegisterErrors = new CanError[numberOfErrorRegisterBits];
        }

        public override void HandleEmergencyMessage(CanEmergencyMsg message)
        {
            if (message != null)
            {
                // Byte 0 of the manufacturer field is used as the 8-bit error register for
                // clearing.
                int errorRegister = message.ManufacturerErrorField[0];
                int errorBitNumber = 7;
                ErrorCode errorCode = 0;
                String displayMessage = String.Empty;

                switch (message.ErrorCode)
                {
                    // Only this code sets a message, so it is the only one that creates an error
                    // here.
                    case CanEmergencyMsg.ErrorCode12TripUnder:
                        errorCode = ErrorCode.LTAUndervoltage1;
                        displayMessage = "The 12-volt supply has tripped the under voltage limit";
                        errorBitNumber = 1;
                        break;
                    default:
                        base.HandleEmergencyMessage(message);
                        break;
                }
                if (!String.IsNullOrEmpty(displayMessage))
                {
                    CreateError(message, errorCode, displayMessage, errorBitNumber);
                }
                // Runs for every message, so an under-voltage error is kept only while bit 1 stays
                // set in the reported register.
                ClearErrors(errorRegister);
            }
        }

        public override void UpdateErrorStatus()
        {
            try
            {
                uint statusRegister = Node.CommunicationProfile.ManufacturerStatusRegister;
                byte[] registerBytes = BitConverter.GetBytes(statusRegister);
                // On a little-endian host, byte 0 is the low 8 bits of the status register. If the
                // read throws SdoException, both the clearing and the base update are skipped.
                ClearErrors(registerBytes[0]);
                base.UpdateErrorStatus();
            }
            catch (SdoException)
            {
            }
        }

        private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, String displayMessage, int errorRegisterBit)
        {
            // An active slot blocks a second error for the same bit until it is cleared.
            if (errorRegisterErrors[errorRegisterBit] == null)
            {
                Error error = new Error(Severity.Error, errorCode, RecoveryOption.SwitchOffErrorStageWhenAllErrorsAreCleared);
                error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
                error.Source = Node;
                error.Set();
                errorRegisterErrors[errorRegisterBit] = new CanError(error, message);
                InternalErrorTracker.Add(errorRegisterErrors[errorRegisterBit]);
            }
        }

        private void ClearErrors(int errorRegister)
        {
            int mask = 0x01;
            for (int i = 0; i < numberOfErrorRegisterBits; i++)
            {
                // The slot is cleared, removed from the tracker and set to null only when it is
                // occupied and its bit (mask shifted i times) is zero.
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
    }
}
