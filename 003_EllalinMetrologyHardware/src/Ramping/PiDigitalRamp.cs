/*
 * Holds one digital scanning ramp read from an entry of a PiDigitalRampSection, exposes it through
 * IRamp, and sorts it by scan length. The section constructor checks the section's type, then
 * LoadRamp copies the chosen comment entry into the fields through setters whose checks throw on
 * bad input, setting the scan type before the slot number. Most values are read-only after
 * loading; ScanLength can be rewritten except on SinPsi ramps in a slot above 0. NumberOfBuckets
 * and TriggerDelay are computed on each read from the loaded length, slope and camera rate, and
 * ValidateRamp records a bridge node's verdict in two flags.
 */
using System;
using Ellalin.Metrology.Can.EllalinCan.Bridge;
using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
    [Serializable]
    public class PiDigitalRamp : IRamp, IComparable
    {
        /// <summary>
        /// A new Guid is made for each instance, so two ramps loaded from the same section still
        /// have different ids.
        /// </summary>
        private Guid rampId;
        private ScanRampType scanType;
        /// <summary>
        /// Slot number taken from the section's file name; SetFileName requires a non-negative
        /// integer and SetSlotNumber then applies the minimum for the scan type.
        /// </summary>
        private int fileNameAsSlotNum;
        private double scanLength;
        private double rampVelocity;
        private RampSlopePolarity slopePolarity;
        private RampPolarity polarity;
        private double cameraRate;
        private ScanRate scanRate;
        private double rampSlope;
        private double scanCal;
        private float objMag;
        private RampDirection rampDirection;
        private bool isHidden;
        private bool isValidRamp;
        /// <summary>
        /// ValidateRamp sets this to true even when validation throws, so HasRampBeenValidated can
        /// be true while IsValidRamp is false.
        /// </summary>
        private bool rampValidated;

        public PiDigitalRamp()
        {
            rampId = Guid.NewGuid();

            // LoadRamp sets Bipolar again, so every ramp built here ends up Bipolar.
            polarity = RampPolarity.Bipolar;
        }


        /// <summary>
        /// commentNumber picks one entry of the section's Comments array, which supplies most
        /// settings, while the slot comes from the section's file name.
        /// </summary>
        public PiDigitalRamp(RampSectionBase rampSection, int commentNumber)
            : this()
        {
            if (null == rampSection)
            {
                throw new ArgumentNullException("rampSection", "[PiDigitalRamp.ctor] ramp section a null reference.");
            }

            
            // Any other subtype of RampSectionBase is rejected with ArgumentException.
            PiDigitalRampSection section = rampSection as PiDigitalRampSection;

            if (null == section)
            {
                throw new ArgumentException("Invalid ramp configuration section.", "rampSection");
            }

            LoadRamp(section, commentNumber);
        }


        /// <summary>
        /// Asks the bridge node whether the slot, scan length and ramp velocity are acceptable,
        /// with the last two narrowed to float. An ArgumentException or ConstraintException marks
        /// the ramp as validated and invalid, then is rethrown. Any other exception leaves both
        /// flags as they were.
        /// </summary>
        public bool ValidateRamp(EllalinBridgeDigitalRampNode rampNode)
        {
            try
            {
                isValidRamp = rampNode.AreRampSettingsValid(SlotNum, (float)ScanLength, (float)RampVelocity);
                rampValidated = true;
            }
            catch (ArgumentException)
            {
                isValidRamp = false;
                rampValidated = true;
                throw;
            }
            catch (System.Data.ConstraintException)
            {
                isValidRamp = false;
                rampValidated = true;
                throw;
            }

            return IsValidRamp;
        }


        private void LoadRamp(PiDigitalRampSection rampSection, int commentNumber)
        {
            if (null == rampSection)
            {
                throw new ArgumentNullException("rampSection");
            }

            // A commentNumber at or past the array length throws here, and a negative one fails at
            // the array access below.
            if (commentNumber >= rampSection.Comments.Length)
            {
                throw new ArgumentOutOfRangeException("commentNumber");
            }
            
            // The scan type has to be set first because SetSlotNumber reads ScanRampType to choose
            // its minimum.
            SetScanType(rampSection.Comments[commentNumber].ScanRampType);
            SetFileName(rampSection.FileName);
            // SetFileName has already required a non-negative integer, so this parse takes the
            // same string, and SetSlotNumber stores the value again after its own check.
            SetSlotNumber(int.Parse(rampSection.FileName));
            SetScanLength(rampSection.Comments[commentNumber].ScanLength);
            // Velocity is slope times camera rate divided by 1000; for example, slope 80 and
            // camera rate 50 give 80 × 50 / 1000 = 4.
            SetRampVelocity(rampSection.Comments[commentNumber].RampSlope * rampSection.Comments[commentNumber].CameraRate / 1000d);
            SetSlopePolarity(rampSection.Comments[commentNumber].SlopePolarity);
            SetPolarity(RampPolarity.Bipolar);
            SetCameraRate(rampSection.Comments[commentNumber].CameraRate);
            SetScanRate(rampSection.Comments[commentNumber].FringesPerFrame);
            SetRampSlope(rampSection.Comments[commentNumber].RampSlope);                                                
            SetScanCalibration(rampSection.Comments[commentNumber].ScanCalibration);
            SetObjectiveMagnification(rampSection.Comments[commentNumber].ObjectiveMagnification);
            SetIsHidden(rampSection.Comments[commentNumber].IsHidden);
        }


        private void SetScanType(ScanRampType type)
        {
            scanType = type;
        }


        private void SetFileName(string name)
        {
            int slotNumber;
            bool isInt = false;

            // Only strings that parse as a non-negative int, such as 7 or 0, are accepted; names
            // such as 7a or -1 throw.
            if (int.TryParse(name, out slotNumber) && slotNumber >= 0)
            {
                fileNameAsSlotNum = slotNumber;
                isInt = true;
            }

            if (false == isInt)
            {
                throw new ArgumentException("The file name for a digital ramp file must be an unsigned integer.", name);
            }
        }


        /// <summary>
        /// SinPsi ramps accept slot 0 and higher, while every other scan type needs slot 1 or
        /// higher, so a file named 0 passes only for SinPsi.
        /// </summary>
        private void SetSlotNumber(int number)
        {
            if (this.ScanRampType == ScanRampType.SinPsi)
            {
                if (number < 0)
                {
                    throw new ArgumentException("The slot number for a smart psi digital ramp file must be greater than 0.");
                }
            }
            else
            {
                if (number < 1)
                {
                    throw new ArgumentException("The file name for a digital ramp file must be an integer value greater than 1.");
                }
            }

            fileNameAsSlotNum = number;
        }


        private void SetScanLength(double length)
        {
            scanLength = length;
        }

        private void SetRampVelocity(double velocity)
        {
            rampVelocity = velocity;
        }


        private void SetSlopePolarity(RampSlopePolarity newPolarity)
        {
            slopePolarity = newPolarity;
        }


        private void SetPolarity(RampPolarity newPolarity)
        {
            polarity = newPolarity;
        }


        private void SetCameraRate(double rate)
        {
            // A negative rate throws, and zero is accepted.
            if (rate < 0)
            {
                throw new ArgumentException(string.Format("PiDigitalRamp.SetCameraRate(double rate). The parameter rate must not be negative. Rate: {0}.", rate), "rate");
            }
            cameraRate = rate;
        }


        private void SetScanRate(double fringesPerFrame)
        {
            scanRate = new ScanRate(fringesPerFrame);
        }


        private void SetRampSlope(double slope)
        {
            // A negative slope throws, and zero is accepted.
            if (slope < 0)
            {
                throw new ArgumentException(string.Format("PiDigitalRamp.SetRampSlope(double slope). The parameter slope must not be negative. Slope: {0}.", slope), "slope");
            }
            rampSlope = slope;
        }


        private void SetScanCalibration(double calibration)
        {
            scanCal = calibration;
        }


        private void SetObjectiveMagnification(float magnification)
        {
            objMag = magnification;
        }

        private void SetIsHidden(bool hidden)
        {
            isHidden = hidden;
        }


        internal void SetRampDirection(RampDirection direction)
        {
            rampDirection = direction;
        }

        
        #region IRamp Members

        public bool IsValidRamp
        {
            get
            {
                return isValidRamp;
            }
        }

        public bool HasRampBeenValidated
        {
            get
            {
                return rampValidated;
            }
        }

        public ScanRampType ScanRampType
        {
            get { return scanType; }
        }

        public int SlotNum
        {
            get { return fileNameAsSlotNum; }
        }

        public double ScanLength
        {
            get
            {
                return scanLength;
            }
            // Writes are ignored for SinPsi ramps in a slot above 0, which keep the length loaded
            // from their section; SinPsi in slot 0 and all other types take the new value.
            set
            {
                if (ScanRampType == ScanRampType.SinPsi && SlotNum > 0)
                {
                    return;
                }
                scanLength = value;
            }
        }

        public double RampVelocity
        {
            get { return rampVelocity; }
        }

        public RampSlopePolarity SlopePolarity
        {
            get { return slopePolarity; }
        }

        public RampPolarity Polarity
        {
            get { return polarity; }
        }

        public double CameraRate
        {
            get { return cameraRate; }
        }

        public ScanRate ScanRate
        {
            get { return scanRate; }
        }

        public double RampSlope
        {
            get { return rampSlope; }
        }

        public double ScanCalibration
        {
            get { return scanCal; }
        }

        public float ObjectiveMagnification
        {
            get { return objMag; }
        }

        public RampDirection RampDirection
        {
            get { return rampDirection; }
        }

        /// <summary>
        /// Builds a new ScanRampSpecification on each call from the current field values, so it
        /// includes any ScanLength set after loading.
        /// </summary>
        public IRampSpecification GetRampSpecification()
        {
            ScanRampSpecification specification = new ScanRampSpecification();
            specification.CameraRate = cameraRate;
            specification.Direction = rampDirection;
            specification.Polarity= polarity;
            specification.ScanLength= scanLength;
            specification.RampSlope= rampSlope;
            specification.ScanRate = scanRate;
            specification.ScanRampType= scanType;
            specification.ObjectiveMagnification = objMag;
            return specification;
        }

        public RampType RampType
        {
            get { return RampType.Scanning; }
        }

        public Guid RampId
        {
            get { return rampId; }
        }

        public int NumberOfBuckets
        {
            get
            {
                
                // SinPsi ramps report 20 buckets whatever their length or slope.
                if(ScanRampType == ScanRampType.SinPsi)
                {
                    return 20;
                }

                // Otherwise the count is scanLength × 1000 / rampSlope rounded up; for example,
                // length 10 with slope 80 gives 10000 / 80 = 125, and length 10.01 gives 125.125,
                // which becomes 126.
                Double bucketNum = Math.Ceiling(scanLength * 1000 / rampSlope);
                int numBuckets =  (int)bucketNum;
                return numBuckets;
            }
        }

        public int TriggerDelay
        {
            get 
            { 
                // Buckets divided by camera rate, times 1000, truncated to int. For example, 125
                // buckets at rate 50 give 2.5 × 1000 = 2500. The division is floating point
                // because CameraRate is a double.
                int triggerDelay = (int)((this.NumberOfBuckets/this.CameraRate) * 1000);
                return triggerDelay;
            }
        }

        /// <summary>
        /// Grab delay is in milli-seconds.
        /// </summary>
        public int GrabDelay
        {
            get
            {
                return 0;
            }
        }


        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
        }

        public bool IsTemplate
        {
            get
            {
                return false;
            }
        }
        #endregion




        #region IComparable Members

        /// <summary>
        /// Orders ramps by scan length. A null argument sorts before this ramp, since 1 is
        /// returned. Ramps whose length is zero or less sort after every positive length and
        /// compare equal to one another. Two positive lengths are compared by
        /// Common.NumberComparer.
        /// </summary>
        public int CompareTo(PiDigitalRamp value)
        {
            if (null == value)
            {
                return 1;
            }

            if (value.ScanLength <= 0)
            {
                return ScanLength <= 0 ? 0 : -1;
            }

            if (ScanLength <= 0)
            {
                return 1;
            }

            int comparison = Common.NumberComparer.Compare(ScanLength, value.ScanLength); 

            return comparison;
        }

        int IComparable.CompareTo(object obj)
        {
            // An object that is not a PiDigitalRamp becomes null through the as cast, so it
            // compares like a null argument and gives 1.
            return CompareTo(obj as PiDigitalRamp);
        }

        #endregion
    }
}
