using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Instrument.Interfaces;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Can.Device {
	/// <summary>
	/// Interface to the Can Coder Node.
	/// </summary>
	[ActivationFactory( "CanCoder", false )]
	public class CanCoder : CanNode {
		#region constants

		private const string ManufacturerStatusRegisterDisplayName = "Manufacturer Status Register";
		private const string CaptureTriggerRegisterDisplayName = "Capture Trigger Register";
		private const string SramCaptureBufferStatusDisplayName = "SRAM Capture Buffer Status";
		private const string CaptureBufferIndexRegisterDisplayName = "Capture Buffer Index Register";
		private const string CaptureBufferDisplayName = "Capture Buffer";
		private const string CanCoderControlRegisterDisplayName = "CANcoder Control Register";
		private const string EncoderMeasuringStepResolutionDisplayName = "Encoder Measuring Step Resolution";
		private const string Encoder1PositionRegisterDisplayName = "Encoder 1 Position Register";
		private const string Encoder2PositionRegisterDisplayName = "Encoder 2 Position Registert";
		private const string Encoder1VelocityRegisterDisplayName = "Encoder 1 Velocity Register";
		private const string Encoder2VelocityRegisterDisplayName = "Encoder 2 Velocity Register";
		private const string OperatingTimeRegisterDisplayName = "Operating Time Register";
		private const string Encoder1PresetValueDisplayName = "Encoder 1 Preset Value";
		private const string Encoder2PresetValueDisplayName = "Encoder 2 Preset Value";

		private static readonly ILog log = LogManager.GetLogger( typeof( CanCoder ) );

		// Returns the value of the bit filed in CANcoder that indicates the address bus status (Index 0x1002, [sub-index] 00)
		private static readonly CanIndex ManufacturerStatusRegisterIndex = new CanIndex( PredefinedObjectIndex.ManufacturerStatusRegister,
			0, true, ManufacturerStatusRegisterDisplayName );

		// Setting the according bit to 1 will start a capture process (Index 0x2001, [sub-index] 00)
		private static readonly CanIndex CaptureTriggerRegisterIndex = new CanIndex( 0x2001,
			0, true, CaptureTriggerRegisterDisplayName );

		// Returns the current status of the value capture process (Index 0x2002, [sub-index] 01)
		private static readonly CanIndex SramCaptureBufferStatusIndex = new CanIndex( 0x2002,
			0x01, false, SramCaptureBufferStatusDisplayName );

		// Returns the latest index in the capture buffer (Index 0x2002, [sub-index] 03)
		private static readonly CanIndex CaptureBufferIndexRegisterIndex = new CanIndex( 0x2002,
			0x03, false, CaptureBufferIndexRegisterDisplayName );

		// Returns the values of the position captured (Index 0x2002, [sub-index] 04)
		private static readonly CanIndex CaptureBufferIndex = new CanIndex( 0x2002,
			0x04, false, CaptureBufferDisplayName );

		// Including the configuration parameters and firmware reset command (Index 0x2100, [sub-index] 00)
		private static readonly CanIndex CanCoderControlRegisterIndex = new CanIndex( 0x2100,
			0, true, CanCoderControlRegisterDisplayName );

		// The step resolution in the which the encoder position is available (Index 0x2501, [sub-index] 00)
		private static readonly CanIndex EncoderMeasuringStepResolutionIndex = new CanIndex( 0x2501,
			0, true, EncoderMeasuringStepResolutionDisplayName );

		// Returns the absolute measuring value of encoder 1 (Index 0x6020, [sub-index] 01)
		private static readonly CanIndex Encoder1PositionRegisterIndex = new CanIndex( 0x6020,
			0x01, false, Encoder1PositionRegisterDisplayName );

		// Returns the absolute measuring value of encoder 2 (Index 0x6020, [sub-index] 02)
		private static readonly CanIndex Encoder2PositionRegisterIndex = new CanIndex( 0x6020,
			0x02, false, Encoder2PositionRegisterDisplayName );

		// Returns the speed of encoder 1 (Index 0x6030, [sub-index] 01)
		private static readonly CanIndex Encoder1VelocityRegisterIndex = new CanIndex( 0x6030,
			0x01, false, Encoder1VelocityRegisterDisplayName );

		// Returns the speed of encoder 2 (Index 0x6030, [sub-index] 02)
		private static readonly CanIndex Encoder2VelocityRegisterIndex = new CanIndex( 0x6030,
			0x02, false, Encoder2VelocityRegisterDisplayName );

		// Returns the operating time (Index 0x6508, [sub-index] 00)
		private static readonly CanIndex OperatingTimeRegisterIndex = new CanIndex( 0x6508,
			0, true, OperatingTimeRegisterDisplayName );

		// Sets the offset value of encoder 1; the measuring value of encoder 1 prior to the setting has to be within the scope of +/-1MM  (Index 0x6010, [sub-index] 01)
		private static readonly CanIndex Encoder1PresetValueIndex = new CanIndex( 0x6010,
			0x01, false, Encoder1PresetValueDisplayName );

		// Sets the offset value of encoder 2; the measuring value of encoder 2 prior to the setting has to be within the scope of +/-1MM  (Index 0x6010, [sub-index] 02)
		private static readonly CanIndex Encoder2PresetValueIndex = new CanIndex( 0x6010,
			0x02, false, Encoder2PresetValueDisplayName );

		private const ushort resetDMI = 0x0020 << 10;
		private const ushort resetHome = 0x0001 << 6;
		private const ushort resetBusy = 0x0001 << 0;

		private static readonly int[] EmptyCaptureBuffer = new int[0];

		private const int DefaultResetDelayTime = 50;
		private const int DefaultResetLoopCount = 10;

		private const double Wavelength = 6.32992e-07;
		private const int CountPerWave = 512;
		private const double ScaleFactor = 2;
		#endregion
		#region fields

		private bool bufferReady = false;
		private int[] captureBuffer = null;
		private CanCoderCaptureBufferStatus bufferStatus = 0;

		private CanCoderStatusRegister manufacturerStatus = new CanCoderStatusRegister( 0 );

		private double measuringStepRes = 0.0;

		private int encoder1Position = 0;
		private int encoder2Position = 0;

		private int encoder1Velocity = 0;
		private int encoder2Velocity = 0;

		private int captureBufferIndex = 0;

		private bool captureBufferIndexPdoMapped = false;
		private bool bufferStatusPdoMapped = false;
		private bool encoder1PositionPdoMapped = false;
		private bool encoder2PositionPdoMapped = false;
		private bool encoder1VelocityPdoMapped = false;
		private bool encoder2VelocityPdoMapped = false;

		#endregion												

		#region constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dev"></param>
		[CLSCompliant( false )]
		public CanCoder( IDS301Device dev )
			: base( dev ) {
		}

		#endregion
		#region ICanCoderDevice Members

		/// <summary>
		/// Indicates whether or not the capture buffer is full and ready
		/// to be read.
		/// </summary>
		public bool IsBufferReady {
			get { return bufferReady; }
		}

		/// <summary>
		/// Gets the size of the capture buffer, i.e. the number of position values in the buffer.
		/// </summary>
		public int CaptureBufferSize {
			get {
				// make sure the captureBufferIndex is up-to-date
				if( !captureBufferIndexPdoMapped ) {
					OnCaptureBufferIndexChanged( new Int32ValueEventArgs( GetBufferIndex() ) );
				}
				return captureBufferIndex;
			}
		}

		/// <summary>
		/// Get the capture buffer, where each value captured was sent from an encoder and is signed.  
		/// </summary>
		public int[] CaptureBuffer {
			get {
				// Update the capture buffer if a capture buffer status not periodically captured:
				//   If the buffer is updated when the buffer status event receieved and then the buffer
				//     is not valid until the status event is processed, if the capture buffer status
				//     is being sent out using events.  The Capture Buffer Ready event asnc needs to be looked at.
				if( !bufferStatusPdoMapped ) {
					UpdateCaptureBufferAndStatus();
				}

				if( IsBufferReady ) {
					return captureBuffer;
				} else {
					return EmptyCaptureBuffer;
				}
			}
		}

		/// <summary>
		/// Gets the status of the capture functionality of the CANCoder.
		/// </summary>
		public CanCoderCaptureBufferStatus CaptureBufferStatus {
			get {
				// Update the capture buffer status if not periodically captured:
				if( !bufferStatusPdoMapped ) {
					UpdateCaptureBufferAndStatus();
				}

				return bufferStatus;
			}
		}


		/// <summary>
		/// Gets the status flags of the CANCoder.
		/// </summary>
		public CanCoderStatusRegister StatusWord {
			get { return manufacturerStatus; }
		}

		/// <summary>
		/// Gets the step resolution of the encoder 
		/// The step resolution in the which the encoder position is available
		/// </summary>
		public double MeasuringStepResolution {
			get { return measuringStepRes; }
		}

		/// <summary>
		/// Gets absolute encoder 1 measuring value.
		/// </summary>
		public int Encoder1Position {
			get {
				// Update the position of Encoder 1 if not periodically captured:
				if( !encoder1PositionPdoMapped ) {
					OnEncoder1PositionChanged( new Int32ValueEventArgs( GetEncoder1Position() ) );
				}
				return encoder1Position;
			}
		}

		/// <summary>
		/// Gets absolute encoder 2 measuring value.
		/// </summary>
		public int Encoder2Position {
			get {
				// Update the position of Encoder 2 if not periodically captured:
				if( !encoder2PositionPdoMapped ) {
					OnEncoder2PositionChanged( new Int32ValueEventArgs( GetEncoder2Position() ) );
				}
				return encoder2Position;
			}
		}

		/// <summary>
		/// Gets the Encoder 1 velocity.
		/// </summary>
		public int Encoder1Velocity {
			get {
				// Update the velocity of Encoder 1 if not periodically captured:
				if( !encoder1VelocityPdoMapped ) {
					OnEncoder1VelocityChanged( new Int32ValueEventArgs( GetEncoder1Velocity() ) );
				}
				return encoder1Velocity;
			}
		}

		/// <summary>
		/// Gets the Encoder 2 velocity.
		/// </summary>
		public int Encoder2Velocity {
			get {
				// Update the velocity of Encoder 2 if not periodically captured:
				if( !encoder2VelocityPdoMapped ) {
					OnEncoder2VelocityChanged( new Int32ValueEventArgs( GetEncoder2Velocity() ) );
				}
				return encoder2Velocity;
			}
		}

		/// <summary>
		/// Gets the operating time.
		/// </summary>
		[CLSCompliant( false )]
		public uint OperatingTime {
			get {
				return GetDeviceDictionaryUInt32( OperatingTimeRegisterIndex );
			}
		}

		[CLSCompliant( false )]
		public uint Encoder1PresetValue {
			get {
				return GetDeviceDictionaryUInt32( Encoder1PresetValueIndex );
			}
			set {
				try {
					SetDeviceDictionaryValue( Encoder1PresetValueIndex, value );
				} catch( Exception ex ) {
					log.ErrorFormat( "Error setting Encoder1PresetValue={0}\n{1}",
						value, ExceptionFormatter.FormatDescription( ex ) );
					throw;
				}
			}
		}

		[CLSCompliant( false )]
		public uint Encoder2PresetValue {
			get {
				return GetDeviceDictionaryUInt32( Encoder2PresetValueIndex );
			}
			set {
				SetDeviceDictionaryValue( Encoder2PresetValueIndex, value );
			}
		}

		protected override void InitializeImplementation() {
			// Initialize the base class.
			base.InitializeImplementation();

			// Initialize the transmit pdo processing:
			InitializeTransmitPdoProcessing();

			// Make the Current State Correct 
			MakeDeviceStateCurrent();

			// Set the node state now.
			SetHardwareDeviceState( HardwareDeviceState.Initialized );
		}

		/// <summary>
		/// Initializes the transmit Pdo processing.
		/// </summary>
		protected virtual void InitializeTransmitPdoProcessing() {
			// clear the list:
			InnerTransmitPdoDataProcessors.Clear();

			// go through the transmit Pdos and add those that we need to monitor:
			foreach( PdoMap curPdoMap in Dictionary.TransmitPdoMaps ) {
				PdoDataProcessor curDataProcessor = null;
				if( curPdoMap.IsEnabled ) {
					PdoVarObjectCollection mappedPdoVarObjects = curPdoMap.PdoVarObjects;

					foreach( PdoVarObject mappedObject in mappedPdoVarObjects ) {
						if( ManufacturerStatusRegisterIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiveManufacturerStatus ) );
						} else if( SramCaptureBufferStatusIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiverCaptureBufferStatus ) );
						} else if( EncoderMeasuringStepResolutionIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiveEncoderMeasuringStepResolution ) );
						} else if( Encoder1PositionRegisterIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiveEncoder1Position ) );
						} else if( Encoder2PositionRegisterIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiveEncoder2Position ) );
						} else if( Encoder1VelocityRegisterIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiveEncoder1Velocity ) );
						} else if( Encoder2VelocityRegisterIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiveEncoder2Velocity ) );
						} else if( CaptureBufferIndexRegisterIndex.MatchesIndex( mappedObject.MappedObject.Index, mappedObject.MappedObject.SubIndex ) ) {
							curDataProcessor = new PdoDataProcessor( mappedObject, new EventHandler<DataProcessorEventArgs>( OnReceiveCaptureBufferIndex ) );
						}

						// Add the data protocessor if one was created and not already in the collection.
						if( curDataProcessor != null && !InnerTransmitPdoDataProcessors.Contains( curDataProcessor ) ) {
							InnerTransmitPdoDataProcessors.Add( curDataProcessor );
						}
						curDataProcessor = null;
					}
				}
			}
		}

		/// <summary>
		/// Test the SDO communication:
		/// </summary>
		protected override void VerifyDeviceConfiguration() {
			VerifyCommunicationVarObject( ManufacturerStatusRegisterIndex );
			VerifyCommunicationVarObject( CaptureTriggerRegisterIndex );
			VerifyCommunicationVarObject( SramCaptureBufferStatusIndex );
			VerifyCommunicationVarObject( CaptureBufferIndexRegisterIndex );
			VerifyCommunicationVarObject( CaptureBufferIndex );
			VerifyCommunicationVarObject( CanCoderControlRegisterIndex );
			VerifyCommunicationVarObject( EncoderMeasuringStepResolutionIndex );
			VerifyCommunicationVarObject( Encoder1PositionRegisterIndex );
			VerifyCommunicationVarObject( Encoder2PositionRegisterIndex );
			VerifyCommunicationVarObject( Encoder1VelocityRegisterIndex );
			VerifyCommunicationVarObject( Encoder2VelocityRegisterIndex );
			VerifyCommunicationVarObject( OperatingTimeRegisterIndex );
			VerifyCommunicationVarObject( Encoder1PresetValueIndex );
			VerifyCommunicationVarObject( Encoder2PresetValueIndex );
		}

		/// <summary>
		/// This method will make the device state current by getting all the information 
		/// that has not been received in a while or no information received.
		/// 
		/// Since the instrument is running in a asynchronous mode there could be concerns 
		/// about missed device notiifcations or node state drifting from the current state
		/// of the node.
		/// 
		/// This method forces an updated on the state of the node.  Typically this method
		/// is called after the nodes reset to get the state information.
		/// </summary>
		public override void MakeDeviceStateCurrent() {
			if( log.IsDebugEnabled ) {
				log.Debug( "ID: " + NodeId.ToString( "X" ) + " MakeDeviceStateCurrent" );
			}

			ReadCaptureBuffer();

			ClearAllDataProcessorSignals();

			// Request all these PDOs one more time to ensure they are up to date
			// in case any PDO update event was lost.
			RequestAllTransmitPDOs();

			// Update the status of the Manufacturer Status if it is not periodically send as a PDO update.
			ushort index = ManufacturerStatusRegisterIndex.Index;
			byte subindex = ManufacturerStatusRegisterIndex.SubIndex;
			if( !Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex ) ) {
				OnManufacturerStatusWordChanged( new CanCoderStatusRegisterChangedEventArgs( GetManufacturersStatusRegister() ) );
			}

			// Update the status of the buffer status if it is not periodically send as a PDO update.
			index = SramCaptureBufferStatusIndex.Index;
			subindex = SramCaptureBufferStatusIndex.SubIndex;
			bufferStatusPdoMapped = Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex );
			if( !bufferStatusPdoMapped ) {
				OnCaptureBufferStatusChanged( new CanCoderCaptureBufferStatusChangedEventArgs( GetBufferStatus() ) );
			}

			// Update the encoder step resolution if it is not periodically send as a PDO update.
			index = EncoderMeasuringStepResolutionIndex.Index;
			subindex = EncoderMeasuringStepResolutionIndex.SubIndex;
			if( !Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex ) ) {
				OnEncoderMeasuringStepResolutionChanged( new DoubleValueEventArgs( GetMeasuringStepResolution() ) );
			}

			// Update the position of Encoder 1 if it is not periodically send as a PDO update.
			index = Encoder1PositionRegisterIndex.Index;
			subindex = Encoder1PositionRegisterIndex.SubIndex;
			encoder1PositionPdoMapped = Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex );
			if( !encoder1PositionPdoMapped ) {
				OnEncoder1PositionChanged( new Int32ValueEventArgs( GetEncoder1Position() ) );
			}

			// Update the position of Encoder 2 if it is not periodically send as a PDO update.
			index = Encoder2PositionRegisterIndex.Index;
			subindex = Encoder2PositionRegisterIndex.SubIndex;
			encoder2PositionPdoMapped = Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex );
			if( !encoder2PositionPdoMapped ) {
				OnEncoder2PositionChanged( new Int32ValueEventArgs( GetEncoder2Position() ) );
			}

			// Update the velocity of Encoder 1 if it is not periodically send as a PDO update.
			index = Encoder1VelocityRegisterIndex.Index;
			subindex = Encoder1VelocityRegisterIndex.SubIndex;
			encoder1VelocityPdoMapped = Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex );
			if( !encoder1VelocityPdoMapped ) {
				OnEncoder1VelocityChanged( new Int32ValueEventArgs( GetEncoder1Velocity() ) );
			}

			// Update the velocity of Encoder 2 if it is not periodically send as a PDO update.
			index = Encoder2VelocityRegisterIndex.Index;
			subindex = Encoder2VelocityRegisterIndex.SubIndex;
			encoder2VelocityPdoMapped = Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex );
			if( !encoder2VelocityPdoMapped ) {
				OnEncoder2VelocityChanged( new Int32ValueEventArgs( GetEncoder2Velocity() ) );
			}

			// Update the capture buffer index if it is not periodically send as a PDO update.
			index = CaptureBufferIndexRegisterIndex.Index;
			subindex = CaptureBufferIndexRegisterIndex.SubIndex;
			captureBufferIndexPdoMapped = Dictionary.IsPdoMapped( PdoType.Transmission, index, subindex );
			if( !captureBufferIndexPdoMapped ) {
				OnCaptureBufferIndexChanged( new Int32ValueEventArgs( GetBufferIndex() ) );
			}

			// Wait for all the status we have request processed before returning.
			bool allPdosProcessed = WaitAllPdoDataProcessed( 1000 );
			if( !allPdosProcessed ) {
				throw new ApplicationException( "CanCoder unable to update status." );
			}
		}

		protected override void RegisterPdoEvents() {
			RegisterTrasmitPdos();
		}

		private void RegisterTrasmitPdos() {
			// register all the transmit vars objects with the data framework:
			foreach( PdoMap curPdoMap in Dictionary.TransmitPdoMaps ) {
				if( curPdoMap.IsEnabled ) {
					RegisterPdoWithDataProcessorFramework( new Pdo( curPdoMap.CobId, 0 ) );
				}
			}
		}

		private void OnReceiveManufacturerStatus( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiveManufacturerStatus", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnManufacturerStatusWordChanged( new CanCoderStatusRegisterChangedEventArgs( BitConverter.ToUInt32( data, 0 ) ) );
			}
		}

		/// <summary>
		/// Raises the CanCoderStatusRegisterChanged event.
		/// </summary>
		protected virtual void OnManufacturerStatusWordChanged( CanCoderStatusRegisterChangedEventArgs e ) {
			if( manufacturerStatus != e.StatusWord ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnManufacturerStatusWordChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), manufacturerStatus.StatusWord.ToString( "X" ),
					e.StatusWord.StatusWord.ToString( "X" ) );
					log.Debug( message );
				}
				manufacturerStatus = e.StatusWord;
				if( CanCoderStatusRegisterChanged != null ) {
					CanCoderStatusRegisterChanged( this, e );
				}
			}
		}

		private void OnReceiverCaptureBufferStatus( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiverCaptureBufferStatus", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnCaptureBufferStatusChanged( new CanCoderCaptureBufferStatusChangedEventArgs( (CanCoderCaptureBufferStatus)data[0] ) );
			}
		}

		/// <summary>
		/// Raises the CanCoderCaptureBufferStatusChanged event.
		/// </summary>
		protected virtual void OnCaptureBufferStatusChanged( CanCoderCaptureBufferStatusChangedEventArgs e ) {
			if( bufferStatus != e.Status ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnCaptureBufferStatusChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), bufferStatus, e.Status );
					log.Debug( message );
				}

				// if the bufferStatus used to be in process and now it is idle then read
				// the capture buffer.
				if( ( bufferStatus == CanCoderCaptureBufferStatus.Triggered )
					&& ( e.Status == CanCoderCaptureBufferStatus.Idle ) ) {
					ReadCaptureBuffer();
				}

				bufferStatus = e.Status;
				if( CanCoderCaptureBufferStatusChanged != null ) {
					CanCoderCaptureBufferStatusChanged( this, e );
				}
			}
		}

		private void OnReceiveCaptureBufferIndex( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiveCaptureBufferIndex", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnCaptureBufferIndexChanged( new Int32ValueEventArgs( Convert.ToInt32( BitConverter.ToUInt32( data, 0 ) ) ) );
			}
		}

		/// <summary>
		/// Raises the OnCaptureBufferIndexChanged event.
		/// </summary>
		protected virtual void OnCaptureBufferIndexChanged( Int32ValueEventArgs e ) {
			if( captureBufferIndex != e.Value ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnCaptureBufferIndexChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), captureBufferIndex, e.Value );
					log.Debug( message );
				}
				captureBufferIndex = e.Value;
				if( CaptureBufferIndexChanged != null ) {
					CaptureBufferIndexChanged( this, e );
				}
			}
		}

		private void OnReceiveEncoderMeasuringStepResolution( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiveEncoderMeasuringStepResolution", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnEncoderMeasuringStepResolutionChanged( new DoubleValueEventArgs( Convert.ToDouble( BitConverter.ToSingle( data, 0 ) ) ) );
			}
		}

		/// <summary>
		/// Raises the OnMeasuringStepResolutionChanged event.
		/// </summary>
		protected virtual void OnEncoderMeasuringStepResolutionChanged( DoubleValueEventArgs e ) {
			if( measuringStepRes != e.Value ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnEncoderMeasuringStepResolutionChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), measuringStepRes, e.Value );
					log.Debug( message );
				}
				measuringStepRes = e.Value;
				if( MeasuringStepResolutionChanged != null ) {
					MeasuringStepResolutionChanged( this, e );
				}
			}
		}

		private void OnReceiveEncoder1Position( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiveEncoder1Position", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnEncoder1PositionChanged( new Int32ValueEventArgs( BitConverter.ToInt32( data, 0 ) ) );
			}
		}

		/// <summary>
		/// Raises the OnEncoder1PositionChanged event.
		/// </summary>
		protected virtual void OnEncoder1PositionChanged( Int32ValueEventArgs e ) {
			if( encoder1Position != e.Value ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnEncoder1PositionChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), encoder1Position, e.Value );
					log.Debug( message );
				}
				encoder1Position = e.Value;
				if( Encoder1PositionChanged != null ) {
					Encoder1PositionChanged( this, e );
				}
			}
		}

		private void OnReceiveEncoder2Position( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiveEncoder2Position", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnEncoder2PositionChanged( new Int32ValueEventArgs( BitConverter.ToInt32( data, 0 ) ) );
			}
		}

		/// <summary>
		/// Raises the OnEncoder2PositionChanged event.
		/// </summary>
		protected virtual void OnEncoder2PositionChanged( Int32ValueEventArgs e ) {
			if( encoder2Position != e.Value ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnEncoder2PositionChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), encoder2Position, e.Value );
					log.Debug( message );
				}
				encoder2Position = e.Value;
				if( Encoder2PositionChanged != null ) {
					Encoder2PositionChanged( this, e );
				}
			}
		}

		private void OnReceiveEncoder1Velocity( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiveEncoder1Velocity", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnEncoder1VelocityChanged( new Int32ValueEventArgs( Convert.ToInt32( BitConverter.ToInt16( data, 0 ) ) ) );
			}
		}

		/// <summary>
		/// Raises the OnEncoder1VelocityChanged event.
		/// </summary>
		protected virtual void OnEncoder1VelocityChanged( Int32ValueEventArgs e ) {
			if( encoder1Velocity != e.Value ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnEncoder1VelocityChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), encoder1Velocity, e.Value );
					log.Debug( message );
				}
				encoder1Velocity = e.Value;
				if( Encoder1VelocityChanged != null ) {
					Encoder1VelocityChanged( this, e );
				}
			}
		}

		private void OnReceiveEncoder2Velocity( object sender, DataProcessorEventArgs e ) {
			if( log.IsDebugEnabled ) {
				string message = String.Format( "ID:{0} OnReceiveEncoder2Velocity", NodeId.ToString( "X" ) );
				log.Debug( message );
			}
			byte[] data = PdoDataProcessor.ExtractDataFromPdo( e.Object, e.Data );
			if( data != null ) {
				OnEncoder2VelocityChanged( new Int32ValueEventArgs( Convert.ToInt32( BitConverter.ToInt16( data, 0 ) ) ) );
			}
		}

		/// <summary>
		/// Raises the OnEncoder2VelocityChanged event.
		/// </summary>
		protected virtual void OnEncoder2VelocityChanged( Int32ValueEventArgs e ) {
			if( encoder2Velocity != e.Value ) {
				if( log.IsDebugEnabled ) {
					string message = String.Format( "ID:{0} OnEncoder2VelocityChanged - current: {1}, new: {2}",
					NodeId.ToString( "X" ), encoder2Velocity, e.Value );
					log.Debug( message );
				}
				encoder2Velocity = e.Value;
				if( Encoder2VelocityChanged != null ) {
					Encoder2VelocityChanged( this, e );
				}
			}
		}
		protected override void RegisterCanEmcyEvents() {
			// Nothing EMCY yet registered
			return;
		}
		#endregion
		#region methods

		/// <summary>
		/// Reset the Device Management Interface
		/// </summary>
		public void ResetDmi() {
			ResetDmi( DefaultResetDelayTime, DefaultResetLoopCount );
		}

		/// <summary>
		/// Toggle Reset to Trigger Activation of Device Management Interface
		/// </summary>
		public void ResetDmi( int delayTime, int loopCount ) {
			// Validate that the delayTime is not negative.
			if( delayTime < 0 ) {
				throw new ArgumentException( "Must be greater than or equal to zero", "delayTime" );
			}

			// Set and reset the register.
			if( log.IsTraceEnabled ) {
				log.TraceFormat( "Writing 0x{0:X4} to [{1:X4}, {2:X2}]", resetDMI,
					CanCoderControlRegisterIndex.Index, CanCoderControlRegisterIndex.SubIndex );
			}
			SetDeviceDictionaryValue( CanCoderControlRegisterIndex, resetDMI ); // Reset the DMI

			// Wait for the reset to complete:
			for( int i = 0; i < loopCount; ++i ) {
				Thread.Sleep( delayTime ); // Wait specified amount of time.
				ushort val = GetDeviceDictionaryUInt16( CanCoderControlRegisterIndex );
				if( log.IsTraceEnabled ) {
					log.TraceFormat( "Read 0x{0:X4} from [{1:X4}, {2:X2}]", val,
						CanCoderControlRegisterIndex.Index, CanCoderControlRegisterIndex.SubIndex );
				}
				// When the busy bit read back from register is not 0, try again.
				if( ( val & resetBusy ) == 0 ) {
					return;
				}

			}
			// A timeout occured, we failed to cause the reset:
			if( loopCount > 0 ) {
				throw new System.ApplicationException( "CanCoder reset did not complete in specified time" );
			}
		}

		[CLSCompliant( false )]
		public void SetCaptureTrigger( ushort trigger ) {
			SetDeviceDictionaryValue( CaptureTriggerRegisterIndex, trigger );
		}

		public void ResetHomeRequired() {
			if( log.IsDebugEnabled ) {
				log.DebugFormat( "Writing 0x{0:X4} to [{1:X4}, {2:X2}]", resetHome,
					CanCoderControlRegisterIndex.Index, CanCoderControlRegisterIndex.SubIndex );
			}
			SetDeviceDictionaryValue( CanCoderControlRegisterIndex, resetHome );	// reset error flag
		}

		/// <summary>
		/// Read the capture buffer status.
		/// </summary>
		private CanCoderCaptureBufferStatus GetBufferStatus() {
			return (CanCoderCaptureBufferStatus)GetDeviceDictionaryByte( SramCaptureBufferStatusIndex );
		}

		private static void SwapBytes( byte[] array, int index, int length ) {
			for( int low = index, high = index + length - 1; low < high; low++, high-- ) {
				byte temp = array[ low ];
				array[ low ] = array[ high ];
				array[ high ] = temp;
			}
		}

		private void ReadCaptureBuffer() {
			bufferReady = false;
			int bufferSize = GetBufferIndex();
			captureBuffer = new int[ bufferSize ];
			if( bufferSize > 0 ) {
				int readSize = bufferSize * 4;
				Sdo sdo = SdoRead( CaptureBufferIndex.Index, CaptureBufferIndex.SubIndex, readSize );
				int j = 0;
				for( int i = 0; i < sdo.Data.Length; i += 4 ) {
					SwapBytes( sdo.Data, i, 4 );
					captureBuffer[ j ] = BitConverter.ToInt32( sdo.Data, i );
					j++;
				}
			}
			bufferReady = true;
			if( CaptureBufferReady != null ) {
				CaptureBufferReady( this, new EventArgs() );
			}
		}

		/// <summary>
		/// Read the latest index in the capture buffer.
		/// </summary>
		/// <returns></returns>
		private int GetBufferIndex() {
			return Convert.ToInt32( GetDeviceDictionaryUInt32( CaptureBufferIndexRegisterIndex ) );
		}

		/// <summary>
		/// Read the manufacturer's status.
		/// </summary>
		private uint GetManufacturersStatusRegister() {
			return GetDeviceDictionaryUInt32( ManufacturerStatusRegisterIndex );
		}

		/// <summary>
		/// Read the measuring step resolution.
		/// </summary>
		private double GetMeasuringStepResolution() {
			return Convert.ToDouble( GetDeviceDictionarySingle( EncoderMeasuringStepResolutionIndex ) );
		}

		/// <summary>
		/// Read the position of encoder 1.
		/// </summary>
		private int GetEncoder1Position() {
			return GetDeviceDictionaryInt32( Encoder1PositionRegisterIndex );
		}

		/// <summary>
		/// Read the position of encoder 2.
		/// </summary>
		private int GetEncoder2Position() {
			return GetDeviceDictionaryInt32( Encoder2PositionRegisterIndex );
		}

		/// <summary>
		/// Read the velocity of encoder 1.
		/// </summary>
		private int GetEncoder1Velocity() {
			return Convert.ToInt32( GetDeviceDictionaryInt16( Encoder1VelocityRegisterIndex ) );
		}

		/// <summary>
		/// Read the velocity of encoder 2.
		/// </summary>
		private int GetEncoder2Velocity() {
			return Convert.ToInt32( GetDeviceDictionaryInt16( Encoder2VelocityRegisterIndex ) );
		}

		// Update the capture buffer if: buffer status not periodically captured,and 
		//   If the buffer is updated when the buffer status event receieved and then the buffer
		//     is not valid until the status event is processed, if the capture buffer status
		//     is being sent out using events.  The Capture Buffer Ready event asnc needs to be looked at.
		private void UpdateCaptureBufferAndStatus() {
			bool oldBufferTriggeredState = ( bufferStatus == CanCoderCaptureBufferStatus.Triggered );

			// Get the buffer status and raise the event it not already received
			// by the event driven process.
			OnCaptureBufferStatusChanged( new CanCoderCaptureBufferStatusChangedEventArgs( GetBufferStatus() ) );

			bool bufferStatusIdle = ( bufferStatus == CanCoderCaptureBufferStatus.Idle );

			if( bufferStatusIdle && !oldBufferTriggeredState ) {
				ReadCaptureBuffer();
			}
		}

		public double GetPosition( int encoderChannel, double indexOfAir ) {
			double pos;
			switch( encoderChannel ) {
				case 1:
					pos = Encoder1Position;
					break;
				case 2:
					pos = Encoder2Position;
					break;
				default:
					return Double.NaN;
			}
			double wl = Wavelength / indexOfAir;
			pos = ScaleFactor * wl * pos / CountPerWave;	// in m
			pos *= 1000.0;	// in mm
			return pos;
		}

		#endregion
		#region events

		public event EventHandler<EventArgs> CaptureBufferReady;
		public event EventHandler<CanCoderCaptureBufferStatusChangedEventArgs> CanCoderCaptureBufferStatusChanged;
		public event EventHandler<CanCoderStatusRegisterChangedEventArgs> CanCoderStatusRegisterChanged;
		public event EventHandler<Int32ValueEventArgs> CaptureBufferIndexChanged;
		public event EventHandler<DoubleValueEventArgs> MeasuringStepResolutionChanged;
		public event EventHandler<Int32ValueEventArgs> Encoder1PositionChanged;
		public event EventHandler<Int32ValueEventArgs> Encoder2PositionChanged;
		public event EventHandler<Int32ValueEventArgs> Encoder1VelocityChanged;
		public event EventHandler<Int32ValueEventArgs> Encoder2VelocityChanged;

		#endregion
	}
}
