namespace Ellalin.Metrology.Can.Network.Virtual
{
    using System;
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Can.DS301;
    using System.Threading;

    /// <summary>
    /// This node mimics a ZoomTurret device
    /// </summary>
    class NodeSimulatorDTZoomTurret : INodeSimulator
    {
        /// <summary>
        /// Turret takes 250 ms to switch tubes.
        /// </summary>
        private const int DefaultMoveTime = 250;

        /// <summary>
        /// Turret REQUIRES the default node ID.
        /// </summary>
        private const int DefaultNodeId = 0x3F;

        /// <summary>
        /// Turret is homed to position 7.
        /// </summary>
        private const int InitialPosition = 0x07;

        #region Fields

        // Name of the desired position register for the device.
        private const String dtZoomTurretDesiredPostionDisplayName = "Zoom Turret Set Position";

        // Name of the actual position register for the device.
        private const String dtZoomTurretActualPositionDisplayName = "Zoom Turret Actual Position";

        // Name of the position table (lists the order of the tubes in the turret) for the device.
        private const String dtZoomTubePositionTableDisplayName = "Zoom Tube Position Table";

        // Zoom Tube Position Table Value
        // Size 3
        // tubeId (0-14),position(0-16),empty?(true,false)
        // Position: 0 = start position 7 = Empty1, 11 = Empty2, 15 = Empty3
        private static CanIndex CanIndexZoomTubePositionTable;

        // the target position you want the turret spinner to move to
        private static CanIndex CanIndexTurretDesiredPostion;

        // the actual position that the turret spinner is in
        private static CanIndex CanIndexTurretActualPosition;

        // The virtual interface the simulator writes to.
        private VirtualCanInterface canInterface;

        // The node id of the simulated device.
        private byte deviceNodeId;

        // The configuration of the simulated device.
        private DeviceConfiguration deviceConfiguration;

        // The position the turret is currently in.
        private int currentPosition;

        // The position the turret is moving to.
        private int targetPosition;

        // Timer that completes a move.
        private Timer moveTimer;

        // Synchronizes moves.
        private object syncObject = new object();
        #endregion

        #region Constructors
        public NodeSimulatorDTZoomTurret()
        {
            this.deviceNodeId = DefaultNodeId;

            // Create a timer
            moveTimer = new Timer( ExecuteMoveCommand, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite );
        }
        #endregion
        #region Static methods

        static NodeSimulatorDTZoomTurret()
        {
            CanIndexTurretDesiredPostion = new CanIndex( 0x2010, 0, true, dtZoomTurretDesiredPostionDisplayName );
            CanIndexZoomTubePositionTable = new CanIndex( 0x2015, 0, true, dtZoomTubePositionTableDisplayName );
            CanIndexTurretActualPosition = new CanIndex( 0x2012, 0, true, dtZoomTurretActualPositionDisplayName );
            CanIndexZoomTubePositionTable = new CanIndex( 0x2015, 0, true, dtZoomTubePositionTableDisplayName );
        }

        #endregion

        #region INodeSimulator Members

        public byte NodeId
        {
            get
            {
                return this.deviceNodeId;
            }
            set
            {
                this.deviceNodeId = value;
            }
        }

        /// <summary>
        /// Simulate a read of the turrets zoom table position.
        /// </summary>
        /// <param name="sdo">The sdo that receives the table.</param>
        static private void ReadPositionTable( Sdo sdo )
        {
            // No entry is at position 7 (Empty1), 11 (Empty2), or 15 (Empty3)
            sdo.Data = new byte[6];
            sdo.Data[0] = 7;
            sdo.Data[1] = 11;
            sdo.Data[2] = 15;
            sdo.Data[3] = 0;
            sdo.Data[4] = 0;
            sdo.Data[5] = 0;
            sdo.Result = new SdoResult( 6, SdoAbortCode.None );
        }

        /// <summary>
        /// Write the current position to the CAN network.
        /// </summary>
        /// <param name="position">The new position.</param>
        private void WriteActualPosition( int position )
        {
            Sdo sdo = new Sdo( this.NodeId, CanIndexTurretActualPosition.Index, CanIndexTurretActualPosition.SubIndex, 1 );
            sdo.Data = new byte[1] { ( byte ) position };

            this.canInterface.SdoWrite( sdo );
        }

        /// <summary>
        /// Starts a move to the requested position.
        /// </summary>
        /// <param name="position">The position to move to.</param>
        private void StartMove( int position )
        {
            lock ( this.syncObject )
            {
                // don't move if no move requested
                if ( this.currentPosition != position )
                {
                    this.targetPosition = position;
                    this.moveTimer.Change( DefaultMoveTime, Timeout.Infinite );
                }
            }
        }

        /// <summary>
        /// Completes the move.
        /// </summary>
        private void CompleteMove()
        {
            lock ( this.syncObject )
            {
                this.moveTimer.Change( Timeout.Infinite, Timeout.Infinite );
                this.WriteActualPosition( this.targetPosition );
                this.currentPosition = this.targetPosition;
            }
        }

        /// <summary>
        /// Call back upon complete move.
        /// </summary>
        /// <param name="state">Unused timer state.</param>
        private void ExecuteMoveCommand( object state )
        {
            this.CompleteMove();
        }

        /// <summary>
        /// Starts up the simulator with the needed values.
        /// </summary>
        public void VirtualInterfaceInitialized( VirtualCanInterface vci, DeviceConfiguration configuration )
        {
            // Set the local copy of the interface.
            this.canInterface = vci;

            // Set the local copy of the configuration
            this.deviceConfiguration = configuration;

            // Start out homed to turret 7
            this.currentPosition = InitialPosition;

            // Write the initial position
            this.WriteActualPosition( this.currentPosition );
        }

        /// <summary>
        /// Writes to the simulator SDO.
        /// </summary>
        /// <param name="sdo">The sdo.</param>
        public void SdoWrite( Sdo sdo )
        {
            CanIndex canIndex = new CanIndex( ( ushort ) sdo.Index, ( byte ) sdo.SubIndex, true, string.Empty );

            // if the index and subindex match the desired position and the turret isn't already
            // there
            if ( ( canIndex == CanIndexTurretDesiredPostion ) && ( this.currentPosition != sdo.Data[0] ) )
            {
                // start a move
                this.StartMove( sdo.Data[0] );
            }
        }

        /// <summary>
        /// Reads from a simulator SDO.
        /// </summary>
        /// <param name="sdo">The sdo.</param>
        public void SdoRead( Sdo sdo )
        {
            CanIndex canIndex = new CanIndex( ( ushort ) sdo.Index, ( byte ) sdo.SubIndex, true, string.Empty );

            if ( canIndex == CanIndexZoomTubePositionTable )
            {
                // Read the position table
                ReadPositionTable( sdo );
            }
        }

        /// <summary>
        /// Starts a move when the PDO carries a desired position for this device.
        /// </summary>
        /// <param name="pdo">The transmitted pdo.</param>
        public void TransmitPdo( Pdo pdo )
        {
            foreach ( PdoMap map in this.deviceConfiguration.Dictionary.ReceivePdoMaps )
            {
                // if the map equals the cobIDs
                if ( map.CobId == pdo.CobId.Id )
                {
                    // loop over the objects in the PDO
                    foreach ( PdoVarObject var in map.PdoVarObjects )
                    {
                        // get the object id
                        CanIndex canIndex = new CanIndex( var.MappedObject.Index, var.MappedObject.SubIndex, true, string.Empty );

                        // if the object id is equal to the desired postion, start a move
                        if ( canIndex == NodeSimulatorDTZoomTurret.CanIndexTurretDesiredPostion )
                        {
                            byte[] data = PdoDataProcessor.ExtractDataFromPdo( var, pdo.Data );
                            this.StartMove( data[0] );

                            break;
                        }
                    }
                }
            }
        }

        public void EmergencyTransmitted( CanEmergencyMsg message )
        {
        }

        public void NmtCommand( int nodeId, DS301.NmtCommand state )
        {
        }

        #endregion

    }
}
