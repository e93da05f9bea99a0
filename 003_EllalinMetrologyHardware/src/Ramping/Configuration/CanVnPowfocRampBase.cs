using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    /// <summary>
    /// Represent a ramp that could be used by legacy Powfoc hardware.
    /// </summary>
    public abstract class CanVnPowfocRampBase : RampFileBase
    {
        #region Constructors
        /// <summary>
        /// Initialize a new instance of the CanVnPowfocRampBase class.
        /// </summary>
        protected CanVnPowfocRampBase()
        {
            this.Version = "1.0";
            this.FileName = string.Empty;
        }
        #endregion

        #region Public Abstract methods
        /// <summary>
        /// When overridden in a derived class, saves the ramp.
        /// </summary>
        public abstract void Save();

        /// <summary>
        /// When overridden in a derived class, saves the ramp with the specified filename.
        /// </summary>
        /// <param name="fileName"></param>
        public abstract void Save(string fileName);
        #endregion

        #region Public Properties
        /// <summary>
        /// Represents the CAN id of the associated Powfoc device.
        /// </summary>
        public int PztId
        {
            get { return this.pztID; }
            set { this.pztID = value; }
        }

        /// <summary>
        /// Represents the number of points in the ramp.
        /// </summary>
        public int RampSize
        {
            get { return this.nPoints; }
            set { this.nPoints = value; }
        }

        /// <summary>
        /// Represents the index of the points where the ramp changes from constant
        /// velocity to increasing/decreasing acceleration.
        /// </summary>
        public int RampUp
        {
            get { return this.rampUp; }
            set { this.rampUp = value; }
        }

        /// <summary>
        /// Represents the index of the points where the ramp changes from increasing/decreasing
        /// acceleration to constant velocity.
        /// </summary>
        public int RampLinear
        {
            get { return this.rampLinear; }
            set { this.rampLinear = value; }
        }

        /// <summary>
        /// Represents the index of the point where the ramp ends.
        /// </summary>
        public int RampEnd
        {
            get { return this.rampEnd; }
            set { this.rampEnd = value; }
        }

        /// <summary>
        /// Gets / sets the sample clock frequency as a string.
        /// </summary>
        [XmlElement("SampleClockFrequency")]
        public string SampleClockFrequencyAsString
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0:f6}", this.sampleClkFreq); }
            set { this.sampleClkFreq = double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets / sets the double value that represents the sample clock frequency.
        /// </summary>
        [XmlIgnore]
        public double SampleClockFrequency
        {
            get { return this.sampleClkFreq; }
            set { this.sampleClkFreq = value; }
        }

        /// <summary>
        /// Gets / sets the camera rate associated with the ramp.
        /// </summary>
        [XmlElement("CameraRate")]
        public string CameraRateAsString
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0:f6}", cameraRate); }
            set { cameraRate = Double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets / sets the value that represents the camera rate associated with the ramp.
        /// </summary>
        [XmlIgnore]
        public double CameraRate
        {
            get { return this.cameraRate; }
            set { this.cameraRate = value; }
        }

        /// <summary>
        /// Gets / sets the DAC update rate associated with the ramp.
        /// </summary>
        public int RampDacUpdateRate
        {
            get { return this.updateRate; }
            set { this.updateRate = value; }
        }

        /// <summary>
        /// Gets / sets the string that represents the ramp's slope.
        /// </summary>
        [XmlElement("RampSlope")]
        public string RampSlopeAsString
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0:f6}", this.rampSlope); }
            set { rampSlope = Double.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets / sets the double value that represents the ramp's slope.
        /// </summary>
        [XmlIgnore]
        public double RampSlope
        {
            get { return this.rampSlope; }
            set { this.rampSlope = value; }
        }

        /// <summary>
        /// Gets / sets the trigger start address for the ramp.
        /// </summary>
        public int TriggerStartAddress
        {
            get { return this.trigStartAddr; }
            set { this.trigStartAddr = value; }
        }

        /// <summary>
        /// Gets / sets the trigger end address for the ramp.
        /// </summary>
        public int TriggerEndAddress
        {
            get { return this.trigEndAddr; }
            set { this.trigEndAddr = value; }
        }

        /// <summary>
        /// Gets / sets the scan length for the ramp.
        /// </summary>
        [XmlElement("ScanLength")]
        public string ScanLengthAsString
        {
            set { this.scanLen = Double.Parse(value, CultureInfo.InvariantCulture); }
            get { return string.Format(CultureInfo.InvariantCulture, "{0:f2}", this.scanLen); }
        }

        /// <summary>
        /// Gets / sets the double value that represents the scan length for the ramp.
        /// </summary>
        [XmlIgnore]
        public double ScanLength
        {
            get { return this.scanLen; }
            set { this.scanLen = value; }
        }

        /// <summary>
        /// Gets / sets the Dac offset associated with the ramp.
        /// </summary>
        public int DacOffset
        {
            get { return this.offset; }
            set { this.offset = value; }
        }

        /// <summary>
        /// Gets / sets the number of buckets associated with the ramp.
        /// </summary>
        public int Buckets
        {
            get { return this.nBuckets; }
            set { this.nBuckets = value; }
        }

        /// <summary>
        /// Gets / sets the double value that represents the calibration of the ramp.
        /// </summary>
        public double ScanCalibration
        {
            get { return this.scanCal; }
            set { this.scanCal = value; }
        }

        /// <summary>
        /// Gets / sets the float value that represents the ramp axial magnification.
        /// </summary>
        public float ObjectiveMagnification
        {
            get { return this.objMag; }
            set { this.objMag = value; }
        }

        /// <summary>
        /// Gets / sets the integer value that represents the wavelength selection of this ramp.
        /// </summary>
        public int WavelengthSelect
        {
            get { return this.wavelenSelect; }
            set { this.wavelenSelect = value; }
        }

        /// <summary>
        /// Gets / sets whether the ramp is visible to calling code.
        /// </summary>
        [XmlIgnore]
        public bool IsHidden
        {
            get { return this.isHidden; }
            set { this.isHidden = value; }
        }
        #endregion

        #region Private Fields
        private int pztID;
        private int nPoints;
        private int rampUp;
        private int rampLinear;
        private int rampEnd;
        private double sampleClkFreq;
        private double cameraRate;
        private int updateRate;
        private double rampSlope;
        private int trigStartAddr;
        private int trigEndAddr;
        private double scanLen;
        private int offset;
        private int nBuckets;
        private double scanCal;
        private float objMag;
        private int wavelenSelect;
        private bool isHidden;
        #endregion
    }
}
