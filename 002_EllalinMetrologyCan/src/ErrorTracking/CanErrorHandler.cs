using System;
using System.Globalization;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.ErrorHandling;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Common.Factory;

namespace Ellalin.Metrology.Can.ErrorTracking
{
	/// <summary>
	/// Handles CAN error messages
	/// </summary>
	public class CanErrorHandler : ICanNodeErrorHandler
	{
		private CanNode canNode;
		private CanErrorTracker errorTracker;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="node">node for which to create the error handler.</param>
		public CanErrorHandler( CanNode node )
		{
			canNode = node;
			errorTracker = new CanErrorTracker();
		}

		/// <summary>
		/// Gets the CAN node for which the error handler is called.
		/// </summary>
		protected CanNode CanNode
		{
			get { return canNode; }
		}

		/// <summary>
		/// Gets the internal list of errors
		/// </summary>
		protected Collection<ICanError> ErrorList
		{
			get { return InternalErrorTracker.ErrorList; }
		}

		/// <summary>
		/// Gets the CanErrorTracker
		/// </summary>
		protected CanErrorTracker InternalErrorTracker
		{
			get { return errorTracker; }
		}

		/// <summary>
		/// Translation of Emergency Message Error Code
		/// </summary>
		/// <param name="emergencyErrorCode">Error code of the emergency message.</param>
		[CLSCompliant( false )]
		protected virtual ErrorCode TranslateErrorCode( uint emergencyErrorCode )
		{
			int errCode = ( int )( emergencyErrorCode & 0xF000 ) / 0x1000 * 10 + ( int )( emergencyErrorCode & 0x0F00 ) / 0x100 + 5000;

			if( Enum.IsDefined( typeof( ErrorCode ), errCode ) )
			{
				return ( ErrorCode )errCode;
			}
			else
			{
				errCode = ( int )( emergencyErrorCode & 0xF000 ) / 0x1000 * 10 + 5000;

				if( Enum.IsDefined( typeof( ErrorCode ), errCode ) )
				{
					return ( ErrorCode )errCode;
				}
				else
				{
					return ErrorCode.CanError;
				}
			}
		}

		/// <summary>
		/// Is the message a reset message
		/// </summary>
		protected virtual bool IsErrorReset( CanEmergencyMsg message )
		{
			return message.ErrorReset;
		}

		private void ClearErrors( EmcyErrorRegister currentRegister )
		{
			// use copy since we might change the ErrorList during iteration
			System.Collections.Generic.List<ICanError> iterate = new System.Collections.Generic.List<ICanError>( ErrorList );

			foreach( CanError error in iterate )
			{
				if( ( error.ErrorRegister & currentRegister ) != error.ErrorRegister )
				{
					//the error is no longer valid. Clear it and remove it from the tracker.
					( ( IErrorHandlingEntry )error ).Error.Clear( RecoveryOption.None );
					InternalErrorTracker.Remove( error );
				}
			}
		}

		#region ICanNodeErrorHandler Members
		/// <summary>
		/// Handles the emergency message.
		/// </summary>
		/// <param name="message">Emergency message to examine for errors.</param>
		public virtual void HandleEmergencyMessage( CanEmergencyMsg message )
		{
			// Create an error on emgency message.
			if( message != null )
			{
				//handle new errors
				if( message.ErrorCode != 0 )
				{
					Ellalin.Metrology.ErrorHandling.Error hardError =
					   new Ellalin.Metrology.ErrorHandling.Error( Severity.Error, TranslateErrorCode( message.ErrorCode ), RecoveryOption.None );
					hardError.FormatMessage(
					   "{0} on node {1:X}. CAN error code: {2:X}", hardError.Name, message.NodeId, message.ErrorCode );
					hardError.Source = Node;
					hardError.Set();
					InternalErrorTracker.Add( new CanError( hardError, message ) );
				}

				//clear old errors that have existing messages
				ClearErrors( message.ErrorRegister );
			}
		}

		/// <summary>
		/// Gets the CanNode for which the error handler is used.
		/// </summary>
		public CanNode Node
		{
			get { return canNode; }
		}

		/// <summary>
		/// Gets tracker object that tracks node errors
		/// </summary>
		public ICanErrorTracker ActiveErrors
		{
			get { return errorTracker; }
		}

		/// <summary>
		/// Update the current error status on the node.
		/// </summary>
		public virtual void UpdateErrorStatus()
		{
			try
			{
				EmcyErrorRegister currentRegister = Node.CommunicationProfile.ErrorRegister;

				//clear old errors that have existing messages
				ClearErrors( currentRegister );
			}
			catch( SdoException )
			{
				// If the communication on SDO service is wrong (for example, a
				// Canopen::SDOServicesTimedOutException is thrown),
				// we do not want to disrupt other error handling or updating.
			}
		}

		#endregion

		/// <summary>
		/// Reads the error handler from the given node definition section, and applies to to the given CanNode.
		/// </summary>
		public static void SetErrorHandler( CanNode node, ConfigurationSection nodeSection )
		{
			string errorTrackerString = nodeSection["ErrorTracker"];

			if( errorTrackerString == null )
			{
				return;
			}

			ICanNodeErrorHandler errorHandler;
			switch( errorTrackerString )
			{
				case "CanErrorTracker":
					errorHandler = new CanErrorHandler( node );
					break;
				case "CopleyErrorTracker":
					errorHandler = new CopleyErrorHandler( node, nodeSection );
					break;
				case "TelemetryModuleErrorTracker":
					errorHandler = new TelemetryModuleErrorHandler( node );
					break;
				case "CanBridgeErrorTracker":
					errorHandler = new CanBridgeErrorHandler( node );
					break;
				case "DS401ErrorTracker":
					errorHandler = new DS401ErrorHandler( node );
					break;
				case "CanJoystickErrorTracker":
					errorHandler = new CanJoystickErrorHandler( node );
					break;
				case "TriplePztErrorTracker":
					errorHandler = new TriplePztErrorHandler( node );
					break;
				case "DTObjectiveTurretErrorTracker":
					errorHandler = new DTObjectiveTurretErrorHandler( node );
					break;
				case "DTZoomTurretErrorTracker":
					errorHandler = new DTZoomTurretErrorHandler( node );
					break;
				case "DualMotorErrorTracker":
					errorHandler = new DualMotorErrorHandler( node );
					break;
				case "HandheldRemoteErrorTracker":
					errorHandler = new HandheldRemoteErrorHandler( node );
					break;
				case "IpsMotorErrorTracker":
					errorHandler = new IpsMotorErrorHandler( node );
					break;
				case "StabilisedLaserErrorTracker":
					errorHandler = new StabilizedLaserErrorHandler( node );
					break;
				case "CanCoderErrorTracker":
					errorHandler = new CanCoderErrorHandler( node );
					break;
				default:
					throw new TypeConstraintException( String.Format(
					  CultureInfo.CurrentCulture,
					  "ErrorTracker type \"{0}\" is not a valid type.",
					  errorTrackerString ) );
			}
			node.SetErrorHandler( errorHandler );
		}
    }
}
