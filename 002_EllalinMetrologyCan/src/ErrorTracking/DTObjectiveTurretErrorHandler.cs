using System;
using System.Collections.Generic;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.ErrorTracking {
	/// <summary>
	/// Handles all the error conditions that can occur in the device type CAN node.
	/// </summary>
	public class DTObjectiveTurretErrorHandler : CanErrorHandler {
		#region Constants

		private const int numberOfErrorRegisterBits = 8;

		#endregion

		private CanError[] errorRegisterErrors;

		#region Constructors

		/// <summary>
		/// Construcs a new objective turret error handler for the specified node.
		/// </summary>
		/// <param name="node">
		/// The node for which to create the error handlers logic.
		/// </param>
		public DTObjectiveTurretErrorHandler(CanNode node)
			: base(node) {
			errorRegisterErrors = new CanError[numberOfErrorRegisterBits];
		}

		#endregion

		#region Methods

		/// <summary>
		/// Handles the emergency message to determine how to handle it.
		/// </summary>
		/// <param name="message">
		/// The object containing the emergency message.
		/// </param>
		public override void HandleEmergencyMessage(CanEmergencyMsg message) {
			if (message == null) { return; }

			// There is no specification for the object turret module on how the
			// the manufacturer-specific error codes are organized so this will
			// implement the common content as defined by the specification.
			int errorRegister = message.ManufacturerErrorField[4];

			// this assumes all of the bits are mapped in a consistent manner as the
			// laser source.
			const int OverCurrentBit = 6;
			const int StallingBit = 7;
			ErrorCode errorCode = default(ErrorCode);
			string displayMessage = string.Empty;
			int errorRegisterBit = 5; // common error
			switch (message.ErrorCode) {
				// manufacturer-specific error codes, foundation object 1001, bits 13-15
				case (uint) EmergencyErrorCode.OverCurrentError:
					errorCode = ErrorCode.ObjectiveMotorOverCurrentLimitTripped;
					displayMessage = "The objective motor has tripped the over " +
					"current limit";
					errorRegisterBit = OverCurrentBit;
					break;
				case (uint) EmergencyErrorCode.StallingError:
					errorCode = ErrorCode.ObjectiveMotorStalled;
					displayMessage = "The objective motor has stalled";
					errorRegisterBit = StallingBit;
					break;
				// known codes that raise no error of their own
				case 0x2390:
				case 0x3201:
				case 0x3202:
				case 0xFF90:
					break;
				default:
					base.HandleEmergencyMessage(message);
					break;
			}

			if (!string.IsNullOrEmpty(displayMessage)) {
				// if there is an error create it
				CreateError(message, errorCode, displayMessage, errorRegisterBit);
			}

			// clear all the corresponding errors for the whole module
			ClearErrors(errorRegister);
		}

		/// <summary>
		/// Updates the error status by querying the status registers and adding
		/// any new errors found to the error tracker and removing the recovered
		/// errors.
		/// </summary>
		/// <remarks>
		/// By default all of the statuses are mapped into the errors.
		/// </remarks>
		public override void UpdateErrorStatus() {
			try {
				// there are a varied set errors that can occur on node so read
				// all of them at once.
				UInt32 manufacturerSpecificStatusRegister =
					Node.CommunicationProfile.ManufacturerStatusRegister;

				// split the 32-bit status register into its bytes.
				byte[] statusRegisterBytes =
					BitConverter.GetBytes(manufacturerSpecificStatusRegister);

				// clear all the corresponding errors for the whole module that
				// no longer exist based on the given status at this point in time.
				ClearErrors(statusRegisterBytes[3]);

				// allow the base class to handle the common error status conditions
				// across all the modules.
				base.UpdateErrorStatus();
			}
			catch (SdoException) {
				// Ignore sdo errors module may not be powered up or connected.
			}
		}

		/// <summary>
		/// Creates the specified error.
		/// </summary>
		/// <param name="message">The emergency message received.</param>
		/// <param name="errorCode">The error code of the error.</param>
		/// <param name="displayMessage">The display message of the error.</param>
		/// <param name="errorRegisterBit">The error register bit of the status register.</param>
		private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, string displayMessage, int errorRegisterBit) {
			// create the error since it is not already there
			if (errorRegisterErrors[errorRegisterBit] == null) {
				// create the error object
				Error error = new Error(Severity.Error, errorCode, RecoveryOption.SafeActionsOnly);
				// format the error message
				error.FormatMessage("{0} on node {1:X}.", displayMessage,
					Node.NodeId);
				// set the error source
				error.Source = Node;
				// set the error
				error.Set();
				errorRegisterErrors[errorRegisterBit] = new CanError(error, message);
				// add the error to the can error tracker
				InternalErrorTracker.Add(errorRegisterErrors[errorRegisterBit]);
			}
		}

		/// <summary>
		/// Clears the specified errors.
		/// </summary>
		/// <param name="errorRegister">The error register used to clear the errors.</param>
		private void ClearErrors(int errorRegister) {
			// walk through all the error bits
			int registerMask = 0x01;
			for (int bitNumber = 0; bitNumber < numberOfErrorRegisterBits; bitNumber++) {
				// See if there is a handled error and if it's status condition no longer exist
				if (errorRegisterErrors[bitNumber] != null &&
					(errorRegister & registerMask) == 0) {
					// clear the error
					IErrorHandlingEntry
						errorHandlingEntry = errorRegisterErrors[bitNumber];
					errorHandlingEntry.Error.Clear(RecoveryOption.SafeActionsOnly);
					// remove the error from the can error tracker
					InternalErrorTracker.Remove(errorRegisterErrors[bitNumber]);
					// remove the error from the list of status condition errors
					errorRegisterErrors[bitNumber] = null;
				}
				registerMask <<= 1;
			}
		}
		#endregion
	}
}
