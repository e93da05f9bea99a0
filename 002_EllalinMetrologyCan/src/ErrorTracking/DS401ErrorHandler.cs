/*
 * Maps emergency codes of a DS401 I/O node to tracked errors, each with a fixed error code and
 * message. Unknown codes go to the base handler and create nothing here. Unlike the slot-based
 * handlers, each matching emergency adds a new tracked entry. After every message, tracked entries
 * whose error-register bits are no longer all present in the message's register are cleared and
 * removed.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.ErrorTracking
{
    public class DS401ErrorHandler : CanErrorHandler
    {
        public DS401ErrorHandler(CanNode node)
            : base(node)
        { }

        public override void HandleEmergencyMessage(CanEmergencyMsg message)
        {
            if (message != null)
            {
                // An empty message is the sign that no known code matched. It decides whether an
                // error is created below.
                String displayMessage = String.Empty;
                ErrorCode errorCode = 0;

                switch (message.ErrorCode)
                {
                    case CanEmergencyMsg.ErrorCode12VOutputCurrentHigh:
                        errorCode = ErrorCode.DS401OutputCurrentHigh;
                        displayMessage = "The current at the outputs is too high (overload).";
                        break;
                    case CanEmergencyMsg.ErrorCode12VShortToGround:
                        errorCode = ErrorCode.DS401ShortCircuit;
                        displayMessage = "There is a short circuit at the outputs.";
                        break;
                    case CanEmergencyMsg.ErrorCode12VLoadDump:
                        errorCode = ErrorCode.DS401LoadDump;
                        displayMessage = "There is a load dump at the outputs.";
                        break;
                    case CanEmergencyMsg.ErrorCode12VInputVoltageHigh:
                        errorCode = ErrorCode.DS401InputVoltageHigh;
                        displayMessage = "The voltage at the inputs is too high.";
                        break;
                    case CanEmergencyMsg.ErrorCode12VInputVoltageLow:
                        errorCode = ErrorCode.DS401InputVoltageLow;
                        displayMessage = "The voltage at the inputs is too low.";
                        break;
                    case CanEmergencyMsg.ErrorCode12VInternalVoltageHigh:
                        errorCode = ErrorCode.DS401InternalVoltageHigh;
                        displayMessage = "The internal voltage is too high.";
                        break;
                    case CanEmergencyMsg.ErrorCode12VInternalVoltageLow:
                        errorCode = ErrorCode.DS401InternalVoltageLow;
                        displayMessage = "The internal voltage is too low.";
                        break;
                    case CanEmergencyMsg.ErrorCode12VOutputVoltageHigh:
                        errorCode = ErrorCode.DS401OutputVoltageHigh;
                        displayMessage = "The voltage at the outputs is too high.";
                        break;
                    case CanEmergencyMsg.ErrorCode12VOutputVoltageLow:
                        errorCode = ErrorCode.DS401OutputVoltageLow;
                        displayMessage = "The voltage at the outputs is too low.";
                        break;
                    // The default branch leaves displayMessage empty, so after the base handling
                    // no DS401 error is created. The clearing step still runs.
                    default:
                        base.HandleEmergencyMessage(message);
                        break;
                }
                // No check for an existing entry is made, so the same code arriving twice is
                // tracked twice.
                if (!String.IsNullOrEmpty(displayMessage))
                {
                    Error error = new Error(Severity.Error, errorCode, RecoveryOption.SwitchOffErrorStageWhenAllErrorsAreCleared);
                    error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
                    error.Source = Node;
                    error.Set();
                    InternalErrorTracker.Add(new CanError(error, message));
                }
                // Clears against the register carried by this message, whether or not its code was
                // recognized.
                ClearErrors(message.ErrorRegister);
            }
        }

        private void ClearErrors(EmcyErrorRegister currentRegister)
        {
            foreach (CanError e in this.ErrorList)
            {
                // An entry survives only if all of its register bits are still set. For example,
                // an entry with 0x05 against a current register of 0x04 gives 0x04, which is not
                // equal to 0x05, so the entry is cleared.
                if ((e.ErrorRegister & currentRegister) != e.ErrorRegister)
                {
                    ((IErrorHandlingEntry)e).Error.Clear(RecoveryOption.SwitchOffErrorStageWhenAllErrorsAreCleared);
                    InternalErrorTracker.Remove(e);
                }
            }
        }
    }
}
