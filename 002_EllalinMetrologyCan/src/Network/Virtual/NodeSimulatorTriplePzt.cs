/*
 * Implements INodeSimulator with no behavior of its own. Every SDO, PDO, emergency and NMT call
 * returns without touching its argument or the network, and initialization keeps neither the
 * interface nor the configuration.
 */
namespace Ellalin.Metrology.Can.Network.Virtual
{
    using Ellalin.Metrology.Can.Configuration;
    using Ellalin.Metrology.Can.DS301;

    /// <summary>
    /// This node mimics the Triple Pzt device.
    /// </summary>
    class NodeSimulatorTriplePzt : INodeSimulator
    {

        #region INodeSimulator Members

        public byte NodeId
        {
            get
            {
                // The getter always reports node id 0, and the setter discards what it is given,
                // so an assigned id is never read back.
                return 0x00;
            }
            set
            {
            }
        }

        public void VirtualInterfaceInitialized( VirtualCanInterface vci, DeviceConfiguration configuration )
        {
        }

        public void SdoWrite( Sdo sdo )
        {
        }

        /// <summary>
        /// The sdo's Data and Result stay exactly as the caller left them.
        /// </summary>
        public void SdoRead( Sdo sdo )
        {
        }

        public void TransmitPdo( Pdo pdo )
        {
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
