/*
 * Holds one axis's ramp device settings, serialized under the XML element RampDevice: the axis id
 * and two scan values, stored exactly as given.
 */
namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    using System.Xml.Serialization;

    [XmlRoot("RampDevice")]
    public class AxisRampDeviceSection : RampDeviceSectionBase
    {
        private string axisId;

        private double scanOffset;

        private double scanCal;

        public AxisRampDeviceSection()
            : base()
        {
            // Sets the ramp store to an axis-specific one, so every new section serializes axis
            // ramp store data.
            this.RampStore = new AxisRampStoreSection();
        }

        public string AxisId
        {
            get
            {
                return this.axisId;
            }

            set
            {
                this.axisId = value;
            }
        }

        public double ScanOffset
        {
            get
            {
                return this.scanOffset;
            }

            set
            {
                this.scanOffset = value;
            }
        }

        public double ScanCal
        {
            get
            {
                return this.scanCal;
            }

            set
            {
                this.scanCal = value;
            }
        }
    }
}
