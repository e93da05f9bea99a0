/*
 * Turns two manufacturer-specific emergency codes from an encoder node into tracked errors, one
 * slot per bit of a 16-bit manufacturer error register, and clears each slot once its bit reads
 * zero. The register comes either from bytes 3 and 4 of an emergency message or from the upper
 * half of the polled manufacturer status register. Other emergency codes go to the base handler.
 */
namespace Ellalin.Metrology.Can.ErrorTracking
{
    using System;
    using System.Collections.Generic;
    using Metrology.Common.Logging;
    using Metrology.ErrorHandling;
    using Metrology.Can.DS301;

    public class CanCoderErrorHandler : CanErrorHandler
    {
        /// <summary>
        /// Number of slots in errorRegisterErrors; slot 0 follows register bit 0 and slot 1 follows
        /// bit 1.
        /// </summary>
        private const int NumberOfErrorRegisterBits = 2;
        /// <summary>
        /// Error registry.
        /// </summary>
        private CanError[] errorRegisterErrors;

        /// <summary>
        /// Initializes a new instance of the <see cref="CanCoderErrorHandler"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        public CanCoderErrorHandler(CanNode node)
            : base(node)
        {
            this.errorRegisterErrors = new CanError[NumberOfErrorRegisterBits];
        }

        /// <summary>
        /// Map emergency messages to error handling.
        /// </summary>
        /// <param name="message">The emergency message.</param>
        public override void HandleEmergencyMessage(CanEmergencyMsg message)
        {
            if (message != null)
            {
                // Byte 4 is the high byte and byte 3 the low byte; for example bytes 3 = 0x02 and
                // 4 = 0x00 give 2, which keeps only slot 1 alive.
                int errorRegister = (message.ManufacturerErrorField[4] << 8) + message.ManufacturerErrorField[3];
                ErrorCode errorCode = 0;
                string errorMessage = string.Empty;
                // Both recognised codes overwrite this value. In the default case the message
                // stays empty, so CreateError is never reached with 15.
                int bitIndex = 15;

                switch (message.ErrorCode)
                {
                    case 0x5020:
                        errorCode = ErrorCode.SensorAccessFailed;
                        errorMessage = "A loss of Vsync has been detected in the Vsync signal for a period of more than 100ms.";
                        bitIndex = 0;
                        break;
                    case 0xFF01:
                        errorCode = ErrorCode.EncoderFailed;
                        errorMessage = "An encoder channel has indicated an error.";
                        bitIndex = 1;
                        break;
                    default:
                        base.HandleEmergencyMessage(message);
                        break;
                }

                if (!string.IsNullOrEmpty(errorMessage))
                    this.CreateError(message, errorCode, errorMessage, bitIndex);
                // Runs after CreateError, so an error just created is removed again at once when
                // the same message's register has its bit at zero.
                this.ClearErrors(errorRegister);
            }
        }

        /// <summary>
        /// Update errors based on status register.
        /// </summary>
        public override void UpdateErrorStatus()
        {
            // If reading the register throws an SdoException, neither the clearing nor the base
            // update runs.
            try
            {
                uint statusRegisterValue = base.Node.CommunicationProfile.ManufacturerStatusRegister;
                byte[] sdoBytes = BitConverter.GetBytes(statusRegisterValue);
                // On a little-endian machine bytes 2 and 3 hold bits 16 to 31, so a status of
                // 0x00020000 yields 2 and clears only slot 0.
                int errorRegister = (sdoBytes[3] << 8) + sdoBytes[2];
                this.ClearErrors(errorRegister);
                base.UpdateErrorStatus();
            }
            catch (SdoException)
            {
            }
        }

        /// <summary>
        /// Creates the error.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="displayMessage">The display message.</param>
        /// <param name="errorRegisterBit">The error register bit.</param>
        private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, string displayMessage, int errorRegisterBit)
        {
            // An occupied slot is kept as it is, so a repeated emergency for the same bit adds no
            // second entry to the tracker.
            if (this.errorRegisterErrors[errorRegisterBit] == null)
            {
                var error = new Error(Severity.Error, errorCode,  RecoveryOption.None);
                error.FormatMessage("{0} on node {1:X}.", displayMessage, base.Node.NodeId);
                error.Source = base.Node;
                error.Set();
                this.errorRegisterErrors[errorRegisterBit] = new CanError(error, message);
                base.InternalErrorTracker.Add(this.errorRegisterErrors[errorRegisterBit]);
            }
        }

        /// <summary>
        /// Clears the errors.
        /// </summary>
        /// <param name="errorRegister">The error register.</param>
        private void ClearErrors(int errorRegister)
        {
            int bit = 1;
            for (int index = 0; index < CanCoderErrorHandler.NumberOfErrorRegisterBits; index++)
            {
                if (this.errorRegisterErrors[index] != null && (errorRegister & bit) == 0)
                {
                    IErrorHandlingEntry entry = this.errorRegisterErrors[index];
                    entry.Error.Clear(RecoveryOption.None);
                    base.InternalErrorTracker.Remove(errorRegisterErrors[index]);
                    this.errorRegisterErrors[index] = null;
                }
                // The mask goes 1, then 2 across the slots, matching each slot index to its
                // register bit.
                bit = bit << 1;
            }
        }
    }
}
