using System;
using System.Collections.ObjectModel;
using System.Linq;

using Ellalin.Metrology.Can.DS301;

namespace Ellalin.Metrology.Can.Network
{
    /// <summary>
    /// Defines methods and event for using a interface that adheres to CANOpen protocol and can perform
    /// the read and write mechanisms needed to support Service Data Objects and EMERGENCY Notification Messages needed for
    /// operating devices.
    /// </summary>
    public interface ICanInterface
    {
        /// <summary>
        /// Initializes a connection to a bridge/driver. Address may be optional depending on implementation.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Establishes a connected to the CANOpen bus.
        /// </summary>
        void Connect(string address);

        /// <summary>
        /// Establishes a connection to the CANOpen bus, optionally disabling a check for
        /// first checking for an open connection.  Some networks require a reset or a restart
        /// before the machine will respond and we can't check the state.
        /// </summary>
        void Connect(string address, bool checkForOpenConnection);

        /// <summary>
        /// Disconnects from the CANOpen.
        /// </summary>
        /// <remarks>
        /// Because of bugs in the PCAN or TouCAN driver, we may need to issues multiple connection attempts
        /// to successful disconnect. This should be transparent to the caller.
        /// </remarks>
        void Disconnect();

        /// <summary>
        /// Enumerates the available bridges that are presently installed on this machine and can be opened.
        /// </summary>
        ReadOnlyCollection<string> EnumerateBridges();

        /// <summary>
        /// Enumerates the nodes that are visible from the current bridge.
        /// </summary>
        NodeSearchResult[] EnumerateNodes();

        /// <summary>
        /// Attempts to find a node by calling a EnumerateNodes.
        /// </summary>
        NodeSearchResult FindNode(byte nodeId);

        /// <summary>
        /// Queries the state of the node.
        /// </summary>
        NodeState GetNodeState(byte nodeId);

        /// <summary>
        /// Reads various remote SDOs. The value is in sdo.Data when the method finishes.
        /// </summary>
        void SdoRead(Sdo sdo);

        /// <summary>
        /// Writes various remote SDOs. The value in sdo.Data will be sent to the remote node.
        /// </summary>
        void SdoWrite(Sdo sdo);

        /// <summary>
        /// Returns a new PDO with all uninitialized values.
        /// </summary>
        Pdo GetPdo();

        /// <summary>
        /// Sends an RPDO Remote Request to request the TPDO with the specified ID from a remote node.
        /// </summary>
        void RequestPdo(Pdo pdo);

        /// <summary>
        /// Transmits a TPDO to the specified node. ID and Length of the PDO are mandatory; if Data is set, this data will be TXed.
        /// </summary>
        void TransmitPdo(Pdo pdo);

        /// <summary>
        /// Register the specified PDO on the local node.
        /// CAN IDs must be unique on the same device, so this device will respond to the exact same, unique values.
        /// After this call, the caller can use ReadPdo().
        /// </summary>
        void RegisterPdo(Pdo pdo);

        /// <summary>
        /// Registers a callback on the received PDO.
        /// </summary>
        void RegisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback);

        /// <summary>
        /// Unregisters a callback on received PDO.
        /// </summary>
        void UnregisterPdoEvent(Pdo pdo, EventHandler<PdoReceivedEventArgs> callback);

        /// <summary>
        /// Unregister all PDOs.
        /// NOTE: Registered PdoReceived events are *NOT* unregistered by this method.
        /// </summary>
        void UnregisterPdos();

        /// <summary>
        /// Sets a node state for a node.
        /// </summary>
        void SetNodeState(int nodeId, NmtCommand state);

        /// <summary>
        /// Registers an event handler on the Emergency stream for the supplied node.
        /// </summary>
        void RegisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback);

        /// <summary>
        /// Unregisters an event handler on the Emergency stream for the supplied node.
        /// </summary>
        void UnregisterCanEmcyEvent(byte nodeId, EventHandler<CanEmcyReceivedEventArgs> callback);

        /// <summary>
        /// Gets a value that indicates whether the caller has already 
        /// opened a service to the Can network.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Gets a value that indicates whether the bridge has already
        /// established a connection to the Can network.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Called every time a PDO is received. See also RegisterPdo.
        /// </summary>
        event EventHandler<PdoReceivedEventArgs> PdoReceived;

        /// <summary>
        /// Called every time a EMCY is received from a node.
        /// </summary>
        event EventHandler<CanEmcyReceivedEventArgs> CanEmcyReceived;
    }
}
