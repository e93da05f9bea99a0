using System.Linq;
using Ellalin.Metrology.Can.DS301;
using Ellalin.Metrology.Can.Configuration;

namespace Ellalin.Metrology.Can.Network.Virtual
{
    /// <summary>
    /// Defines members that allow a node to convey the state of the data and messages
    /// written to and read from the node.
    /// </summary>
    public interface INodeSimulator
    {
        /// <summary>
        /// Gets or sets the unique identifier of the node which is assigned by the Physical Cluster.
        /// </summary>
        byte NodeId { get; set; }

        /// <summary>
        /// Called to indicate that the virutal node should intialize it's local state, especially
        /// with regards to configuration settings.
        /// </summary>
        void VirtualInterfaceInitialized(VirtualCanInterface vci, DeviceConfiguration configuration);

        /// <summary>
        /// Called to indicate the virtual node has received an SDO to process.
        /// </summary>
        void SdoWrite(Sdo sdo);

        /// <summary>
        /// Called to indicate the virtual node has received an SDO read to process.
        /// </summary>
        void SdoRead(Sdo sdo);

        /// <summary>
        /// Called to indicate the virtual node has received an TPDO to process.
        /// </summary>
        void TransmitPdo(Pdo pdo);

        /// <summary>
        /// Messages sent to the bridge are just dumped into the Virtual NodeSimulator by calling
        /// this method.
        /// </summary>
        void EmergencyTransmitted(CanEmergencyMsg message);

        /// <summary>
        /// Called to indicate the virtual node has received an NmtCommand to process.
        /// </summary>
        void NmtCommand(int nodeId, NmtCommand state);
    }
}
