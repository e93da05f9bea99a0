/*
 * XML-serializable configuration for a ramp device addressed by a network id and node id; the
 * constructor assigns a CanTriplePztRampStoreSection to RampStore, so a new section already holds
 * a store of that type.
 */
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    [XmlRoot("RampDevice")]
    public class CanTriplePztRampDeviceSection : RampDeviceSectionBase
    {
        private string networkId;
        /// <summary>
        /// As a byte, the node id can only hold values from 0 to 255.
        /// </summary>
        private byte nodeId;

        /// <summary>
        /// Creates a new instance of <see cref="CanTriplePztRampDeviceSection"/> class.
        /// </summary>
        public CanTriplePztRampDeviceSection()
        {
            RampStore = new CanTriplePztRampStoreSection();
        }

        public string NetworkId
        {
            get { return networkId; }
            set { networkId = value; }
        }

        public byte NodeId
        {
            get { return nodeId; }
            set { nodeId = value; }
        }
    }
}
