/*
 * Describes the XML shape of a ramp device element rooted at "RampDevice". It adds a network id, a
 * byte node id and a scan calibration value to the base section's fields.
 */
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    [XmlRoot("RampDevice")]
    public class CanVnPowfocRampDeviceSection : RampDeviceSectionBase
    {
        public CanVnPowfocRampDeviceSection()
        {
            // Replaces the base section's store with this device's own store type.
            this.RampStore = new CanVnPowfocRampStoreSection();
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

        public double ScanCal
        {
            get { return scanCal; }
            set { scanCal = value; }
        }

        private string networkId;
        private byte nodeId;
        private double scanCal;
    }
}
