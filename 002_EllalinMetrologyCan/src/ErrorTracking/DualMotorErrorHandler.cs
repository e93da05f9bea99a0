/*
 * Turns dual motor emergency messages into tracked errors and clears them again as the device
 * reports them gone. Each error is tied to one bit of a 16-bit error state, and the
 * errorRegisterErrors array holds the live error for each bit. HandleEmergencyMessage maps a known
 * emergency code to an error and a bit, then reconciles all bits against the state carried in the
 * message. UpdateErrorStatus does the same reconciliation using the upper 16 bits of the
 * manufacturer status register.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.ErrorTracking;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.ErrorHandling;

#endregion

namespace Ellalin.Metrology.Can.ErrorTracking {
	/// <summary>
	/// This class implements error mappings for the Dual Motor.
	/// </summary>
	public class DualMotorErrorHandler : CanErrorHandler {
		private const int numberOfErrorRegisterBits = 16;
		/// <summary>
		/// One slot per error register bit; a non-null slot means the error for that bit is raised
		/// and held by InternalErrorTracker.
		/// </summary>
		private CanError[] errorRegisterErrors;

		public DualMotorErrorHandler(CanNode node) : base(node){
			errorRegisterErrors = new CanError[numberOfErrorRegisterBits];
		}

		public override void HandleEmergencyMessage(CanEmergencyMsg message){
			if (message != null){
				// get the error state
				int errorState = (message.ManufacturerErrorField[4]<<8) +
					message.ManufacturerErrorField[3];

				ErrorCode errorCode = default(ErrorCode);
				string errorMessage = string.Empty;
				int errorRegisterBit = 15;

				// Bit numbers do not follow code order: 0x8601 (motor 2 home) uses bit 8 and
				// 0x8602 uses bit 6.
				switch (message.ErrorCode){
					case 0x3201:  // Manufacturer specific with mapping
						errorCode = ErrorCode.DmEmCanBus12VSupplyLow;
						errorMessage = "The CAN bus 12V supply has dropped below 11.0V";
						errorRegisterBit = 0;
						break;
					case 0x3202:
						errorCode = ErrorCode.DmEmCanBus12VSupplyHigh;
						errorMessage = "The CAN bus 12V supply has risen above 14.0V";
						errorRegisterBit = 1;
						break;
					case 0x3203:
						errorCode = ErrorCode.DmEmMotorDriverPowerSupplyLow;
						errorMessage = "The motor driver power supply has dropped below 11.0V";
						errorRegisterBit = 2;
						break;
					case 0x3204:
						errorCode = ErrorCode.DmEmMotorDriverPowerSupplyHigh;
						errorMessage = "The motor driver power supply has risen above 25.0V";
						errorRegisterBit = 3;
						break;
					case 0x5020:
						errorCode = ErrorCode.DmEmVSyncMissing;
						errorMessage = "A loss of sync has been detected in the V sync signal for a period of more than 100ms";
						errorRegisterBit = 4;
						break;
					case 0x8411:
						errorCode = ErrorCode.DmEmFollowError;
						errorMessage = "A following error occurred in velocity or sync mode";
						errorRegisterBit = 5;
						break;
					case 0x8601:
						errorCode = ErrorCode.DmEmHomeFailedMotorTwo;
						errorMessage = "The motor 2 home routine failed";
						errorRegisterBit = 8;
						break;
					case 0x8602:
						errorCode = ErrorCode.DmEmHomeFailedMotorOne;
						errorMessage = "The motor 1 home routine failed";
						errorRegisterBit = 6;
						break;
					case 0x8603:
						errorCode = ErrorCode.DmEmMotorOneOverTravelAsserted;
						errorMessage = "A motor 1 over travel limit has been asserted";
						errorRegisterBit = 7;
						break;
					case 0x8604:
						errorCode = ErrorCode.DmEmMotorTwoOverTravelAsserted;
						errorMessage = "A motor 2 over travel limit has been asserted";
						errorRegisterBit = 9;
						break;
					default:
						// Unknown codes leave errorMessage empty, so nothing is created here, but
						// ClearErrors below still runs with this message's state.
						base.HandleEmergencyMessage(message);
						break;
				}

				if (!string.IsNullOrEmpty(errorMessage)){
					CreateError(message, errorCode, errorMessage, errorRegisterBit);
				}

				// Runs after creation, so the reported state decides which errors stay; a state
				// whose bit for the new error is zero clears it at once.
				ClearErrors(errorState);
			}
		}

		public override void UpdateErrorStatus(){
			try{
				uint status = Node.CommunicationProfile.ManufacturerStatusRegister;
				byte[] uintBytes = BitConverter.GetBytes(status);
				// On a little-endian host bytes 2 and 3 are the upper 16 bits, e.g. status
				// 0x00050000 gives errorState 5.
				int errorState = (uintBytes[3]<<8) + uintBytes[2];
				ClearErrors(errorState);
				base.UpdateErrorStatus();
			}
			catch (SdoException){}
		}

		private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, string displayMessage, int errorRegisterBit){
			// A repeated emergency for a bit already set is ignored until that bit is cleared.
			if (errorRegisterErrors[errorRegisterBit] == null){
				Error error = new Error(Severity.Major, errorCode, RecoveryOption.None);
				error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
				error.Source = Node;
				error.Set();
				errorRegisterErrors[errorRegisterBit] = new CanError(error, message);
				InternalErrorTracker.Add(errorRegisterErrors[errorRegisterBit]);
			}
		}

		private void ClearErrors(int errorRegister){
			int test = 0x0001;
			for (int i = 0; i < numberOfErrorRegisterBits; ++i){
				// Example: errorRegister 0x0005 keeps errors on bits 0 and 2 and clears any on
				// other bits.
				if (errorRegisterErrors[i] != null && (errorRegister & test) == 0){
					IErrorHandlingEntry handlingEntry = errorRegisterErrors[i];
					handlingEntry.Error.Clear(RecoveryOption.None);
					InternalErrorTracker.Remove(errorRegisterErrors[i]);
					errorRegisterErrors[i] = null;
				}
				test = test << 1;
			}
		}
	}
}
