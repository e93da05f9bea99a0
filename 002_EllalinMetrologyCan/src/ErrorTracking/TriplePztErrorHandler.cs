/*
 * Maps Triple PZT emergency messages onto eight error slots, one per bit of a manufacturer status
 * byte. HandleEmergencyMessage picks a bit from the error code. CreateError then raises an error
 * into that slot and into the shared tracker. ClearErrors drops every slot whose bit is clear in
 * byte 4 of the message's manufacturer field. UpdateErrorStatus clears slots the same way from a
 * polled register, then runs the base clearing, and codes that match no bit go to the base
 * handler.
 */
using System;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;

namespace Ellalin.Metrology.Can.ErrorTracking
{
	/// <summary>
	/// Handles Triple PZT CAN Error Messages
	/// </summary>
	public class TriplePztErrorHandler : CanErrorHandler
	{
		private const int numberOfErrorRegisterBits = 8;
		/// <summary>
		/// Indexed by register bit; a non-null slot holds an error that is set and also held in the
		/// tracker.
		/// </summary>
		private CanError[] errorRegisterErrors;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="node">node for which to create the error handler.</param>
		public TriplePztErrorHandler( CanNode node ): base(node)
		{
			errorRegisterErrors = new CanError[numberOfErrorRegisterBits];
		}

		/// <summary>
		/// Handles the emergency message.
		/// </summary>
		/// <param name="message">Emergency message to examine for errors.</param>
		public override void HandleEmergencyMessage( CanEmergencyMsg message )
		{
			if( message != null )
			{
				// This byte is the mask that decides which slotted errors stay active once this
				// message is handled.
				int errorRegister = message.ManufacturerErrorField[4];

				ErrorCode newErrorCode = ErrorCode.Success;
				string errorMessage = String.Empty;
				int errorRegisterBit = 7;

				switch( message.ErrorCode )
				{
					case 0x3201:
						newErrorCode = ErrorCode.TriplePztHighVoltageBelowLimit;
						errorMessage = "The high voltage supply is below the set limit";
						errorRegisterBit = 5;
						break;
					case 0x3202:
						newErrorCode = ErrorCode.TriplePztHighVoltageExceededLimit;
						errorMessage = "The high voltage supply has exceeded the set limit";
						errorRegisterBit = 4;
						break;
					case 0x5020:
						newErrorCode = ErrorCode.TriplePztApVsyncLoss;
						errorMessage = "Vsync Loss has been detected for a period of more than 100ms";
						errorRegisterBit = 6;
						break;
					default:
						// The 0x7FF0 mask ignores the low nibble, which names the channel: for
						// 0x5012 the mask gives 0x5010 and the channel is 2, so bit 1 is used.
						if( ( message.ErrorCode & 0x7FF0 ) == 0x5010 )
						{
							int channel = ( int )( message.ErrorCode & 0xF );
							switch( channel )
							{
								case 1:
									newErrorCode = ErrorCode.TriplePztLargeApChannelA;
									errorMessage = "Channel A of the Large Aperture Power Supply is indicating a fault";
									errorRegisterBit = 0;
									break;
								case 2:
									newErrorCode = ErrorCode.TriplePztLargeApChannelB;
									errorMessage = "Channel B of the Large Aperture Power Supply is indicating a fault";
									errorRegisterBit = 1;
									break;
								case 3:
									newErrorCode = ErrorCode.TriplePztLargeApChannelC;
									errorMessage = "Channel C of the Large Aperture Power Supply is indicating a fault";
									errorRegisterBit = 2;
									break;
								default:
									base.HandleEmergencyMessage( message );
									break;
							}
						}
						else
						{
							base.HandleEmergencyMessage( message );
						}
						break;
				}

				// Only the cases above set a message. Because ClearErrors runs right after, a new
				// error survives only if its bit is also set in errorRegister.
				if( !String.IsNullOrEmpty( errorMessage ) )
				{
					CreateError( message, newErrorCode, errorMessage, errorRegisterBit );
				}

				ClearErrors( errorRegister );
			}
		}

		/// <summary>
		/// Update the current error status on the node.
		/// </summary>
		public override void UpdateErrorStatus()
		{
			try
			{
				uint register = Node.CommunicationProfile.ManufacturerStatusRegister;

				// On a little-endian host, b[3] holds bits 24-31 of the register.
				byte[] b = BitConverter.GetBytes( register );

				// Byte 4 (bit array [3]) contains the errors for specific direction
				ClearErrors( b[3] );

				// The base then clears its own errors against the CANopen error register.
				base.UpdateErrorStatus();
			}
			catch( SdoException )
			{
				// If the communication on SDO service is wrong (for example, a
				// Canopen::SDOServicesTimedOutException is thrown),
				// we do not want to disrupt other error handling or updating.
			}
		}

		private void CreateError( CanEmergencyMsg message, ErrorCode errorCode, string displayMessage, int errorRegisterBit )
		{
			// One error per bit: while a slot is filled, repeated messages for that bit add
			// nothing.
			if( errorRegisterErrors[errorRegisterBit] == null )
			{
				Ellalin.Metrology.ErrorHandling.Error hardError = new Ellalin.Metrology.ErrorHandling.Error( Severity.Error, errorCode, RecoveryOption.None );
				hardError.FormatMessage( "{0} on node {1:X}.", displayMessage, Node.NodeId );
				hardError.Source = Node;
				hardError.Set();
				errorRegisterErrors[errorRegisterBit] = new CanError( hardError, message );
				InternalErrorTracker.Add( errorRegisterErrors[errorRegisterBit] );
			}
		}

		private void ClearErrors( int errorRegister )
		{
			int errorRegisterCheck = 1;

			// errorRegisterCheck walks 1, 2, 4 … 128 in step with index, so with register 0x20
			// only the bit 5 slot survives.
			for( int index = 0; index < numberOfErrorRegisterBits; ++index )
			{
				if( ( errorRegisterErrors[index] != null ) && ( ( errorRegister & errorRegisterCheck ) == 0 ) )
				{
					IErrorHandlingEntry errorRegisterError = errorRegisterErrors[index];
					errorRegisterError.Error.Clear( RecoveryOption.None );

					InternalErrorTracker.Remove( errorRegisterErrors[index] );
					// Emptying the slot lets CreateError raise that bit's error again.
					errorRegisterErrors[index] = null;
				}
				errorRegisterCheck = errorRegisterCheck << 1;
			}
		}
	}
}
