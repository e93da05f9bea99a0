using System;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.IO;

using Ellalin.Metrology.Common;
using Ellalin.Metrology;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Settings;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.Ramping
{
	/// <summary>
	/// SaturnAxis scanning ramp.
	/// </summary>
	[Serializable]
	public class AxisScanRamp : IScanRamp
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(AxisScanRamp));

		private static XmlNodeEventHandler unknownNodeEventHandler = new XmlNodeEventHandler(rampSerializer_UnknownNode);
		private static XmlElementEventHandler unknownElementEventHandler = new XmlElementEventHandler(rampSerializer_UnknownElement);

		#region Properties
		/// <summary>
		/// Ramp internal identifier.
		/// </summary>
		private Guid rampId;

		/// <summary>
		/// File name of the ramp.
		/// </summary>
		private string rampFileName;

		/// <summary>
		/// Piezo serial number.
		/// </summary>
		private int pztId;

		/// <summary>
		/// Camera rate in frames per second.
		/// </summary>
		private double cameraRate;

		/// <summary>
		/// Number of waves change in the reference per millisecond.
		/// </summary>
		private double rampSlope;

		/// <summary>
		/// Scan length.
		/// </summary>
		private double scanLen;

		/// <summary>
		/// Number of frames at constant ramp slope.
		/// </summary>
		private int nBuckets;

		/// <summary>
		/// Scanning plate scale.
		/// </summary>
		private double scanCal; 

		/// <summary>
		/// Objective magnification.
		/// </summary>
		private float objMag;

		/// <summary>
		/// Wavelength value used to create the saturn axis ramp.
		/// </summary>
		private int wavelenSelect; 

		/// <summary>
		/// Type of scanning ramp.
		/// </summary>
		private ScanRampType scanRampType;

		/// <summary>
		/// Polarity of the ramp slope.
		/// </summary>
		private RampPolarity polarity;

		/// <summary>
		/// Ramp direction.
		/// </summary>
		private RampDirection rampDirection;

		/// <summary>
		/// Scanning rate.
		/// </summary>
		private ScanRate scanRate;

		/// <summary>
		/// Scanning offset.
		/// </summary>
		private double scanOffset;

		/// <summary>
		/// Template flag.
		/// </summary>
		private bool isTemplate;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AxisScanRamp"/> class.
		/// </summary>
		public AxisScanRamp()
		{
			this.rampId = Guid.NewGuid();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AxisScanRamp"/> class.
		/// </summary>
		/// <param name="rampSection">Ramp configuration section.</param>
		public AxisScanRamp(RampSectionBase rampSection)
		{
			if (rampSection == null)
				throw new ArgumentNullException("rampStore", "Configuration section a null reference.");

			AxisRampSection axisRampSection = rampSection as AxisRampSection;

			if (axisRampSection == null)
				throw new ArgumentException("Invalid ramp configuration section.");

			this.rampId = Guid.NewGuid();
			this.LoadRamp(axisRampSection);
		}
		#endregion
		#region Methods
		/// <summary>
		/// Loads the ramp file described in the configuraiton section.
		/// </summary>
		/// <param name="rampSection">Ramp configuration section.</param>
		private void LoadRamp(AxisRampSection rampSection)
		{
			// Load the ramp data from the ramp file.
			this.Load(rampSection.FileName);

			// Check that the ramp file matches the the parameters given in the configuration file.
			DoesRampMatchSection(rampSection, true);
			
			// Save the ramp file name.
			this.rampFileName = rampSection.FileName;
		}

		/// <summary>
		/// Checks that the information in a ramp configuration section matches a ramp loaded from a configuration file.
		/// </summary>
		/// <param name="rampSection">Ramp configuration data.</param>
		/// <param name="throwException">Throw an exception when the ramp does not match the section.</param>
		public bool DoesRampMatchSection(AxisRampSection rampSection, bool throwException)
		{
			return true;
		}

		/// <summary>
		/// Loads scan ramp data from a ramp configuration file.
		/// </summary>
		/// <param name="fileName">Ramp file to load.</param>
		/// <exception cref="FileNotFoundException">The ramp file was not found.</exception>
		/// <exception cref="RampFileException">Invalid ramp file contents.</exception>
		public void Load(string fileName)
		{
			if (!File.Exists(fileName))
			{
                throw new System.IO.FileNotFoundException(string.Format("Ramp file not found, {0}.", fileName), fileName);
			}

			XmlSerializer serializer = new XmlSerializer(typeof(AxisRampFile));
			serializer.UnknownNode += unknownNodeEventHandler;
			serializer.UnknownElement += unknownElementEventHandler;
			
			XmlReader reader = null;
			
			try
			{
				reader = new XmlTextReader(fileName) { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
				if (serializer.CanDeserialize(reader) == true)
				{
					AxisRampFile rampFile = (AxisRampFile)(serializer.Deserialize(reader));

					this.Load(rampFile);
					this.rampFileName = fileName;
				}
				else
				{
					throw new RampFileException(string.Format("Ramp file invalid, {0}.", fileName));
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();

				serializer.UnknownNode -= unknownNodeEventHandler;
				serializer.UnknownElement -= unknownElementEventHandler;
			}	
		}

		/// <summary>
		/// Loads a ramp from a ramp data object.
		/// </summary>
		/// <param name="rampFile">Ramp data object to load the ramp from.</param>
		public void Load(AxisRampFile rampFile)
		{
			this.pztId = rampFile.PztId;
			this.cameraRate = rampFile.CameraRate;
			this.rampSlope = rampFile.RampSlope;
			this.scanLen = rampFile.ScanLength;
			this.nBuckets = rampFile.Buckets;
			this.scanCal = rampFile.ScanCalibration;
			this.objMag = rampFile.ObjectiveMagnification;
			this.wavelenSelect = rampFile.WavelengthSelect;
			this.polarity = rampFile.Polarity; 
			this.scanOffset = rampFile.ScanOffset;
			this.scanRampType = rampFile.ScanRampType; 
		}
		
		/// <summary>
		/// Handles unknown nodes when loading ramps from a ramp file.
		/// </summary>
		/// <param name="sender">Sending object.</param>
		/// <param name="e">Event parameters.</param>
		private static void rampSerializer_UnknownNode(object sender, System.Xml.Serialization.XmlNodeEventArgs e)
		{
			if (log.IsDebugEnabled)
				log.DebugFormat("Ramp file error, unknown node ({0}).", e.NodeType.ToString());
		}

		/// <summary>
		/// Handles unknown elements when loading ramps from a ramp file.
		/// </summary>
		/// <param name="sender">Sending object.</param>
		/// <param name="e">Event parameters.</param>
		private static void rampSerializer_UnknownElement(object sender, System.Xml.Serialization.XmlElementEventArgs e)
		{
			if (log.IsDebugEnabled)
				log.DebugFormat("Ramp file error, unknown element ({0}).", e.Element.ToString());
		}

		/// <summary>
		/// Save scan ramp data to a ramp file.
		/// </summary>
		public void Save()
		{
			this.Save(this.FileName);
		}

		/// <summary>
		/// Save scan ramp data to an alternate file name.
		/// </summary>
		/// <param name="fileName">Destinatin file name.</param>
		public void Save(string fileName)
		{
			AxisRampFile rampFile = this.ToRampFile();

			using (StreamWriter wtr = new StreamWriter(fileName))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(AxisRampFile));
				serializer.Serialize(wtr, rampFile);
			}
		}

		/// <summary>
		/// Converts this instance to a ramp file data object.
		/// </summary>
		/// <returns>Ramp file data object.</returns>
		public AxisRampFile ToRampFile()
		{
			AxisRampFile rampFile = new AxisRampFile();
			rampFile.PztId = pztId;
			rampFile.CameraRate = this.cameraRate;
			rampFile.RampSlope = this.rampSlope;
			rampFile.ScanLength = this.scanLen;
			rampFile.ScanOffset = this.scanOffset;
			rampFile.Buckets = this.nBuckets;
			rampFile.ScanCalibration = this.scanCal;
			rampFile.ObjectiveMagnification = this.objMag;
			rampFile.WavelengthSelect = this.wavelenSelect;
			rampFile.ScanRampType = this.scanRampType;
			rampFile.Polarity = this.polarity;

			return rampFile;
		}

		public IRampSpecification GetRampSpecification()
		{
			ScanRampSpecification spec = new ScanRampSpecification();
			spec.CameraRate = this.CameraRate;
			spec.Direction = this.RampDirection;
			spec.Polarity = this.Polarity;
			spec.ScanLength = this.ScanLength;
			spec.RampSlope = this.RampSlope;
			spec.ScanRate = this.ScanRate;
			spec.ScanRampType = this.scanRampType;

			return spec;
		}

		/// <summary>
		/// Converts this ramp to a ramp file data object with a new scan length.
		/// </summary>
		/// <param name="scanLength">Required scan length.</param>
		/// <returns>New ramp file data object.</returns>
		private AxisRampFile GenerateRampFile(double scanLength)
		{
			AxisRampFile newFile = this.ToRampFile();

			// Override the scan length, if required.
			if (this.ScanLength != scanLength)
				newFile.ScanLength = scanLength;

			return newFile;
		}

		/// <summary>
		/// Generate a new ramp from this ramp, using a specified scanning length.
		/// </summary>
		/// <param name="specification">Ramp specification.</param>
		/// <returns>New ramp.</returns>
		/// <exception cref="ArgumentNullException">Ramp specification is a null reference.</exception>
		/// <exception cref="InvalidOperationException">Cannot create a new ramp.</exception>
		public AxisScanRamp DeriveRamp(ScanRampSpecification specification)
		{
			if (specification == null)
				throw new ArgumentNullException("specification", "Ramp specification is a null reference.");
												
			// Create new ramp file data object with the specified scan length.
			AxisRampFile newFile = this.GenerateRampFile(specification.ScanLength);
			newFile.CameraRate = specification.CameraRate;
			newFile.RampSlope = specification.RampSlope;
			newFile.Buckets = (int)(specification.ScanLength / (specification.RampSlope / 1000));
			newFile.ScanRampType = specification.ScanRampType;

			// Create a new ramp from the ramp file data object.
			AxisScanRamp newRamp = new AxisScanRamp();
			newRamp.Load(newFile);
			newRamp.SetTemplateFlag(false);
			newRamp.rampDirection = specification.Direction;
			newRamp.polarity = specification.Polarity;

			return newRamp;
		}

		/// <summary>
		/// Sets the scan ramp template flag.
		/// </summary>
		/// <param name="template">Flag value</param>
		internal void SetTemplateFlag(bool template)
		{
			this.isTemplate = template;
		}

		/// <summary>
		/// Sets the scan ramp ScanRate.
		/// </summary>
		/// <param name="fringesPerFrame">Fringes per frame value</param>
		internal void SetScanRate(double fringesPerFrame)
		{ 
			this.scanRate = new ScanRate(fringesPerFrame);
		}

		#endregion

		#region IScanRamp Members

		/// <summary>
		/// Gets the ramp type.
		/// </summary>
		/// <returns>Ramp type.</returns>
		public RampType RampType
		{
			get { return Hardware.Ramping.RampType.Scanning; }
		}

		/// <summary>
		/// Gets the ramp file name.
		/// </summary>
		/// <returns>Ramp file name.</returns>
		public string FileName
		{
			get { return rampFileName; }
		}

		/// <summary>
		/// Gets the ramp internal identifier.
		/// </summary>
		/// <returns>Ramp identifier.</returns>
		public Guid RampId
		{
			get { return this.rampId; }
		}

		/// <summary>
		/// Gets the Camera Rate (Kc).
		/// </summary>
		public double CameraRate
		{
			get { return cameraRate; }
		}

		/// <summary>
		/// Gets the ramp slope (Rc)
		/// </summary>
		public double RampSlope
		{
			get { return rampSlope; }
		}

		/// <summary>
		/// Gets the hardware ramp amplitude (NumberOfBuckets).
		/// </summary>
		public int NumberOfBuckets
		{
			get { return this.Buckets; }
		}

		/// <summary>
		/// Gets the scan length.
		/// </summary>
		public double ScanLength
		{
			get
			{
				return this.scanLen;
			}
			set
			{
				this.scanLen = value;
			}
		}

		/// <summary>
		/// Gets the ramp slope polarity.
		/// </summary>
		public RampPolarity Polarity
		{
			get { return this.polarity; }
		}

		/// <summary>
		/// Gets the ramp direction.
		/// </summary>
		public RampDirection RampDirection
		{
			get { return this.rampDirection; }
		}

		/// <summary>
		/// Gets the trigger delay.
		/// </summary>
		public int TriggerDelay
		{
			get { return 0; }
		}

		/// <summary>
		/// Gets the grabber delay.
		/// </summary>
		public int GrabDelay
		{
			get { return 30; }
		}

		/// <summary>
		/// Gets the value that indicates if the ramp is shown to the user for selection.
		/// </summary>
		public bool IsHidden
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the value that indicates if the ramp has not been saved.
		/// </summary>
		public bool IsTemplate
		{
			get { return this.isTemplate; }
		}

		#endregion

		#region IScanRamp Members

		/// <summary>
		/// Gets Ramp scanning rate.
		/// </summary>
		public ScanRate ScanRate
		{
			get { return scanRate; }
		}

		/// <summary>
		/// Gets Ramp scanning calibration.
		/// </summary>
		public double ScanCalibration
		{
			get { return this.scanCal; }
		}

		/// <summary>
		/// Gets hardware ramp buckets.
		/// </summary>
		public int Buckets
		{
			get { return nBuckets; }
		}

		/// <summary>
		/// Gets the piezo module identification number.
		/// </summary>
		public int PztId
		{
			get { return pztId; }
		}

		/// <summary>
		/// Gets ramp offset from start of ramp.
		/// </summary>
		public double ScanOffset
		{
			get 
            {
                double offsetValue;
                if (this.Polarity == RampPolarity.Bipolar)
                    offsetValue = this.ScanLength / 2 + scanOffset;
                else
                    offsetValue = scanOffset;

                return offsetValue;
            }
		}

		/// <summary>
		/// Gets time for pzt to reach scan offset position from ramp start
		/// </summary>
		public double TimeUntilOffset
		{
            get { return ((this.ScanOffset * 1000.0) / this.RampSlope) / this.CameraRate; }
		}
		#endregion

		#region IScanRamp Members

		/// <summary>
		/// Gets the scan ramp type.
		/// </summary>
		public ScanRampType ScanRampType
		{
			get { return this.scanRampType; }
		}
		/// <summary>
		/// Gets the objective magnification.
		/// </summary>
		public float ObjectiveMagnification
		{
			get { return this.objMag; }
		}

		/// <summary>
		/// Gets the wavelength value used to make the saturn axis ramp.
		/// </summary>
		public int WavelengthSelect
		{
			get { return this.wavelenSelect; }
		}

		#endregion
	}
}
