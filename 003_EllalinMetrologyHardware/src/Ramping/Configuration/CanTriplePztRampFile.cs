using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    /// <summary>
    /// Represents the ramp file for the CAN based triple PZT instrument.
    /// </summary>
    public class CanTriplePztRampFile : RampFileBase
    {        
        private ushort[] rampData;
        private int pztID;
        private int nPoints;
        private double sampleClkFreq;
        private double cameraRate;
        private int updateRate;
        private float rampSlope;
        private int trigStartAddr;
        private int trigEndAddr;
        private int nBuckets;
        private int defaultRampGain;
        private double[] tripleGain = new double[3];
        private float cameraPClock;
        private int cameraHPeriod;
        private int cameraVPeriod;
        private bool largeAperture;
        private PmiRampType triplePztPmiRampType;

        /// <summary>
        /// Creates a new instance of the CanTriplePztRampFile class.
        /// </summary>
        public CanTriplePztRampFile()
        {
            this.Version = "1.0";
            this.FileName = string.Empty;
            this.triplePztPmiRampType = PmiRampType.Pmi;
        }

        /// <summary>
		/// Persists the ramp file to storage.
		/// </summary>
        public void Save()
        {
            this.Save(this.FileName);
        }

        /// <summary>
        /// Persists the ramp file to the specified storage location.
        /// </summary>
        /// <param name="fileName">The path to the file to create.</param>
        public void Save(string fileName)
        {
            SaveImplementation(fileName);
        }

        protected virtual void SaveImplementation(string fileName)
        {
            return;
        }
     
        /// <summary>
        /// Gets and sets the ID of the CAN PZT device on which this ramp file should be played.
        /// </summary>
        public int PztId
        {
            get
            {
                return this.pztID;
            }
            set
            {
                this.pztID = value;
            }
        }

        /// <summary>
        /// Gets and sets the number of samples in the ramp file data.
        /// </summary>
        public int RampSize
        {
            get
            {
                return this.nPoints;
            }
            set 
            {
                this.nPoints = value;
            }
        }

        /// <summary>
        /// Gets and sets the sample clock frequency property as a string.  This
        /// is a property required for serialization to a string format.
        /// </summary>
        [XmlElement("SampleClockFrequency")]
        public string SampleClockFrequencyAsString
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:f6}", this.sampleClkFreq);
            }
            set
            {
                this.sampleClkFreq = double.Parse(value, CultureInfo.InvariantCulture);
            }
        }
        
        /// <summary>
        /// Gets and sets the sample clock frequency.
        /// </summary>
        [XmlIgnore()]
        public double SampleClockFrequency
        {
            get
            {
                return this.sampleClkFreq;
            }
            set
            {
                this.sampleClkFreq = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the camera rate property as a string.  This is a property
        /// required for serialization.
        /// </summary>
        [XmlElement("CameraRate")]
        public string CameraRateAsString
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:f6}", this.cameraRate);
            }
            set
            {
                this.cameraRate = double.Parse(value, CultureInfo.InvariantCulture);
            }
        }
        
        /// <summary>
        /// Gets and sets the camera rate.
        /// </summary>
        [XmlIgnore()]
        public double CameraRate
        {
            get
            {
                return this.cameraRate;
            }
            set
            {
                this.cameraRate = value;
            }
        }

        /// <summary>
        /// Gets and sets the PZT update rate.
        /// </summary>
        public int RampDacUpdateRate
        {
            get
            {
                return this.updateRate;
            }
            set
            {
                this.updateRate = value;
            }
        }

        /// <summary>
        /// Gets and sets the ramp slope.
        /// </summary>
        public float RampSlope
        {
            get
            {
                return this.rampSlope;
            }
            set
            {
                this.rampSlope = value;
            }
        }

        /// <summary>
        /// Gets and sets the trigger start address.
        /// </summary>
        public int TriggerStartAddress
        {
            get
            {
                return this.trigStartAddr;
            }
            set
            {
                this.trigStartAddr = value;
            }
        }

        /// <summary>
        /// Gets and sets the trigger end address.
        /// </summary>
        public int TriggerEndAddress
        {
            get
            {
                return this.trigEndAddr;
            }
            set
            {
                this.trigEndAddr = value;
            }
        }

        /// <summary>
        /// Gets and sets the number of buckets or sections in the PZT ramp.
        /// </summary>
        public int Buckets
        {
            get
            {
                return this.nBuckets;
            }
            set
            {
                this.nBuckets = value;
            }
        }
       
        /// <summary>
        /// Gets and sets the default ramp gain.
        /// </summary>
        public int DefaultRampGain
        {
            get
            {
                return this.defaultRampGain;
            }
            set
            {
                this.defaultRampGain = value;
            }
        }

        /// <summary>
        /// Gets and sets the TripleGainA as a string.  This is a property required for
        /// serialization purposes only.
        /// </summary>
        [XmlElement("TripleGainA")]
        public string TripleGainAAsString
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:f8}", this.tripleGain[0]);
            }
            set
            {
                this.tripleGain[0] = double.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets and sets the Z Span for PZT X
        /// </summary>
        [XmlIgnore()]
        public double TripleGainA
        {
            get
            {
                return this.tripleGain[0];
            }
            set
            {
                this.tripleGain[0] = value;
            }
        }
                
        /// <summary>
        /// Gets and sets the TripleGainB as a string.  This is a property required for
        /// serialization purposes only.
        /// </summary>
        [XmlElement("TripleGainB")]
        public string TripleGainBAsString
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:f8}", this.tripleGain[1]);
            }
            set
            {
                this.tripleGain[1] = double.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets and sets the Z Span for PZT Y.
        /// </summary>
        [XmlIgnore()]
        public double TripleGainB
        {
            get
            {
                return this.tripleGain[1];
            }
            set
            {
                this.tripleGain[1] = value;
            }
        }

        /// <summary>
        /// Gets and sets the TripleGainC as a string.  This is a property required for
        /// serialization purposes only.
        /// </summary>
        [XmlElement("TripleGainC")]
        public string TripleGainCAsString
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:f8}", this.tripleGain[2]);
            }
            set
            {
                this.tripleGain[2] = double.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets and sets the Z Span for PZT Z.
        /// </summary>
        [XmlIgnore()]
        public double TripleGainC
        {
            get
            {
                return this.tripleGain[2];
            }
            set
            {
                this.tripleGain[2] = value;
            }
        }

        /// <summary>
        /// Gets and sets the camera pixel clock value.
        /// </summary>
        public float CameraPClock
        {
            get
            {
                return this.cameraPClock;
            }
            set
            {
                this.cameraPClock = value;
            }
        }

        /// <summary>
        /// Gets and sets the camera horizontal period value
        /// </summary>
        public int CameraHPeriod
        {
            get
            {
                return this.cameraHPeriod;
            }
            set
            {
                this.cameraHPeriod = value;
            }
        }

        /// <summary>
        /// Gets and sets the camera vertical period value
        /// </summary>
        public int CameraVPeriod
        {
            get
            {
                return this.cameraVPeriod;
            }
            set
            {
                this.cameraVPeriod = value;
            }
        }

        /// <summary>
        /// Gets and sets whether the instrument has a large aperture camera attached.
        /// </summary>
        public bool LargeAperture
        {
            get
            {
                return this.largeAperture;
            }
            set
            {
                this.largeAperture = value;
            }
        }

        /// <summary>
        /// Gets and sets the type of ramp that can be played.
        /// </summary>
        public PmiRampType PmiRampType
        {
            get
            {
                return this.triplePztPmiRampType;
            }
            set
            {
                this.triplePztPmiRampType = value;
            }
        }
     
        /// <summary>
        /// Gets and sets the ramp data property as an array of unsigned integers.
        /// </summary>
        [XmlIgnore()]
        [CLSCompliant(false)] 
        public ushort[] RampData
        {
            get
            {
                return this.rampData;
            }
            set
            {
                this.rampData = value;
            }
        }

        /// <summary>
        /// Gets and sets the ramp point collection as a string for serialization.
        /// This property is required for serialization, otherwise the object is
        /// serialized as an array of integers.
        ///
        /// Note: It is recommended that all arrays are stored at DAC bit resolution.
        /// The MAX value of array element indicates FULL SCALE.
        /// For example if the PZT 16-bit DAC is used for output,
        /// the output data array must be 16-bit wide with 65535 = 10V.
        /// </summary>
        [XmlElement("Points", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RampDataAsString
        {
            get
            {
                if (this.rampData != null)
                {
                    StringBuilder builder = new StringBuilder(this.rampData.Length * 5);
                    builder.Append("\r\n");
                    foreach (ushort value in this.rampData)
                    {
                        builder.Append(value.ToString());
                        builder.Append("\r\n");
                    }
                    builder.Append("  ");
                    return builder.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                ArrayList stringValues = new ArrayList();
                StringReader reader = new StringReader(value);

                string currentStringValue;
                while ((currentStringValue = reader.ReadLine()) != null)
                {
                    currentStringValue = currentStringValue.Trim();
                    if (currentStringValue.Length > 0)
                    {
                        stringValues.Add(Convert.ToUInt16(currentStringValue));
                    }
                }
                reader.Close();

                this.rampData = new ushort[stringValues.Count];
                stringValues.CopyTo(0, rampData, 0, stringValues.Count);
            }
        }
    }
}
