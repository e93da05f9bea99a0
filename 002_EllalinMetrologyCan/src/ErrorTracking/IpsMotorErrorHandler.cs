using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.ErrorTracking
{
	/// <summary>
	/// This class holds the IPS motor error status class for handling the IPS motor errors.
	/// </summary>
	public class IpsMotorErrorHandler : CanErrorHandler
	{
        /// <summary>
        /// There are 32 different status bits within the error register.
        /// </summary>
        private const int numberOfErrorRegisterBits = 32;

        /// <summary>
        /// The errors tracked for the 32 error register bits.
        /// </summary>
        private CanError[] errorRegisterErrors;

		/// <summary>
		/// Initializes a new instance of the IpsMotorErrorHandler class.
		/// </summary>
		/// <param name="node"> The node being tracked for errors.</param>
		public IpsMotorErrorHandler(CanNode node)
			: base(node)
		{
			errorRegisterErrors = new CanError[numberOfErrorRegisterBits];
		}

		/// <summary>
		/// This method is used to handle the emergency messages.
		/// </summary>
		/// <param name="message">Contains message for which needs to be handled.</param>
		public override void HandleEmergencyMessage(CanEmergencyMsg message)
		{
			if (message != null)
			{
				int newErrorRegister     = (message.ManufacturerErrorField[4] << 8) + (message.ManufacturerErrorField[3]);
                int errorRegisterBit = 5; ////This byte is not in use.
				ErrorCode errorCode = 0;
                string displayMessage = string.Empty;
				switch (message.ErrorCode)
				{
                    #region LOW Voltage
                    case EmcyErrorCodes.ElectricalHardware12SupplyUnderVoltage: ////0x3201
                        errorCode = ErrorCode.Emcy12SupplyUnderVoltage;
                        displayMessage = "The 12-volt supply has tripped the under voltage limit";
                        errorRegisterBit = 14; //BIT14 is the Index for this Status Bit.
                        break;

                    #endregion LOW Voltage

                    #region HIGH Voltage

                    case EmcyErrorCodes.ElectricalHardware12SupplyOverVoltage: ////0x3202
                        errorCode = ErrorCode.Emcy12SupplyOverVoltage;
                        displayMessage = "The 12-volt supply has tripped the over voltage limit";
                        errorRegisterBit = 13;
                        break;
                    #endregion HIGH Voltage

                    #region WatchDog Expired

                    case EmcyErrorCodes.DeviceHardwareWatchDogExpired: ////0x6010
                        errorCode = ErrorCode.EmcyWatchDogTimerExpired;
                        displayMessage = "Watchdog timer expired";
                        errorRegisterBit = 15;
                        break;

                    #endregion WatchDog Expired

                    default:
                        base.HandleEmergencyMessage(message);
                        break;

				}
				// Create error based on error register
				if (!string.IsNullOrEmpty(displayMessage))
				{
					CreateError(message, errorCode, displayMessage, errorRegisterBit);
				}

				// Clear errors based on error register
				ClearErrors(newErrorRegister);
			}
		}

        /// <summary>
        /// This method updates the error status of this node.
        /// </summary>
        public override void UpdateErrorStatus()
        {
            try
            {
                uint errorRegister = Node.CommunicationProfile.ManufacturerStatusRegister;
                byte[] errorRegisterBytes = BitConverter.GetBytes(errorRegister);
                ////Error Register value is in byte array for this device
                ClearErrors((errorRegisterBytes[3] << 8) + errorRegisterBytes[2]);
                base.UpdateErrorStatus();
            }
            catch (SdoException)
            {
                //// If it is not able to get the data from the status register
                //// it is because of the timeout occured. We can ignore this.
            }
        }

        private void CreateError(CanEmergencyMsg message, ErrorCode errorCode, string displayMessage, int errorRegisterBit)
        {
            if (errorRegisterErrors[errorRegisterBit] == null)
            {
                Error error = new Error(Severity.Serious, errorCode);
                error.FormatMessage("{0} on node {1:X}.", displayMessage, Node.NodeId);
                error.Source = Node;
                error.Set();
                errorRegisterErrors[errorRegisterBit] = new CanError(error, message);
                InternalErrorTracker.Add(errorRegisterErrors[errorRegisterBit]);
            }
        }

        /// <summary>
        /// This method clears the error based on the error register. 
        /// </summary>
        /// <param name="errorRegister">Received Error Register Byte On Which Status Bit We Have To Check And Remove Error</param>
        private void ClearErrors(int errorRegister)
        {
            ////Error Register value is in byte array for this device
            int bitOriginalMask = 1;
            for (int i = 0; i < numberOfErrorRegisterBits; i++)
            {
                if (errorRegisterErrors[i] != null && (errorRegister & bitOriginalMask) == 0)
                {
                    ((IErrorHandlingEntry)errorRegisterErrors[i]).Error.Clear();
                    InternalErrorTracker.Remove(errorRegisterErrors[i]);
                    errorRegisterErrors[i] = null;
                }

                bitOriginalMask <<= 1;
            }
        }   
	}
}
