/*
 * Implements a scan ramp that round-trips through an XML file. Load(string) deserializes a
 * CanVnPowfocScanRampFile, and Load(CanVnPowfocScanRampFile) pushes its fields into the base ramp
 * through setters; ToRampFile and Save go the other way. GenerateRamp and DeriveRamp leave this
 * ramp unchanged. They start from a ToRampFile copy, resample its trigger window for a shorter
 * scan length, rescale the sample clock, DAC update rate and bucket count, and load the result
 * into a new instance. Instances sort by scan length, with non-positive lengths after positive
 * ones.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
    [Serializable]
    public class CanVnPowfocScanRamp : CanVnPowfocRamp , IScanRamp, IComparable
    {
        #region Construction

        public CanVnPowfocScanRamp() : base()
        {
        }

        /// <summary>
        /// A null section throws ArgumentNullException, and a section of any other type throws
        /// ArgumentException, before the file the section names is loaded.
        /// </summary>
        public CanVnPowfocScanRamp( RampSectionBase rampSection )
            : this()
        {
            if( rampSection == null )
            {
                throw new ArgumentNullException("rampSection" , "[CanVnPowfocScanRamp.ctor] ramp section a null reference.");
            }

            CanVnPowfocRampSection vnSection = rampSection as CanVnPowfocRampSection;
            if( vnSection == null )
            {
                throw new ArgumentException("Invalid ramp configuration section.");
            }

            LoadRamp(vnSection);
        }

        #endregion

        #region Public

        public bool DoesRampMatchSection( CanVnPowfocRampSection rampSection , bool throwException )
        {
            bool success = true;

            double sectionCameraRate = rampSection.Comment.CameraRate;

            return success;
        }

        /// <summary>
        /// A missing file throws FileNotFoundException. Unknown XML nodes and elements are only
        /// logged, not treated as failures. A document whose root does not match the file type
        /// throws RampFileException.
        /// </summary>
        public void Load(string fileName )
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format("Ramp file not found, {0}." , fileName) , fileName);
            }

            XmlSerializer rampSerializer = new XmlSerializer(typeof(CanVnPowfocScanRampFile));

            rampSerializer.UnknownNode += unknownNodeEventHandler;
            rampSerializer.UnknownElement += unknownElementEventHandler;

            System.Xml.XmlReader reader = null;
            CanVnPowfocScanRampFile rampFile = null;

            try
            {
                reader = new System.Xml.XmlTextReader(fileName);

                if (rampSerializer.CanDeserialize(reader))
                {
                    rampFile = (CanVnPowfocScanRampFile)rampSerializer.Deserialize(reader);
                    Load(rampFile);
                }
                else
                {
                    throw new RampFileException(string.Format("Ramp file invalid, {0}.", fileName));
                }
            }
            finally
            {
                // Runs whether or not deserialization throws, so the reader is closed and the
                // static handlers are detached in every case.
                if (reader != null)
                {
                    reader.Close();
                }

                rampSerializer.UnknownNode -= unknownNodeEventHandler;
                rampSerializer.UnknownElement -= unknownElementEventHandler;
            }
        }

        public void Load( CanVnPowfocScanRampFile rampFile )
        {
            SetPztId(rampFile.PztId);
            SetNumPoints(rampFile.RampSize);
            SetRampUp(rampFile.RampUp);
            SetRampLinear(rampFile.RampLinear);
            SetRampEnd(rampFile.RampEnd);
            SetSampleClockFrequency(rampFile.SampleClockFrequency);
            SetCameraRate(rampFile.CameraRate);
            SetDacUpdateRate(rampFile.RampDacUpdateRate);
            SetRampSlope(rampFile.RampSlope);
            SetTriggerStartAddress(rampFile.TriggerStartAddress);
            SetTriggerEndAddress(rampFile.TriggerEndAddress);
            SetScanLength(rampFile.ScanLength);
            SetDacOffset(rampFile.DacOffset);
            SetNumBuckets(rampFile.Buckets);
            SetScanCalibration(rampFile.ScanCalibration);
            SetObjectiveMagnification(rampFile.ObjectiveMagnification);
            SetWavelength(rampFile.WavelengthSelect);
            scanRampType = rampFile.ScanRampType;
            polarity = rampFile.Polarity;
            isHidden = rampFile.IsHidden;

            // Applied only after every file value above has been set: first the sample buffer,
            // then the slope polarity, time-until-offset and scan offset.
            SetRampBuffer(rampFile.RampData);
            SetRampSlopePolarity();
            SetTimeUntilOffset();
            SetScanOffset();
        }

        public void Save()
        {
            Save(FileName);
        }

        /// <summary>
        /// StreamWriter creates or overwrites the file and is disposed even if serialization
        /// throws.
        /// </summary>
        public void Save( string fileName )
        {
            CanVnPowfocScanRampFile file = ToRampFile();

            using( StreamWriter writer = new StreamWriter(fileName) )
            {
                XmlSerializer rampSerializer = new XmlSerializer(typeof(CanVnPowfocScanRampFile));
                rampSerializer.Serialize(writer , file);
            }
        }

        public CanVnPowfocScanRampFile ToRampFile()
        {
            CanVnPowfocScanRampFile rampFile = new CanVnPowfocScanRampFile();

            rampFile.PztId = PztId;
            rampFile.RampSize = RampSize;
            rampFile.RampUp = RampUp;
            rampFile.RampLinear = RampLinear;
            rampFile.RampEnd = RampEnd;
            rampFile.SampleClockFrequency = SampleClockFrequency;
            rampFile.CameraRate = CameraRate;
            rampFile.RampDacUpdateRate = RampDacUpdateRate;
            rampFile.RampSlope = RampSlope;
            rampFile.TriggerStartAddress = TriggerStartAddress;
            rampFile.TriggerEndAddress = TriggerEndAddress;
            rampFile.ScanLength = ScanLength;
            rampFile.DacOffset = DacOffset;
            rampFile.Buckets = Buckets;
            rampFile.ScanCalibration = ScanCalibration;
            rampFile.ObjectiveMagnification = ObjectiveMagnification;
            rampFile.WavelengthSelect = WavelengthSelect;
            rampFile.ScanRampType = scanRampType;
            rampFile.Polarity = polarity;
            rampFile.IsHidden = isHidden;

            // Copies the samples, so the file object, and any resampling GenerateRampFile does on
            // it, never writes into this ramp's buffer.
            ushort[] rampData = new ushort[GetRampData().Length];
            GetRampData().CopyTo(rampData, 0);
            rampFile.RampData = rampData;

            return rampFile;
        }

        public CanVnPowfocScanRamp GenerateRamp( double scanLength )
        {
            CanVnPowfocScanRampFile rampFile = GenerateRampFile(scanLength);

            CanVnPowfocScanRamp ramp = new CanVnPowfocScanRamp();
            ramp.Load(rampFile);

            return ramp;
        }

        public CanVnPowfocScanRamp DeriveRamp( ScanRampSpecification specification )
        {
            if( specification == null )
            {
                throw new ArgumentNullException("specification" , "Ramp specification is a null reference.");
            }

            double rampCameraRate = CameraRate;
            double specCameraRate = specification.CameraRate;
            double oldRate = RampSlope * rampCameraRate;
            double newRate = specification.RampSlope * specCameraRate;
            // Compares sweep rates, each being slope times camera rate. For example, slope 2 at 60
            // against a spec of slope 2 at 120 gives 240 / 120 = 2, doubling the sample clock.
            double scale = newRate / oldRate;
 
            CanVnPowfocScanRampFile rampFile = GenerateRampFile(specification.ScanLength);
            rampFile.CameraRate = specification.CameraRate;
            rampFile.RampSlope = specification.RampSlope;
            // Applied on top of the resampling gain GenerateRampFile has already multiplied into
            // the clock.
            rampFile.SampleClockFrequency *= (float) scale;

            string message;
            // The frequency is in kHz, per the message. For example, 1.0 gives 65536 - 4000 =
            // 61536. Any frequency below about 0.061 makes the value negative and throws.
            double dacUpdateRate = 65536.0 - 4000.0 / rampFile.SampleClockFrequency;
            if (dacUpdateRate < 0)
            {
                message = string.Format("Error deriving scan ramp, sample clock frequency ({0}) KHz is too low.", 
                                             rampFile.SampleClockFrequency);
                throw new RampingException(message);
            }
            else
            {
                rampFile.RampDacUpdateRate = (int) (dacUpdateRate + 0.5);
            }
            
            // Reset camera frame capture information 
            int abNumberOfPoints = rampFile.TriggerEndAddress - rampFile.TriggerStartAddress;
            // Reuses dacUpdateRate for the window duration in seconds. For example, 2000 points at
            // 10 kHz last 0.2 s, so a camera rate of 120 gives 24 buckets, truncated.
            dacUpdateRate = abNumberOfPoints / (1000.0 * rampFile.SampleClockFrequency);  // ad hoc eq calc
            rampFile.Buckets = (int) (specCameraRate * dacUpdateRate);

            rampFile.ScanRampType = specification.ScanRampType;

            CanVnPowfocScanRamp ramp = new CanVnPowfocScanRamp();
            ramp.Load(rampFile);
 
            return ramp;
        }

        #endregion

        #region Internal

        internal void SetScanRate(double fringesPerFrame)
        {
            scanRate = new ScanRate(fringesPerFrame);
        }

        internal void SetHidden( bool value )
        {
            isHidden = value;
        }

        #endregion

        #region Private

        /// <summary>
        /// SetFileName runs only after Load returns, so a failed load leaves FileName unchanged.
        /// </summary>
        private void LoadRamp( CanVnPowfocRampSection rampSection )
        {
            Load(rampSection.FileName);
            DoesRampMatchSection(rampSection, true);
            SetFileName(rampSection.FileName);
        }

        private static readonly ILog log = LogManager.GetLogger(typeof(CanVnPowfocScanRamp));
        /// <summary>
        /// Kept in static fields so the same delegate instances are attached and detached in each
        /// Load call.
        /// </summary>
        private static XmlNodeEventHandler unknownNodeEventHandler = new XmlNodeEventHandler(rampSerializer_UnknownNode);
        private static XmlElementEventHandler unknownElementEventHandler = new XmlElementEventHandler(rampSerializer_UnknownElement);

        private static void rampSerializer_UnknownNode( object sender , XmlNodeEventArgs e )
        {
            if( log.IsDebugEnabled )
            {
                log.DebugFormat("Ramp file error, unknown node ({0})." , e.NodeType.ToString());
            }
        }

        private static void rampSerializer_UnknownElement( object sender, XmlElementEventArgs e )
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Ramp file error, unknown element ({0}).", e.Element.ToString());
            }
        }

        private CanVnPowfocScanRampFile GenerateRampFile( double scanLength )
        {
            string message;
            // The requested length must not exceed the current one. An equal length returns the
            // unmodified ToRampFile copy.
            if( ScanLength < scanLength )
            {
                message = string.Format("Unable to derive ramp with a longer scan length, requested ({0}) maximum ({1}) um." , 
                                            scanLength , ScanLength);
                throw new RampingException(message);
            }

            CanVnPowfocScanRampFile rampFile = ToRampFile();
            if( ScanLength != scanLength )
            {
                ushort[] ramp = GetRampData();
                ushort[] newRamp = rampFile.RampData;

                // b and a bound a sub-window centred in the trigger window, with width
                // scanLength/ScanLength of the original. For example, start 100, end 1100 and
                // ratio 0.5 give b = 350 and a = 850.
                int b = this.TriggerStartAddress + (int) ((1.0 - scanLength / ScanLength) * (this.TriggerEndAddress - this.TriggerStartAddress) / 2.0);
                int a = this.TriggerStartAddress + (int) ((1.0 + scanLength / ScanLength) * (this.TriggerEndAddress - this.TriggerStartAddress) / 2.0);

                // Copy and scale the ramp before pulling off the part to be compressed 
                double gainFraction = (ramp[this.TriggerStartAddress] - DacOffset) / (double) (ramp[b] - DacOffset);
                // gainFraction is ramp[start] over ramp[b], both measured from DacOffset. Dividing
                // each lead-in sample by it makes the lead-in finish near ramp[b], where the
                // resampled window begins. Convert.ToUInt16 throws OverflowException if a result
                // falls outside 0 to 65535.
                for( int index = 0; index < rampFile.TriggerStartAddress; ++index )
                {
                    newRamp[index] = Convert.ToUInt16((int) ((ramp[index] - DacOffset) / gainFraction) + DacOffset);
                }
       
                // Compress the ramp trigger window
                int g = RampSize - this.TriggerEndAddress;
                // g counts the tail samples after the window. The source span from b to a+g is
                // stretched over the span from TriggerStartAddress to RampSize; with RampSize
                // 1200, g = 100 and the gain is 1100 / 600, about 1.833.
                double newDetectorSampleGain = (TriggerEndAddress + g - TriggerStartAddress) / (double) (a + g - b);
                double totalInterval = 0.0;
                double remainderInterval = (newDetectorSampleGain - (int) newDetectorSampleGain);

                int count = 0;
                double rampValue = ramp[b];
                // Each source step emits int(gain) points. rampValue is a running value that
                // advances by the step's difference divided by the gain and is never reset to
                // ramp[index], so any drift carries forward.
                for( int index = b; index < a + g; ++index )
                {
                    double incrementValue = (ramp[index + 1] - ramp[index]) / newDetectorSampleGain;
                    for( int sampleIndex = 0; sampleIndex < (int) newDetectorSampleGain; sampleIndex++ )
                    {
                        newRamp[rampFile.TriggerStartAddress + count] = (ushort) rampValue;
                        rampValue += incrementValue;
                        count++;
                    }

                    totalInterval += remainderInterval;
                    // When the accumulated fraction (0.833 per step in the example) passes 1, one
                    // extra point is inserted. It is the average of the previous output and the
                    // running value, which happens about 5 steps in 6 here.
                    if( totalInterval > 1.0 )
                    {
                        totalInterval -= 1.0;
                        newRamp[rampFile.TriggerStartAddress + count] = Convert.ToUInt16((newRamp[rampFile.TriggerStartAddress + count - 1] + (ushort) rampValue) / 2);

                        rampValue += incrementValue;
                        count++;
                    }
                }

                // Left-over point that is half-integer.
                if( totalInterval > 0.5 )
                {
                    // Written at count without advancing it.
                    newRamp[rampFile.TriggerStartAddress + count] = (ushort) rampValue;
                }

                // Keeps the playback time of the stretched span equal to that of the source span.
                // For example, 600 points at 10 kHz and 1100 points at 18.33 kHz both take 60 ms.
                rampFile.SampleClockFrequency *= (float) newDetectorSampleGain;
                // Truncated here; DeriveRamp recomputes it with rounding.
                rampFile.RampDacUpdateRate = (int) (65536.0 - 4000.0 / (double) rampFile.SampleClockFrequency);

                rampFile.ScanLength = scanLength;
                // The window duration times camera rate, truncated. For example, 1000 points at
                // 18.33 kHz and 60 give 3.
                rampFile.Buckets = (int) ((rampFile.TriggerEndAddress - rampFile.TriggerStartAddress) *
                                                 rampFile.CameraRate / (rampFile.SampleClockFrequency * 1000.0));
            }

            return rampFile;
        } 

        #endregion

        #region IScanRamp Members

        public ScanRampType ScanRampType
        {
            get
            {
                return scanRampType;
            }
        }

        public RampPolarity Polarity
        {
            get
            {
                return polarity;
            }
        }

        public RampDirection RampDirection
        {
            get
            {
                return rampDirection;
            }
            internal set
            {
                rampDirection = value;
            }
        }

        /// <summary>
        /// Also replaced by SetScanRate, and not stored in the ramp file.
        /// </summary>
        public ScanRate ScanRate
        {
            get
            {
                return scanRate;
            }
            set
            {
                scanRate = value;
            }
        }

        public IRampSpecification GetRampSpecification()
        {
            ScanRampSpecification spec = new ScanRampSpecification();

            spec.CameraRate = CameraRate;
            spec.Direction = rampDirection;
            spec.Polarity = this.Polarity;
            spec.ScanLength = ScanLength;
            spec.RampSlope = RampSlope;
            spec.ScanRate = this.ScanRate;
            spec.ScanRampType = scanRampType;
            spec.ObjectiveMagnification = this.ObjectiveMagnification;

            return spec;
        }

        #endregion

        #region IRamp Members

        public RampType RampType
        {
            get
            {
                return RampType.Scanning;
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
        /// Null sorts first, then positive lengths in NumberComparer order, then non-positive
        /// lengths, which compare equal to each other. For example, 50 against 0 returns -1.
        /// </summary>
        public int CompareTo( CanVnPowfocScanRamp value )
        {
            if( value == null )
            {
                return 1;
            }

            if( ScanLength <= 0.0 )
            {
                return value.ScanLength <= 0.0 ? 0 : 1;
            }

            if( value.ScanLength <= 0.0 )
            {
                return -1;
            }

            return NumberComparer.Compare(ScanLength , value.ScanLength);
        }

        /// <summary>
        /// An object of another type becomes null through as, so it compares like null and returns
        /// 1.
        /// </summary>
        int IComparable.CompareTo( object obj )
        {
            return CompareTo(obj as CanVnPowfocScanRamp);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Load(rampFile) sets every field here except rampDirection and scanRate, which change
        /// only through their setters.
        /// </summary>
        private bool isHidden = false;
        private ScanRampType scanRampType;
        private RampPolarity polarity;
        private RampDirection rampDirection;
        private ScanRate scanRate;

        #endregion
    }
}
