/*
 * XML-serializable model of another ramp store. A RampStore root holds Ramp elements, and each has
 * one Comment description plus optional repeated Derived descriptions of the same type. A
 * description carries scan type, scan length, camera rate, fringes per frame, ramp slope,
 * objective magnification, scan calibration and a hidden flag. Each number is written as a
 * short-named attribute in a fixed-width invariant-culture format through a string property, while
 * the typed property beside it is XmlIgnore. The fixed decimal count of each format limits the
 * precision kept across a save and load.
 */
using System.Globalization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    [XmlRoot("RampStore")]
    public class CanVnPowfocRampStoreSection : RampStoreSectionBase
    {
        private CanVnPowfocRampSection[] rampFiles;

        /// <summary>
        /// Creates a new instance of <see cref="CanVnPowfocRampStoreSection"/> class.
        /// </summary>
        public CanVnPowfocRampStoreSection()
        {
            // An empty array, so a new store has zero ramps rather than null.
            rampFiles = new CanVnPowfocRampSection[0];
        }

        /// <summary>
        /// Gets or sets a collection of ramp files.
        /// </summary>
        [XmlElement("Ramp", Form = XmlSchemaForm.Unqualified)]
        public CanVnPowfocRampSection[] RampFiles
        {
            get { return rampFiles; }
            set { rampFiles = value; }
        }
    }

    /// <summary>
    /// Defines a ramp description item.
    /// </summary>
    public class CanVnPowfocRampSection : RampSectionBase
    {
        private CanVnPowfocRampDescription comment;
        /// <summary>
        /// Not set by the constructor, unlike comment, so Derived is null on a new section; code
        /// reading it must allow null. XmlSerializer writes no Derived elements for a null array.
        /// </summary>
        private CanVnPowfocRampDescription[] derived;

        /// <summary>
        /// Creates a new instance of <see cref="CanVnPowfocRampSection"/> class.
        /// </summary>
        public CanVnPowfocRampSection()
        {
            comment = new CanVnPowfocRampDescription();
        }

        /// <summary>
        /// Gets or sets the comment data file.
        /// </summary>
        public CanVnPowfocRampDescription Comment
        {
            get { return comment; }
            // Serialized as a child element named after the property, Comment, since no attribute
            // renames it.
            set { comment = value; }
        }
        
        /// <summary>
        /// Gets or sets a collection of derived data. 
        /// </summary>
        [XmlElement("Derived", Form = XmlSchemaForm.Unqualified)]
        public CanVnPowfocRampDescription[] Derived
        {
            get { return derived; }
            set { derived = value; }
        }   
    }
    
    public class CanVnPowfocRampDescription
    {
        private ScanRampType scanRampType;
        private double scanLength;
        private double cameraRate;
        private double fringesPerFrame;
        private double rampSlope;
        private double objectiveMagnification;
        private double scanCal;
        private bool isHidden;

        /// <summary>
        /// Creates a new instance of <see cref="CanVnPowfocRampDescription"/> class.
        /// </summary>
        public CanVnPowfocRampDescription()
        {
            // The scan type and fringes per frame default to Btw1 and 0.25; every other number
            // starts at 0 and IsHidden at false.
            scanRampType = ScanRampType.Btw1;
            fringesPerFrame = 0.25;
        }
        
        /// <summary>
        /// The enum is written as an attribute holding the member's name.
        /// </summary>
        [XmlAttribute("ST", Form = XmlSchemaForm.Unqualified)]
        public ScanRampType ScanRampType
        {
            get
            {
                return scanRampType;
            }
            set
            {
                scanRampType = value;
            }
        }

        [XmlAttribute("SL", Form=XmlSchemaForm.Unqualified)]
        public string ScanLengthAsString
        {
            // Two decimals in six characters: 12.3456 is saved as " 12.35" and reads back as
            // 12.35.
            get { return string.Format(CultureInfo.InvariantCulture, "{0,6:f2}", scanLength); }
            set { scanLength = double.Parse(value, CultureInfo.InvariantCulture); }
        }
        
        [XmlIgnore]
        public double ScanLength
        {
            get { return scanLength; }
            set { scanLength = value; }
        }

        [XmlAttribute("CR", Form=XmlSchemaForm.Unqualified)]
        public string CameraRateAsString
        {
            // Same format as ScanLength: 60 gives " 60.00".
            get { return string.Format(CultureInfo.InvariantCulture, "{0,6:f2}", cameraRate); }
            set { cameraRate = double.Parse(value, CultureInfo.InvariantCulture); }
        }
        
        [XmlIgnore]
        public double CameraRate
        {
            get { return cameraRate; }
            set { cameraRate = value; }
        }

        [XmlAttribute("FPF", Form=XmlSchemaForm.Unqualified)]
        public string FringesPerFrameAsString
        {
            // "{0,4:f2}" writes 0.25 as exactly "0.25". Values of 10 or more simply exceed the
            // width, for example "12.50".
            get { return string.Format(CultureInfo.InvariantCulture, "{0,4:f2}", fringesPerFrame); }
            set { fringesPerFrame = double.Parse(value, CultureInfo.InvariantCulture); }
        }
        
        [XmlIgnore]
        public double FringesPerFrame
        {
            get { return fringesPerFrame; }
            set { fringesPerFrame = value; }
        }

        [XmlAttribute("RS", Form = XmlSchemaForm.Unqualified)]
        public string RampSlopeAsString
        {
            // Four decimals: 0.0123 fills the six characters as "0.0123", but 0.00012345 is saved
            // as "0.0001", so smaller digits are lost on reload.
            get { return string.Format(CultureInfo.InvariantCulture, "{0,6:f4}", rampSlope); }
            set { rampSlope = double.Parse(value, CultureInfo.InvariantCulture); }
        }
        
        [XmlIgnore]
        public double RampSlope
        {
            get { return rampSlope; }
            set { rampSlope = value; }
        }

        [XmlAttribute("OM", Form = XmlSchemaForm.Unqualified)]
        public string ObjectiveMagnificationAsString
        {
            // One decimal in five characters: 10 gives " 10.0" and 2.5 gives "  2.5".
            get { return string.Format(CultureInfo.InvariantCulture, "{0,5:f1}", objectiveMagnification); }
            set { objectiveMagnification = double.Parse(value, CultureInfo.InvariantCulture); }
        }
        
        [XmlIgnore]
        public double ObjectiveMagnification
        {
            get { return objectiveMagnification; }
            set { objectiveMagnification = value; }
        }

        [XmlAttribute("SC", Form = XmlSchemaForm.Unqualified)]
        public string ScanCalibrationAsString
        {
            // Five decimals in seven characters: 1 gives "1.00000".
            get { return string.Format(CultureInfo.InvariantCulture, "{0,7:f5}", scanCal); }
            set { scanCal = double.Parse(value, CultureInfo.InvariantCulture); }
        }
        
        [XmlIgnore]
        public double ScanCalibration
        {
            get { return scanCal; }
            set { scanCal = value; }
        }

        /// <summary>
        /// Serialized only through IsHiddenAsString.
        /// </summary>
        [XmlIgnore]
        public bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        [XmlAttribute("HD", Form = XmlSchemaForm.Unqualified)]
        public string IsHiddenAsString
        {
            // Returns null when false, so XmlSerializer omits HD and an absent attribute leaves
            // the flag false. When true it writes " True", padded to five characters; bool.Parse
            // ignores the space and letter case on reading.
            get { return isHidden ? string.Format("{0,5}", isHidden) : null; }
            set { isHidden = bool.Parse(value); }
        }
    }
}
