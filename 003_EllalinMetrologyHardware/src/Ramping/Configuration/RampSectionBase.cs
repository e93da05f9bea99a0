using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    /// <summary>
    /// Defines XML serialization for a scanning ramp section.
    /// </summary>
    public class RampSectionBase
    {
        #region Properties
        /// <summary>
        /// Gets or sets the ramp type.
        /// </summary>
        [XmlAttribute("RT", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RampType RampType
        {
            get { return rampType; }
            set { rampType = value; }
        }

        /// <summary>
        /// Gets or sets the version attribute.
        /// </summary>
        [XmlAttribute("FileVersion")]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets or sets the file name attribute.
        /// </summary>
        [XmlAttribute("FN")]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the RampSection class.
        /// </summary>
        public RampSectionBase()
        {
            rampType = RampType.Scanning;
        }
        #endregion

        #region Data
        /// <summary>
        /// Maintains the Ramp type for the ramp.
        /// </summary>
        private RampType rampType;

        /// <summary>
        /// Maintains the Version for this ramp file.
        /// </summary>
        private string version;

        /// <summary>
        /// Maintains the FileName associated with this file.
        /// </summary>
        private string fileName;
        #endregion
    }

    public class PiDigitalRampSection : RampSectionBase
    {
        #region Properties
        /// <summary>
        /// Gets or sets the array of free form comments.
        /// </summary>
        [XmlElement("Comment")]
        public PiDigitalRampDescription[] Comments
        {
            get { return comments; }
            set { comments = value; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the RampSection class.
        /// </summary>
        public PiDigitalRampSection()
        {
            comments = new PiDigitalRampDescription[] { };
        }
        #endregion

        #region Data
        /// <summary>
        /// Maintains some comments describing the ramp.
        /// </summary>
        private PiDigitalRampDescription[] comments;
        #endregion
    }

    public class PiDigitalRampDescription
    {
        #region Properties
        /// <summary>
        /// gets and sets the scan ramp type.
        /// </summary>
        [XmlAttribute("ST", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ScanRampType ScanRampType
        {
            get { return this.scanRampType; }
            set { scanRampType = value; }
        }

        /// <summary>
        /// Gets or sets the scan length as string.
        /// </summary>
        [XmlAttribute("SL", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ScanLengthAsString
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0,6:f2}", this.scanLength); }
            set { this.scanLength = Double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets or data member scanLength.
        /// </summary>
        [XmlIgnore]
        public double ScanLength
        {
            get { return this.scanLength; }
            set { this.scanLength = value; }
        }

        /// <summary>
        /// Gets or sets the SlopePolarity property.
        /// </summary>
        [XmlAttribute("Pol", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RampSlopePolarity SlopePolarity
        {
            get { return this.slopePolarity; }
            set { this.slopePolarity = value; }
        }

        /// <summary>
        /// Gets or sets the camera rate as string.
        /// </summary>
        [XmlAttribute("CR", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CameraRateAsString
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0,6:f2}", this.cameraRate); }
            set { this.cameraRate = Double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets or data member cameraRate.
        /// </summary>
        [XmlIgnore]
        public double CameraRate
        {
            get { return this.cameraRate; }
            set { this.cameraRate = value; }
        }

        /// <summary>
        /// Gets or sets the fringes per frame as string.
        /// </summary>
        [XmlAttribute("FPF", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FringesPerFrameAsString
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0,4:f2}", this.fringesPerFrame); }
            set { this.fringesPerFrame = Double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets or data member fringesPerFrame.
        /// </summary>
        [XmlIgnore]
        public double FringesPerFrame
        {
            get { return this.fringesPerFrame; }
            set { this.fringesPerFrame = value; }
        }


        /// <summary>
        /// Gets or sets the ramp slope as string.
        /// </summary>
        [XmlAttribute("RS", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RampSlopeAsString
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0,6:f4}", this.rampSlope); }
            set { this.rampSlope = Double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets or data member rampSlope.
        /// </summary>
        [XmlIgnore]
        public double RampSlope
        {
            get { return this.rampSlope; }
            set { this.rampSlope = value; }
        }

        /// <summary>
        /// Gets or sets the scan calibration as string.
        /// </summary>
        [XmlAttribute("SC", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ScanCalibrationAsString
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0,7:f5}", this.scanCal); }
            set { this.scanCal = Double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets or data member scanCal.
        /// </summary>
        [XmlIgnore]
        public double ScanCalibration
        {
            get { return this.scanCal; }
            set { this.scanCal = value; }
        }

        /// <summary>
        /// Gets or sets the objective magnification as string.
        /// </summary>
        [XmlAttribute("OM", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ObjectiveMagnificationAsString
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0,5:f1}", this.objMag); }
            set { this.objMag = Single.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets or data member objMag.
        /// </summary>
        [XmlIgnore]
        public float ObjectiveMagnification
        {
            get { return this.objMag; }
            set { this.objMag = value; }
        }

        /// <summary>
        /// Gets or sets the IsHidden flag.  
        /// </summary>
        /// <remarks>
        /// This flag can be used if only one ramp file should be shown in a UI, etc.
        /// </remarks>
        [XmlAttribute("HD", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string IsHiddenAsString
        {
            get { return String.Format("{0,5}", this.isHidden); }
            set { this.isHidden = Boolean.Parse(value); }
        }

        /// <summary>
        /// Gets or data member isHidden.
        /// </summary>
        [XmlIgnore]
        public bool IsHidden
        {
            get { return this.isHidden; }
            set { this.isHidden = value; }
        }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the RampDescription class.
        /// </summary>
        public PiDigitalRampDescription()
        {
            scanRampType = ScanRampType.Swli;
            fringesPerFrame = 0.250;
        }
        #endregion   

        #region Data
        /// <summary>
        /// Defines the type of scan ramp.
        /// </summary>
        private ScanRampType scanRampType;

        /// <summary>
        /// Maintains the scan length.
        /// </summary>
        private double scanLength;

        /// <summary>
        /// Maintains the ramp slope polarity.
        /// </summary>
        private RampSlopePolarity slopePolarity;

        /// <summary>
        /// Maintains the camera rate.
        /// </summary>
        private double cameraRate;

        /// <summary>
        /// Maintains the fringes per frame.
        /// </summary>
        private double fringesPerFrame;

        /// <summary>
        /// Maintains the ramp slope.
        /// </summary>
        private double rampSlope;

        /// <summary>
        /// Maintains the scan calibration.
        /// </summary>
        private double scanCal;

        /// <summary>
        /// Maintains the objective magnification.
        /// </summary>
        private float objMag;

        /// <summary>
        /// Maintains a flag indicating whether this ramp should be hidden in UI.
        /// </summary>
        private bool isHidden;
        #endregion Data
    }
}
