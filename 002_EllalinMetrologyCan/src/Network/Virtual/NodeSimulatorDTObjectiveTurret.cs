/*
 * Simulates an objective turret node on the virtual CAN interface. A desired position arriving by
 * SDO write or by receive PDO arms a one-shot timer, and when the timer fires the simulator adopts
 * the target and writes the actual position back through an SDO. currentPosition and
 * targetPosition are shared between the caller's thread and the timer thread, and moveLock guards
 * them. VirtualInterfaceInitialized must run before any move, since it supplies the interface and
 * configuration used for writes and PDO decoding and sets the starting position. SDO reads,
 * emergencies and NMT commands are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.ErrorHandling;


namespace Ellalin.Metrology.Can.Network.Virtual
{
    class NodeSimulatorDTObjectiveTurret : INodeSimulator
    {
        #region private member declarations

        /// <summary>
        /// Delay in milliseconds between accepting a new desired position and reporting it as the
        /// actual position.
        /// </summary>
        private const int DefaultMoveTime = 250; // in milliseconds
        private const int DefaultNodeId = 63;    // Node63 is the default node id for the turret.
        private const int InitialPosition = 1;   // the turret starts at position 1

        private VirtualCanInterface canInterface;
        private byte deviceNodeId;
        private const string dtObjTurretDesiredPostionDisplayName = "Objective Turret Set Position";
        private const string dtObjTurretActualPositionDisplayName = "Objective Turret Actual Position";
        private static CanIndex CanIndexTurretDesiredPosition;
        private static CanIndex CanIndexTurretActualPosition;

        private DeviceConfiguration deviceConfiguration;

        private int currentPosition;
        private int targetPosition;
        private Timer moveTimer;
        private readonly object moveLock = new object();

        #endregion private member declarations

        #region constructor

        public NodeSimulatorDTObjectiveTurret()
        {
            this.deviceNodeId = DefaultNodeId;
            // Created disabled, with both due time and period infinite; StartMove arms it.
            this.moveTimer = new Timer(ExecuteMoveCommand, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Built once for all instances, since every simulator compares incoming addresses against
        /// the same two objects.
        /// </summary>
        static NodeSimulatorDTObjectiveTurret()
        {
            CanIndexTurretDesiredPosition = new CanIndex(0x2000, 0x00, true, dtObjTurretDesiredPostionDisplayName);
            CanIndexTurretActualPosition  = new CanIndex(0x2002, 0x00, true, dtObjTurretActualPositionDisplayName);
        }

        #endregion constructor

        #region public member variables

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

        #endregion

        #region private methods

        // tell the instrument interface what the actual position is
        private void WriteActualPosition(int position)
        {
            // A one-byte SDO. The position is cast to byte, so only its low 8 bits are sent: 3
            // becomes 0x03 and 258 becomes 0x02.
            Sdo sdo = new Sdo(this.NodeId, CanIndexTurretActualPosition.Index, CanIndexTurretActualPosition.SubIndex, 1);
            sdo.Data = new Byte[] { (byte)position };
            canInterface.SdoWrite(sdo);
        }

        /// <summary>
        /// Requesting the current position does nothing. A new request while a move is pending
        /// replaces the target and restarts the delay.
        /// </summary>
        private void StartMove(int position)
        {
            lock (moveLock)
            {
                if (currentPosition != position)
                {
                    this.targetPosition = position;
                    // One-shot: the timer fires once after DefaultMoveTime, with no period.
                    moveTimer.Change(DefaultMoveTime, Timeout.Infinite); ;
                }
            }
        }

        /// <summary>
        /// Runs on the timer thread. Position state is updated under the lock, but the SDO write
        /// happens after the lock is released, so the interface call does not hold moveLock.
        /// </summary>
        private void CompleteMove()
        {
            int position;
            lock (moveLock)
            {
                // stop the move
                moveTimer.Change(Timeout.Infinite, Timeout.Infinite);
                position = this.targetPosition;
                // Apart from initialization, currentPosition changes only here, so until the timer
                // fires the simulator still reports the old position.
                currentPosition = position;
            }

            // update the actual position
            WriteActualPosition(position);
        }

        // called on background thread
        private void ExecuteMoveCommand(object state)
        {
            // complete the move
            CompleteMove();
        }

        #endregion private methods

        #region INodeSimulator implementation

        /// <summary>
        /// Reports the starting position 1 at once, so the instrument side has an actual position
        /// before any move.
        /// </summary>
        public void VirtualInterfaceInitialized(VirtualCanInterface vci, DeviceConfiguration configuration)
        {
            this.canInterface = vci;
            this.deviceConfiguration = configuration;
            this.currentPosition = InitialPosition;

            // report the initial position
            WriteActualPosition(this.currentPosition);
        }

        public void SdoWrite(Sdo sdo)
        {
            // if the request was for setting the desired position
            CanIndex desiredPosition = new CanIndex((ushort)sdo.Index, (byte)sdo.SubIndex, true, String.Empty);

            // Writes to any other object are accepted and ignored.
            if (desiredPosition == CanIndexTurretDesiredPosition)
            {
                // if it's a different position, execute the move.  Otherwise nothing to do
                if (this.currentPosition != sdo.Data[0])
                {
                    StartMove(sdo.Data[0]);
                }
            }
        }

        /// <summary>
        /// Reads are not simulated, and the SDO is left as given.
        /// </summary>
        public void SdoRead(Sdo sdo)
        {
            return;
        }

        /// <summary>
        /// Finds the receive PDO maps whose COB-ID matches the incoming PDO. For each mapped
        /// desired-position object, it extracts that object's bytes from the PDO data and uses the
        /// first byte as the new position.
        /// </summary>
        public void TransmitPdo(Pdo pdo)
        {
            // Throws NullReferenceException if called before VirtualInterfaceInitialized, because
            // deviceConfiguration is still null then.
            foreach (PdoMap map in this.deviceConfiguration.Dictionary.ReceivePdoMaps)
            {
                if (map.CobId == pdo.CobId.Id)
                {
                    foreach (PdoVarObject varObject in map.PdoVarObjects)
                    {
                        CanIndex mappedObject = new CanIndex(varObject.MappedObject.Index, varObject.MappedObject.SubIndex, true, String.Empty);
                        if (mappedObject == CanIndexTurretDesiredPosition)
                        {
                            byte[] data = PdoDataProcessor.ExtractDataFromPdo(varObject, pdo.Data);
                            StartMove(data[0]);
                        }
                    }
                }
            }
        }

        public void EmergencyTransmitted(CanEmergencyMsg message)
        {
        }

        public void NmtCommand(int nodeId, NmtCommand state)
        {
        }

        #endregion
    }
}
