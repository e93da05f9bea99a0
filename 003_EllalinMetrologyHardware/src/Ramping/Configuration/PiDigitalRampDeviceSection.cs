/*
 * Device settings serialized under a RampDevice root: a network id, a byte node id and a scan
 * calibration, each as a child element. The constructor assigns a PiDigitalRampStoreSection to the
 * inherited RampStore, so a new section starts with a store of that type.
 */
using System.Xml.Serialization;

using Ellalin.Metrology.Common.Settings;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Summary description for PiDigitalRampDeviceSection.
	/// </summary>
	[XmlRoot("RampDevice")]
	public class PiDigitalRampDeviceSection : RampDeviceSectionBase
	{
        private string networkId;
        private byte nodeId;
        private double scanCal;

        public PiDigitalRampDeviceSection()
        {
            RampStore = new PiDigitalRampStoreSection();

            return;
        }

        [XmlElementAttribute( "NetworkId" )]
        public string NetworkId
        {
            get { return networkId; }
            set { networkId = value; }
        }

        /// <summary>
        /// Being a byte, the node id is limited to 0 through 255.
        /// </summary>
        [XmlElementAttribute( "NodeId" )]
        public byte NodeId
        {
            get { return nodeId; }
            set { nodeId = value; }
        }

        [XmlElementAttribute( "ScanCal" )]
        public double ScanCal
        {
            get { return scanCal; }
            set { scanCal = value; }
        }
	}
}
