/*
 * Describes one axis ramp for XmlSerializer. Each numeric setting is kept as a double marked
 * XmlIgnore and is written as a short XML attribute through a string property. That string
 * property formats and parses with the invariant culture, so a decimal point is used whatever the
 * machine culture. The formatting rounds to a fixed number of decimals, so a save-and-load cycle
 * keeps only those decimals.
 */
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	/// <summary>
	/// Summary description for AxisRampDescription.
	/// </summary>
	public class AxisRampDescription
	{
        private ScanRampType scanRampType;
        private double scanLength;
        private double cameraRate;
        private double fringesPerFrame;
        private double rampSlope;
        private double scanCal;

        /// <summary>
        /// Defaults are the Swli ramp type and 0.25 fringes per frame. Scan length, camera rate,
        /// ramp slope and scan calibration start at zero.
        /// </summary>
        public AxisRampDescription()
        {
            scanRampType = ScanRampType.Swli;
            fringesPerFrame = 0.25;

            return;
        }

        [XmlAttribute("ST", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanRampType ScanRampType
        {
            get { return scanRampType; }
            set { scanRampType = value; }
        }

        [XmlAttribute( "SL", Form=System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string ScanLengthAsString
        {
            // Right-aligned in at least six characters with two decimals: 12.5 becomes " 12.50"
            // and 1234.567 becomes "1234.57". When reading back, double.Parse accepts the padding
            // spaces.
            get { return string.Format( CultureInfo.InvariantCulture, "{0,6:f2}", scanLength ); }
            // Text that is not a number throws FormatException. If the attribute is absent, the
            // serializer never calls this setter and the field keeps its default.
            set { scanLength = double.Parse( value, CultureInfo.InvariantCulture ); }
        }

        [XmlIgnore]
        public double ScanLength
        {
            get { return scanLength; }
            set { scanLength = value; }
        }

        [XmlAttribute("CR", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CameraRateAsString
        {
            get { return string.Format( CultureInfo.InvariantCulture, "{0,6:f2}", cameraRate ); }
            set { cameraRate = double.Parse( value, CultureInfo.InvariantCulture ); }
        }

        [XmlIgnore]
        public double CameraRate
        {
            get { return cameraRate; }
            set { cameraRate = value; }
        }

        [XmlAttribute("FPF", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FringesPerFrameAsString
        {
            // Two decimals in a four-character field: the 0.25 default stays "0.25", while 0.333
            // is stored as "0.33".
            get { return string.Format( CultureInfo.InvariantCulture, "{0,4:f2}", fringesPerFrame ); }
            set { fringesPerFrame = double.Parse( value, CultureInfo.InvariantCulture ); }
        }

        [XmlIgnore]
        public double FringesPerFrame
        {
            get { return fringesPerFrame; }
            set { fringesPerFrame = value; }
        }

        [XmlAttribute( "RS", Form=System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string RampSlopeAsString
        {
            // Four decimals in a six-character field, so 0.5 becomes "0.5000".
            get { return string.Format( CultureInfo.InvariantCulture, "{0,6:f4}", rampSlope ); }
            set { rampSlope = double.Parse( value, CultureInfo.InvariantCulture ); }
        }

        [XmlIgnore]
        public double RampSlope
        {
            get { return rampSlope; }
            set { rampSlope = value; }
        }

        [XmlAttribute( "SC", Form=System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string ScanCalibrationAsString
        {
            // Five decimals in a seven-character field, so 0.1 becomes "0.10000".
            get { return string.Format( CultureInfo.InvariantCulture, "{0,7:f5}", scanCal ); }
            set { scanCal = double.Parse( value, CultureInfo.InvariantCulture ); }
        }

        [XmlIgnore]
        public double ScanCalibration
        {
            get { return scanCal; }
            set { scanCal = value; }
        }
	}
}
