using System.Globalization;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
	public class AxisRampFile : RampFileBase
	{
		public AxisRampFile()
		{
			Version = "1.0";
			FileName = string.Empty;
		}
		
		public void Save()
		{
			Save(FileName);
		}

		public void Save(string fileName)
		{
			using (System.IO.StreamWriter textWriter = new System.IO.StreamWriter(fileName))
			{
				System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AxisRampFile));
				serializer.Serialize(textWriter, this);
			}
		}

		/// <summary>
		/// Gets and sets the the type used to drive the PZT
		/// </summary>
		public int PztId
		{
			get { return pztId; }
			set { pztId = value; }
		}

		/// <summary>
		/// Get and sets the camera frame rate used to create the ramp.
		/// </summary>
		// Xml element version
		[XmlElement("CameraRate")]
		public string CameraRateAsString
		{
			get { return string.Format(CultureInfo.InvariantCulture, "{0:f6}", cameraRate); }
			set { cameraRate = double.Parse(value, CultureInfo.InvariantCulture); }
		}

        // The one we present the world
        [XmlIgnore]
        public double CameraRate
        {
            get { return cameraRate; }
            set { cameraRate = value; }
        }

        // Xml element version
        [XmlElement("RampSlope")]
        public string RampSlopeAsString
		{
			get { return string.Format(CultureInfo.InvariantCulture, "{0:f6}", rampSlope); }
			set { rampSlope = double.Parse(value, CultureInfo.InvariantCulture); }
		}

        // The one we present to the world
        [XmlIgnore]
        public double RampSlope
        {
            get { return rampSlope; }
            set { rampSlope = value; }
        }

        /// <summary>
        /// Gets and sets The length of the ramp in optical meters
        /// </summary>
        // Xml element version
        [XmlElement("ScanLength")]
        public string ScanLengthAsString
		{
			get { return string.Format(CultureInfo.InvariantCulture, "{0:f2}", scanLen); }
			set { scanLen = double.Parse(value, CultureInfo.InvariantCulture); }
		}

        // The one we present to the world
        [XmlIgnore]
        public double ScanLength
        {
            get { return scanLen; }
            set { scanLen = value; }
        }
		
		/// <summary>
		/// Gets and sets The scan offset to the start of ramp.
		/// </summary>
		public double ScanOffset
		{
			get { return offset; }
			set { offset = value; }
		}

		/// <summary>
		/// Gets or sets the number of camera buckets used to capture this ramp file.
		/// </summary>
		public int Buckets
		{
			get { return nBuckets; }
			set { nBuckets = value; }			
		}

		/// <summary>
		/// Gets or sets the scan calibration value of the ramp.
		/// </summary>
		public double ScanCalibration
		{
			get { return scanCal; }
			set { scanCal = value; }
		}

		/// <summary>
		/// Gets or sets the objective magnification of the ramp.
		/// </summary>
		public float ObjectiveMagnification
		{
			get { return objMag; }
			set { objMag = value; }
		}

		/// <summary>
		/// Gets or sets the wavelength select mux position of the ramp.
		/// </summary>
		public int WavelengthSelect
		{
			get { return wavelenSelect; }
			set { wavelenSelect = value; }
		}

		/// <summary>
		/// Gets or sets the scan ramp type of the ramp file.
		/// </summary>
		public ScanRampType ScanRampType
		{
			get { return scanRampType; }
			set { scanRampType = value; }
		}

		/// <summary>
		/// Gets or sets whether the ramp file has a polarity of upward or downward n.b. it must be used with the correct slope.
		/// </summary>
		public RampPolarity Polarity
		{
			get { return polarity; }
			set { polarity = value; }
		}

		#region Private data fields

		private int pztId;
		private double cameraRate;
		private double rampSlope;
		private double scanLen;
		private int nBuckets;
		private double scanCal;
		private float objMag;
		private int wavelenSelect;
		private double offset;
		private ScanRampType scanRampType;
		private RampPolarity polarity;
		
		#endregion
	}
}
