using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Device;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.ErrorTracking
{
	/// <summary>
	/// Provides error handling and tracking for a CAN joystick node.
	/// </summary>
	public class CanJoystickErrorHandler : CanErrorHandler
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(CanJoystickErrorHandler));

		/// <summary>
		/// The errors currently tracked, indexed by <see cref="ErrorIndices"/>.
		/// </summary>
		private readonly CanError[] errors = new CanError[NumberOfErrorBits];

		/// <summary>
		/// Creates a new joystick error handler for a given node.
		/// </summary>
		/// <param name="node">The node to handle errors for.</param>
		public CanJoystickErrorHandler(CanNode node)
			: base(node)
		{
		}

		/// <inheritdoc />
		public override void HandleEmergencyMessage(CanEmergencyMsg message)
		{
			if (message != null)
			{
				if (log.IsDebugEnabled)
				{
					var sb = new System.Text.StringBuilder();
					sb.Append("Received emergency message - ");
					sb.AppendFormat("Error Register: 0x{0:X}; ", message.ErrorRegister);
					sb.AppendFormat("Error Code: 0x{0:X}; ", message.ErrorCode);
					sb.AppendFormat("Node ID: 0x{0:X}; ", message.NodeId);
					sb.AppendFormat("Manufacturer Error Field (big endian): [{0:X2}", message.ManufacturerErrorField[message.ManufacturerErrorField.Length - 1]);
					for (int i = message.ManufacturerErrorField.Length - 2; i >= 0; i--)
					{
						sb.AppendFormat(" {0:X2}", message.ManufacturerErrorField[i]);
					}

					sb.Append("]");
					log.Debug(sb.ToString());
				}

				Joystick jsn;
				int index = message.ManufacturerErrorField[3];
				int errorRegister = message.ManufacturerErrorField[3] | (message.ManufacturerErrorField[4] << 8);
				byte status = message.ManufacturerErrorField[2];
				bool clearHomes = true;
				bool clearPositions = true;
				bool clearInitializes = true;
				Severity severity = Severity.Serious;
				RecoveryOption rec = RecoveryOption.None;
				string message2 = null;
				ErrorCode code = ErrorCode.JoystickCommunicationCommandError;
				ErrorIndices errorIndex = ErrorIndices.Count;
				TryErrorRecoveryHandler recoverHandler = null;
				bool dialogOnTop = false;
				string retryText = null;
				string continueText = null;
				string stopText = null;
				switch (message.ErrorCode)
				{
					case 0x3201:
						code = ErrorCode.JoystickUnderVoltageError;
						message2 = "The external 12V supply dropped below the set value";
						errorIndex = ErrorIndices.UnderVolt;
						break;

					case 0x3202:
						code = ErrorCode.JoystickOverVoltageError;
						message2 = "The external 12V voltage supply rose above the set value";
						errorIndex = ErrorIndices.OverVolt;
						break;

					case 0x5210:
						if (((errorRegister & 0x0100) != 0) && (errors[0] == null))
						{
							code = ErrorCode.JoystickAxis1RangeError;
							message2 = "A value outside the normal operationg range of the joystick X-axis was detected";
							errorIndex = ErrorIndices.Joystick1Range;
							CreateError(message, code, severity, rec, message2, errorIndex);
							message2 = null;
						}

						if (((errorRegister & 0x0200) != 0) && (errors[1] == null))
						{
							code = ErrorCode.JoystickAxis2RangeError;
							message2 = "A value outside the normal operationg range of the joystick Y-axis was detected";
							errorIndex = ErrorIndices.Joystick2Range;
							CreateError(message, code, severity, rec, message2, errorIndex);
							message2 = null;
						}

						if (((errorRegister & 0x0400) != 0) && (errors[2] == null))
						{
							code = ErrorCode.JoystickAxis3RangeError;
							message2 = "A value outside the normal operationg range of the joystick theta-axis was detected";
							errorIndex = ErrorIndices.Joystick3Range;
							CreateError(message, code, severity, rec, message2, errorIndex);
							message2 = null;
						}

						break;

					case 0x5530:
						code = ErrorCode.JoystickEepromError;
						message2 = "An error in the EEPROM was detected";
						errorIndex = ErrorIndices.Eeprom;
						break;

					case 0x6010:
						code = ErrorCode.JoystickWatchdogTimerError;
						message2 = "A watchdog timout has occurred";
						errorIndex = ErrorIndices.Watchdog;
						rec = RecoveryOption.Hw;
						break;

					case 0x8A00:
						switch (index)
						{
							case 0:
								code = ErrorCode.JoystickInitializeAxis1Error;
								errorIndex = ErrorIndices.Axis1Initialize;
								break;
							case 1:
								code = ErrorCode.JoystickInitializeAxis2Error;
								errorIndex = ErrorIndices.Axis2Initialize;
								break;
							case 2:
								code = ErrorCode.JoystickInitializeAxis3Error;
								errorIndex = ErrorIndices.Axis3Initialize;
								break;
							case 3:
								code = ErrorCode.JoystickInitializeAxis4Error;
								errorIndex = ErrorIndices.Axis4Initialize;
								break;
							case 4:
								code = ErrorCode.JoystickInitializeAxis5Error;
								errorIndex = ErrorIndices.Axis5Initialize;
								break;
							case 5:
								code = ErrorCode.JoystickInitializeAxis6Error;
								errorIndex = ErrorIndices.Axis6Initialize;
								break;
							case 6:
								code = ErrorCode.JoystickInitializeAxis7Error;
								errorIndex = ErrorIndices.Axis7Initialize;
								break;
							case 7:
								code = ErrorCode.JoystickInitializeAxis8Error;
								errorIndex = ErrorIndices.Axis8Initialize;
								break;
						}

						message2 = string.Format(CultureInfo.CurrentCulture, "There was a error initializing axis {0}. Does the drive exist?", index + 1);
						severity = Severity.Informational;
						errorRegister = ushort.MaxValue;
						clearInitializes = false;
						break;

					case 0x8A01:
						switch (index)
						{
							case 0:
								code = ErrorCode.JoystickPositionAxis1Error;
								errorIndex = ErrorIndices.Axis1Position;
								break;
							case 1:
								code = ErrorCode.JoystickPositionAxis2Error;
								errorIndex = ErrorIndices.Axis2Position;
								break;
							case 2:
								code = ErrorCode.JoystickPositionAxis3Error;
								errorIndex = ErrorIndices.Axis3Position;
								break;
							case 3:
								code = ErrorCode.JoystickPositionAxis4Error;
								errorIndex = ErrorIndices.Axis4Position;
								break;
							case 4:
								code = ErrorCode.JoystickPositionAxis5Error;
								errorIndex = ErrorIndices.Axis5Position;
								break;
							case 5:
								code = ErrorCode.JoystickPositionAxis6Error;
								errorIndex = ErrorIndices.Axis6Position;
								break;
							case 6:
								code = ErrorCode.JoystickPositionAxis7Error;
								errorIndex = ErrorIndices.Axis7Position;
								break;
							case 7:
								code = ErrorCode.JoystickPositionAxis8Error;
								errorIndex = ErrorIndices.Axis8Position;
								break;
						}

						message2 = string.Format(CultureInfo.CurrentCulture, "There was a move error on axis {0}", index + 1);
						severity = Severity.Informational;
						errorRegister = ushort.MaxValue;
						clearPositions = false;
						break;

					case 0x8A02:
						switch (index)
						{
							case 0:
								code = ErrorCode.JoystickHomeAxis1Error;
								errorIndex = ErrorIndices.Axis1Home;
								break;
							case 1:
								code = ErrorCode.JoystickHomeAxis2Error;
								errorIndex = ErrorIndices.Axis2Home;
								break;
							case 2:
								code = ErrorCode.JoystickHomeAxis3Error;
								errorIndex = ErrorIndices.Axis3Home;
								break;
							case 3:
								code = ErrorCode.JoystickHomeAxis4Error;
								errorIndex = ErrorIndices.Axis4Home;
								break;
							case 4:
								code = ErrorCode.JoystickHomeAxis5Error;
								errorIndex = ErrorIndices.Axis5Home;
								break;
							case 5:
								code = ErrorCode.JoystickHomeAxis6Error;
								errorIndex = ErrorIndices.Axis6Home;
								break;
							case 6:
								code = ErrorCode.JoystickHomeAxis7Error;
								errorIndex = ErrorIndices.Axis7Home;
								break;
							case 7:
								code = ErrorCode.JoystickHomeAxis8Error;
								errorIndex = ErrorIndices.Axis8Home;
								break;
						}

						message2 = string.Format(CultureInfo.CurrentCulture, "There was a home error on axis {0}", index + 1);
						severity = Severity.Informational;
						errorRegister = ushort.MaxValue;
						clearHomes = false;
						break;

					case 0xFF01:
						code = ErrorCode.JoystickEStopError;
						jsn = Node as Joystick;
						if (jsn != null && jsn.LatchingEStop)
						{
							code = ErrorCode.JoystickEStopInitError;
							severity = Severity.Critical;
							rec = RecoveryOption.Fix;
							recoverHandler = RecoverEStop;
							dialogOnTop = !ErrorManager.AutoShowDialog;
							retryText = "Reset E-Stop";
							if (jsn.IsInitializing)
							{
								rec = RecoveryOption.MarkFixed | RecoveryOption.Fix;
								continueText = "Clear E-Stop Message";
							}
						}

						message2 = "The emergency stop has been activated";
						errorIndex = ErrorIndices.EStop;
						break;

					case 0xFF02:
						code = ErrorCode.JoystickInitializeZAxisError;
						message2 = "There was an error performing a virtual home on the Z-axis";
						errorIndex = ErrorIndices.ZVirtualHome;
						break;

					case 0xFF03:
						code = ErrorCode.JoystickObjectiveCrash;
						jsn = Node as Joystick;
						if (jsn != null)
						{
							severity = Severity.Critical;
							rec = RecoveryOption.Fix | RecoveryOption.Hw;
							recoverHandler = RecoverCrash;
							dialogOnTop = !ErrorManager.AutoShowDialog;
							retryText = "Reset Crash";
							stopText = "Enable Drives";
							if (jsn.IsInitializing)
							{
								rec |= RecoveryOption.MarkFixed;
								continueText = "Clear Crash Message";
							}
						}

						message2 = "An objective crash indication has been signaled by the bridge";
						errorIndex = ErrorIndices.ObjectiveCrash;
						break;

					case 0xFF05:
						log.Error("The joystick was deflected without activating the proximity sensor.");
						break;

					default:
						base.HandleEmergencyMessage(message);
						break;
				}

				if (message2 != null)
				{
					CreateError(message, code, severity, rec, message2, errorIndex, recoverHandler, retryText, continueText, stopText);
					if (dialogOnTop)
					{
						ThreadPool.QueueUserWorkItem(a => ErrorManager.RunErrorDialog());
					}
				}

				ClearErrors(errorRegister, status, clearHomes, clearPositions, clearInitializes);
			}
		}

		/// <inheritdoc />
		public override void UpdateErrorStatus()
		{
			try
			{
				var status = Node.CommunicationProfile.ManufacturerStatusRegister;
				var statusRegister = (byte)(status >> 8);
				int errorRegister = (int)(status >> 0x10);
				CreateErrors(errorRegister, statusRegister, null);
				ClearErrors(errorRegister, statusRegister, true, true, true);
				base.UpdateErrorStatus();
			}
			catch (SdoException)
			{
			}
		}

		/// <summary>
		/// Adds a 'Drives Disabled' error to be tracked.
		/// </summary>
		/// <remarks>This is manually set since it is not provided in the emergency message alerts.</remarks>
		public void AddDrivesDisabledError()
		{
			if (errors[(int)ErrorIndices.DrivesDisabled] == null)
			{
				var jsn = Node as Joystick;
				if (jsn != null)
				{
					if (jsn.IsInitializing)
					{
						CreateError(null, ErrorCode.JoystickDrivesDisabledError, Severity.Critical, RecoveryOption.MarkFixed | RecoveryOption.Fix, "One or more drives are disabled", ErrorIndices.DrivesDisabled, RecoverDisabledDrives, "Enable Drives", "Clear Error Message");
					}
					else
					{
						CreateError(null, ErrorCode.JoystickDrivesDisabledError, Severity.Critical, RecoveryOption.Fix, "One or more drives are disabled", ErrorIndices.DrivesDisabled, RecoverDisabledDrives, "Enable Drives", null);
					}

					if (!ErrorManager.AutoShowDialog)
					{
						ThreadPool.QueueUserWorkItem(a => ErrorManager.RunErrorDialog());
					}
				}
				else
				{
					CreateError(null, ErrorCode.JoystickDrivesDisabledError, Severity.Serious, RecoveryOption.None, "One or more drives are disabled", ErrorIndices.DrivesDisabled);
				}
			}
		}

		/// <summary>
		/// Removes the 'Drives Disabled' error from being tracked.
		/// </summary>
		/// <param name="recoveryOption"></param>
		public void RemoveDrivesDisabledError(RecoveryOption recoveryOption)
		{
			ClearError(ErrorIndices.DrivesDisabled, recoveryOption);
		}

		#region Private methods

		private void ClearError(ErrorIndices errorIndex, RecoveryOption recover)
		{
			var index = (int)errorIndex;
			if (errors[index] != null)
			{
				var error = errors[index];
				((IErrorHandlingEntry)error).Error.Clear(recover);

				InternalErrorTracker.Remove(errors[index]);
				errors[index] = null;
				if (log.IsInfoEnabled)
				{
					log.InfoFormat("ClearError - Error Code: {0}; Recovery Option: {1}", error.ErrorCode, recover);
				}
			}
		}

		private void ClearErrors(int errorRegister, byte statusRegister, bool clearHomeFaults, bool clearPositionFaults, bool clearInitializeFaults)
		{
			if (clearHomeFaults)
			{
				// Clear all home faults for all channels
				var homes = new[] { ErrorIndices.Axis1Home, ErrorIndices.Axis2Home, ErrorIndices.Axis3Home, ErrorIndices.Axis4Home, ErrorIndices.Axis5Home, ErrorIndices.Axis6Home, ErrorIndices.Axis7Home, ErrorIndices.Axis8Home };
				foreach (var error in homes)
				{
					ClearError(error, RecoveryOption.None);
				}
			}

			if (clearPositionFaults)
			{
				// Clear all move faults for all channels
				var moves = new[] { ErrorIndices.Axis1Position, ErrorIndices.Axis2Position, ErrorIndices.Axis3Position, ErrorIndices.Axis4Position, ErrorIndices.Axis5Position, ErrorIndices.Axis6Position, ErrorIndices.Axis7Position, ErrorIndices.Axis8Position };
				foreach (var error in moves)
				{
					ClearError(error, RecoveryOption.None);
				}
			}

			if (clearInitializeFaults)
			{
				// Clear all initialize faults for all channels
				var inits = new[] { ErrorIndices.Axis1Initialize, ErrorIndices.Axis2Initialize, ErrorIndices.Axis3Initialize, ErrorIndices.Axis4Initialize, ErrorIndices.Axis5Initialize, ErrorIndices.Axis6Initialize, ErrorIndices.Axis7Initialize, ErrorIndices.Axis8Initialize };
				foreach (var error in inits)
				{
					ClearError(error, RecoveryOption.None);
				}
			}

			// Clear objective crash fault
			if ((errorRegister & 0x0080) == 0) // Refer to Joystick.JoystickError.Crash
			{
				ClearError(ErrorIndices.ObjectiveCrash, RecoveryOption.None);
			}

			// Clear joystick range faults
			if ((errorRegister & 0x0100) == 0)
			{
				ClearError(ErrorIndices.Joystick1Range, RecoveryOption.None);
			}

			if ((errorRegister & 0x0200) == 0)
			{
				ClearError(ErrorIndices.Joystick2Range, RecoveryOption.None);
			}

			if ((errorRegister & 0x0400) == 0)
			{
				ClearError(ErrorIndices.Joystick3Range, RecoveryOption.None);
			}

			// Clear Z-axis virtual homing fault
			if ((errorRegister & 0x0800) == 0)
			{
				ClearError(ErrorIndices.ZVirtualHome, RecoveryOption.None);
			}

			// Clear estop error, if it's error can be cleared automatically
			if ((errorRegister & 0x1000) == 0 && (statusRegister & 0x02) == 0) // Refer to joystick.JoystickError.EStop and Joystick.JoystickStatus.EmergencyStopActivated
			{
				var isLatchingEStop = false;
				var jsn = Node as Joystick;
				if (jsn != null)
				{
					isLatchingEStop = jsn.LatchingEStop;
				}

				ClearError(ErrorIndices.EStop, isLatchingEStop ? RecoveryOption.MarkFixed : RecoveryOption.None);
			}

			// Clear over voltage fault
			if ((errorRegister & 0x2000) == 0)
			{
				ClearError(ErrorIndices.OverVolt, RecoveryOption.None);
			}

			// Clear under voltage fault
			if ((errorRegister & 0x4000) == 0)
			{
				ClearError(ErrorIndices.UnderVolt, RecoveryOption.None);
			}

			// Clear watchdog and eeprom faults
			if ((errorRegister & 0x8000) == 0)
			{
				ClearError(ErrorIndices.Watchdog, RecoveryOption.None);
				ClearError(ErrorIndices.Eeprom, RecoveryOption.None);
			}
		}

		private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, Severity severity, RecoveryOption recoveryOption, string displayMessage, ErrorIndices errorIndex)
		{
			CreateError(message, errorCode, severity, recoveryOption, displayMessage, errorIndex, null, null, null);
		}

		private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, Severity severity, RecoveryOption recoveryOption, string displayMessage, ErrorIndices errorIndex, TryErrorRecoveryHandler tryRecoveryHandler, string retryText, string continueText)
		{
			CreateError(message, errorCode, severity, recoveryOption, displayMessage, errorIndex, tryRecoveryHandler, retryText, continueText, null);
		}

		private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, Severity severity, RecoveryOption recoveryOption, string displayMessage, ErrorIndices errorIndex, TryErrorRecoveryHandler tryRecoveryHandler, string retryText, string continueText, string stopText)
		{
			var index = (int)errorIndex;
			if (errorIndex == ErrorIndices.EStop && errors[index] != null && errorCode != ((IErrorHandlingEntry)errors[index]).Error.Code)
			{
				// When an estop is activated but there was no error on the module at the time, we don't
				// get a proper error code. When we receive the nonze estop emergency alert, we need to
				// open the dialog for clearing, which means removing the error and recreating.
				InternalErrorTracker.Remove(errors[index]);
				errors[index] = null;
			}

			if (errors[index] == null)
			{
				var error = new Error(severity, errorCode, recoveryOption);
				error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
				error.Source = Node;
				error.TryRecoveryHandler = tryRecoveryHandler;
				if (retryText != null)
				{
					error.RetryText = retryText;
				}

				if (continueText != null)
				{
					error.ContinueText = continueText;
				}

				if (stopText != null)
				{
					error.StopText = stopText;
				}

				error.Set();
				errors[index] = new CanError(error, message);
				InternalErrorTracker.Add(errors[index]);
				if (log.IsInfoEnabled)
				{
					log.InfoFormat("CreateError - Error Code: {0}; Severity: {1}; Message: {2}", errorCode, severity, displayMessage);
				}
			}
		}

		private void CreateErrors(int errorRegister, byte statusRegister, CanEmergencyMsg message)
		{
			var createModalErrorDialog = false;
			if ((errorRegister & 0x0080) != 0 && errors[(int)ErrorIndices.ObjectiveCrash] == null)
			{
				var jsn = Node as Joystick;
				if (jsn != null)
				{
					if (jsn.IsInitializing)
					{
						CreateError(message, ErrorCode.JoystickObjectiveCrash, Severity.Critical, RecoveryOption.MarkFixed | RecoveryOption.Fix | RecoveryOption.Hw, "An objective crash indication has been signaled by the bridge", ErrorIndices.ObjectiveCrash, RecoverCrash, "Reset Crash", "Clear Crash Message", "Enable Drives");
					}
					else
					{
						CreateError(message, ErrorCode.JoystickObjectiveCrash, Severity.Critical, RecoveryOption.Fix | RecoveryOption.Hw, "An objective crash indication has been signaled by the bridge", ErrorIndices.ObjectiveCrash, RecoverCrash, "Reset Crash", null, "Enable Drives");
					}

					createModalErrorDialog = true;
				}
				else
				{
					CreateError(message, ErrorCode.JoystickObjectiveCrash, Severity.Serious, RecoveryOption.None, "An objective crash indication has been signaled by the bridge", ErrorIndices.ObjectiveCrash);
				}
			}

			if ((errorRegister & 0x0100) != 0 && errors[(int)ErrorIndices.Joystick1Range] == null)
			{
				CreateError(message, ErrorCode.JoystickAxis1RangeError, Severity.Serious, RecoveryOption.None, "A value outside the normal operationg range of the joystick X-axis was detected", ErrorIndices.Joystick1Range);
			}

			if ((errorRegister & 0x0200) != 0 && errors[(int)ErrorIndices.Joystick2Range] == null)
			{
				CreateError(message, ErrorCode.JoystickAxis2RangeError, Severity.Serious, RecoveryOption.None, "A value outside the normal operationg range of the joystick Y-axis was detected", ErrorIndices.Joystick2Range);
			}

			if ((errorRegister & 0x0400) != 0 && errors[(int)ErrorIndices.Joystick3Range] == null)
			{
				CreateError(message, ErrorCode.JoystickAxis3RangeError, Severity.Serious, RecoveryOption.None, "A value outside the normal operationg range of the joystick theta-axis was detected", ErrorIndices.Joystick3Range);
			}

			if ((errorRegister & 0x0800) != 0 && errors[(int)ErrorIndices.ZVirtualHome] == null)
			{
				CreateError(message, ErrorCode.JoystickInitializeZAxisError, Severity.Serious, RecoveryOption.None, "There was an error performing a virtual home on the Z-axis", ErrorIndices.ZVirtualHome);
			}

			if ((errorRegister & 0x1000) != 0 && errors[(int)ErrorIndices.EStop] == null)
			{
				var jsn = Node as Joystick;
				if (jsn != null && jsn.LatchingEStop && (statusRegister & 0x02) == 0)
				{
					if (jsn.IsInitializing)
					{
						CreateError(message, ErrorCode.JoystickEStopInitError, Severity.Critical, RecoveryOption.MarkFixed | RecoveryOption.Fix, "The emergency stop has been activated", ErrorIndices.EStop, RecoverEStop, "Reset E-Stop", "Clear E-Stop Message");
					}
					else
					{
						CreateError(message, ErrorCode.JoystickEStopInitError, Severity.Critical, RecoveryOption.Fix, "The emergency stop has been activated", ErrorIndices.EStop, RecoverEStop, "Reset E-Stop", null);
					}

					createModalErrorDialog = true;
				}
				else
				{
					CreateError(message, ErrorCode.JoystickEStopError, Severity.Serious, RecoveryOption.None, "The emergency stop has been activated", ErrorIndices.EStop);
				}
			}

			if ((errorRegister & 0x8000) != 0)
			{
				if (errors[(int)ErrorIndices.Eeprom] == null)
				{
					CreateError(message, ErrorCode.JoystickEepromError, Severity.Serious, RecoveryOption.None, "An error in the EEPROM was detected", ErrorIndices.Eeprom);
				}

				if (errors[(int)ErrorIndices.Watchdog] == null)
				{
					CreateError(message, ErrorCode.JoystickWatchdogTimerError, Severity.Serious, RecoveryOption.Hw, "A watchdog timout has occurred", ErrorIndices.Watchdog);
				}
			}

			if (createModalErrorDialog && !ErrorManager.AutoShowDialog)
			{
				ThreadPool.QueueUserWorkItem(a => ErrorManager.RunErrorDialog());
			}
		}
		#endregion

		#region Recover Methods
		private bool RecoverCrash(Error error, RecoveryOption recoveryOption)
		{
			if (recoveryOption == RecoveryOption.Fix)
			{
				var jsn = Node as Joystick;
				if (jsn != null)
				{
					var crash = Joystick.JoystickError.Crash;
					if ((jsn.CurrentStatus.Errors & crash) == crash)
					{
						jsn.ResetCrash();
					}
				}

				return false;
			}
			else if (recoveryOption == RecoveryOption.Hw)
			{
				var jsn = Node as Joystick;
				if (jsn != null)
				{
					var crash = Joystick.JoystickError.Crash;
					if ((jsn.CurrentStatus.Errors & crash) == crash)
					{
						jsn.ResetDisabledDrives();
					}
				}

				return false;
			}

			return true;
		}

		private bool RecoverDisabledDrives(Error error, RecoveryOption recoveryOption)
		{
			if (recoveryOption == RecoveryOption.Fix)
			{
				var jsn = Node as Joystick;
				if (jsn != null)
				{
					jsn.ResetDisabledDrives();
				}
			}

			return true;
		}

		private bool RecoverEStop(Error error, RecoveryOption recoveryOption)
		{
			if (recoveryOption == RecoveryOption.Fix)
			{
				var jsn = Node as Joystick;
				if (jsn != null)
				{
					var estop = Joystick.JoystickError.EStop;
					if ((jsn.CurrentStatus.Errors & estop) == estop)
					{
						jsn.ResetEStop();
					}
				}

				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Number of joystick errors.
		/// </summary>
		private const int NumberOfErrorBits = 35;

		/// <summary>
		/// Enum for joystick errors. These indices match the CanError[] indices
		/// </summary>
		private enum ErrorIndices
		{
			/// <summary>
			/// Indicates joystick out of undetected range on the x-axis.
			/// </summary>
			Joystick1Range,

			/// <summary>
			/// Indicates joystick out of undetected range on the y-axis.
			/// </summary>
			Joystick2Range,

			/// <summary>
			/// Indicates joystick out of undetected range on the angular-axis.
			/// </summary>
			Joystick3Range,

			/// <summary>
			/// Indicates an error in the virtual homing algorithm.
			/// </summary>
			ZVirtualHome,

			/// <summary>
			/// Indicates emergency was pressed on the joystick.
			/// </summary>
			EStop,

			/// <summary>
			/// Indicates over voltage.
			/// </summary>
			OverVolt,

			/// <summary>
			/// Indicates under voltage.
			/// </summary>
			UnderVolt,

			/// <summary>
			/// Indicates a missed WD pulse.
			/// </summary>
			Watchdog,

			/// <summary>
			/// Indicates an error in eeprom reading.
			/// </summary>
			Eeprom,

			/// <summary>
			/// Indicates there was an error initializing axis 1
			/// </summary>
			Axis1Initialize,

			/// <summary>
			/// Indicates there was an error initializing axis 2
			/// </summary>
			Axis2Initialize,

			/// <summary>
			/// Indicates there was an error initializing axis 3
			/// </summary>
			Axis3Initialize,

			/// <summary>
			/// Indicates there was an error initializing axis 4
			/// </summary>
			Axis4Initialize,

			/// <summary>
			/// Indicates there was an error initializing axis 5
			/// </summary>
			Axis5Initialize,

			/// <summary>
			/// Indicates there was an error initializing axis 6
			/// </summary>
			Axis6Initialize,

			/// <summary>
			/// Indicates there was an error initializing axis 7
			/// </summary>
			Axis7Initialize,

			/// <summary>
			/// Indicates there was an error initializing axis 8
			/// </summary>
			Axis8Initialize,

			/// <summary>
			/// Indicates there was a move error on axis 1
			/// </summary>
			Axis1Position,

			/// <summary>
			/// Indicates there was a move error on axis 2
			/// </summary>
			Axis2Position,

			/// <summary>
			/// Indicates there was a move error on axis 3
			/// </summary>
			Axis3Position,

			/// <summary>
			/// Indicates there was a move error on axis 4
			/// </summary>
			Axis4Position,

			/// <summary>
			/// Indicates there was a move error on axis 5
			/// </summary>
			Axis5Position,

			/// <summary>
			/// Indicates there was a move error on axis 6
			/// </summary>
			Axis6Position,

			/// <summary>
			/// Indicates there was a move error on axis 7
			/// </summary>
			Axis7Position,

			/// <summary>
			/// Indicates there was a move error on axis 8
			/// </summary>
			Axis8Position,

			/// <summary>
			/// Indicates there was a home error on axis 1
			/// </summary>
			Axis1Home,

			/// <summary>
			/// Indicates there was a home error on axis 2
			/// </summary>
			Axis2Home,

			/// <summary>
			/// Indicates there was a home error on axis 3
			/// </summary>
			Axis3Home,

			/// <summary>
			/// Indicates there was a home error on axis 4
			/// </summary>
			Axis4Home,

			/// <summary>
			/// Indicates there was a home error on axis 5
			/// </summary>
			Axis5Home,

			/// <summary>
			/// Indicates there was a home error on axis 6
			/// </summary>
			Axis6Home,

			/// <summary>
			/// Indicates there was a home error on axis 7
			/// </summary>
			Axis7Home,

			/// <summary>
			/// Indicates there was a home error on axis 8
			/// </summary>
			Axis8Home,

			/// <summary>
			/// Index of the Objective Crash Error
			/// </summary>
			ObjectiveCrash,

			/// <summary>
			/// Index of the Drives Disabled Error
			/// </summary>
			DrivesDisabled,

			/// <summary>
			/// the Count
			/// </summary>
			Count = NumberOfErrorBits,
		}
	}
}
