using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class CanTriplePztPmiRamp : CanTriplePztRamp, IPmiRamp, IRamp
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (CanTriplePztPmiRamp));

        public CanTriplePztPmiRamp() : base()
        {
            this.PmiRampType = PmiRampType.Pmi;
        }

        public CanTriplePztPmiRamp(RampSectionBase rampSection) : base()
        {
            if (rampSection == null)
            {
                throw new ArgumentNullException("rampSection", "CanTriplePztPmiRamp configuration section a null reference.");
            }
            if (!(rampSection is CanTriplePztRampSection))
            {
                throw new ArgumentException("CanTriplePztPmiRamp invalid ramp configuration section.");
            }

            this.LoadRamp(rampSection as CanTriplePztRampSection);
        }


        public bool DoesRampMatchSection(CanTriplePztRampSection rampSection, bool throwException)
        {
            bool isSame = true;

            int sectionBuckets = rampSection.Comment.Buckets;

            return isSame;
        }

        public void Load(CanTriplePztPmiRampFile rampFile)
        {
            this.PztId = rampFile.PztId;
            this.RampSize = rampFile.RampSize;
            this.rampUp = rampFile.RampUp;
            this.rampLinear = rampFile.RampLinear;
            this.rampEnd = rampFile.RampEnd;
            this.SampleClockFrequency = rampFile.SampleClockFrequency;
            this.CameraRate = rampFile.CameraRate;
            this.RampDacUpdateRate = rampFile.RampDacUpdateRate;
            this.RampSlope = rampFile.RampSlope;
            this.TriggerStartAddress = rampFile.TriggerStartAddress;
            this.TriggerEndAddress = rampFile.TriggerEndAddress;
            this.Buckets = rampFile.Buckets;
            this.DefaultRampGain = rampFile.DefaultRampGain;
            this.TripleGainA = rampFile.TripleGainA;
            this.TripleGainB = rampFile.TripleGainB;
            this.TripleGainC = rampFile.TripleGainC;
            this.rampLinearity = rampFile.RampLinearity;
            this.rampTrim = rampFile.RampTrim;
            this.CameraPClock = rampFile.CameraPClock;
            this.CameraHPeriod = rampFile.CameraHPeriod;
            this.CameraVPeriod = rampFile.CameraVPeriod;
            this.LargeAperture = rampFile.LargeAperture;
            this.SetRampData(rampFile.RampData);
            this.RampGain = this.DefaultRampGain;
            this.PmiRampType = rampFile.PmiRampType;

            this.rampSlopePolarity = this.CalculateRampSlopePolarity();
        }

        public CanTriplePztPmiRampFile ToRampFile()
        {
            CanTriplePztPmiRampFile rampFile = new CanTriplePztPmiRampFile();

            rampFile.PztId = this.PztId;
            rampFile.RampSize = this.RampSize;
            rampFile.RampUp = this.rampUp;
            rampFile.RampLinear = this.rampLinear;
            rampFile.RampEnd = this.rampEnd;
            rampFile.SampleClockFrequency = this.SampleClockFrequency;
            rampFile.CameraRate = this.CameraRate;
            rampFile.RampDacUpdateRate = this.RampDacUpdateRate;
            rampFile.RampSlope = this.RampSlope;
            rampFile.TriggerStartAddress = this.TriggerStartAddress;
            rampFile.TriggerEndAddress = this.TriggerEndAddress;
            rampFile.Buckets = this.Buckets;
            rampFile.DefaultRampGain = this.DefaultRampGain;
            rampFile.TripleGainA = this.TripleGainA;
            rampFile.TripleGainB = this.TripleGainB;
            rampFile.TripleGainC = this.TripleGainC;
            rampFile.RampLinearity = this.rampLinearity;
            rampFile.RampTrim = this.rampTrim;
            rampFile.CameraPClock = this.CameraPClock;
            rampFile.CameraHPeriod = this.CameraHPeriod;
            rampFile.CameraVPeriod = this.CameraVPeriod;
            rampFile.LargeAperture = this.LargeAperture;
            rampFile.PmiRampType = this.PmiRampType;

            // must deep copy the array!!!
            ushort[] rampData = this.GetRampData();
            ushort[] copiedRamp = new ushort[rampData.Length];
            rampData.CopyTo(copiedRamp, 0);

            rampFile.RampData = copiedRamp;

            return rampFile;
        }


        #region CanTriplePztRamp Implementation

        /// <summary>
        /// Generate the ramp specifically for the PmiRamp and the tripleRamp.
        /// The main changes have to do with generating a settling period in the middle of the ramp.
        /// </summary>
        protected override void GenerateImpl()
        {
            int dither = this.CameraVPeriod / 2; // dither in NS
            int denom = this.Buckets <= 9 ?
                4 * dither :  // for 8, 9 buckets it is 4!; wild guess!
                8 * dither; // for 21, 23, 25 buckets it is 8; wild guess!

            if (this.TriggerStartAddress == 0) // not given in ramp.csv
            {
                this.CalculateRampStartEnd();

                double factor = 1.0;  // Not sure what this should be, the initial implementation was one!

                // The number of DAC samples in the linear section
                this.rampLinear = (int)(factor * dither * this.NumberOfBuckets);

                this.TriggerStartAddress = this.rampUp + this.rampStart;
                this.TriggerEndAddress = this.rampUp + this.rampStart + this.rampLinear;

                // The clock frequency in hertz
                this.SampleClockFrequency = this.CameraPClock / this.CameraHPeriod * (float)1E3;

                this.RampSize = this.rampUp + this.rampStart + this.rampEnd + this.rampLinear + 1 + 5;

                // The zero element becomes the first element when we do a wake up.
                this.SetRampData(new ushort[this.RampSize]);
            }

            int halfLinear = this.TriggerStartAddress - this.rampUp;
            int peak = 16383;

            c0 = 0;
            c1 = -360.0 / denom;
            c2 = 4 * this.rampLinearity / ((double)denom * denom);
            c3 = 8 * this.rampTrim / ((double)denom * denom * denom);

            // Normalize with respect to the mid point of the linear segment
            int midPoint = this.rampUp + halfLinear + this.rampLinear / 2;
            double x = this.rampUp + halfLinear - midPoint;

            double lx = this.RampF(x) - this.RampF(x + this.rampLinear);
            double lxdx = this.RampFD(x);
            double lxdotx = this.RampFD(x + this.rampLinear);

            double slopex = lxdx / (2 * halfLinear);
            double slopexx = lxdotx / (2 * this.rampEnd);

            // Area of the left and the right triangles.
            double trianglex = -slopex * halfLinear * halfLinear;
            double trianglexx = -slopexx * this.rampEnd * this.rampEnd;

            // Area of the ramp region = lx + trianglex + trianglexx
            double area = lx + trianglex + trianglexx;

            // Scale factor that maps the area onto the peak count.
            double normalization = peak / area;

            // ensure that we have twice the area under the left and right triangles
            // for when the number of clock reference counts is large.
            // The normalization is not perfect, since the area from the
            // edge to the first point is not the same as that under the rectangle
            // but we are within 2 ns and as the number of clock counts increase the
            // our approximation gets better.
            int numberOfRampUpTriangles = this.rampUp / 3;
            int numberOfRampDownTriangles = this.rampUp / 3;
            int numberOfRampLinear = this.rampUp - numberOfRampUpTriangles - numberOfRampDownTriangles;
            double illustrativeAreaSlope = 2 * area / (2 * numberOfRampLinear + numberOfRampUpTriangles + numberOfRampDownTriangles);

            illustrativeAreaSlope = illustrativeAreaSlope * normalization;  // Area now in units of RampGain counts.

            slopex = slopex * normalization; // Area left, in units of RampGain count per sample
            c0 = c0 * normalization; // poly coefficients
            c1 = c1 * normalization; // poly coefficients
            c2 = c2 * normalization; // poly coefficients
            c3 = c3 * normalization; // poly coefficients
            slopexx = slopexx * normalization; // Area right

            // build the ramp
            double count = 0;
            int index = 0; // index into the ramp 

            ushort[] ramp = this.GetRampData();

            double areaIllustrated = illustrativeAreaSlope / numberOfRampUpTriangles;
            int ptCount;
            for (ptCount = 0; ptCount < numberOfRampUpTriangles; ptCount++)
            {
                ramp[index++] = (ushort)Math.Round(count += areaIllustrated * (ptCount + 0.5));
            }

            for (ptCount = 0; ptCount < numberOfRampLinear; ptCount++)
            {
                ramp[index++] = (ushort)Math.Round(count += illustrativeAreaSlope);
            }

            areaIllustrated = illustrativeAreaSlope / numberOfRampDownTriangles;
            for (ptCount = numberOfRampDownTriangles - 1; ptCount >= 0; ptCount--)
            {
                ramp[index++] = (ushort)Math.Round(count += areaIllustrated * (ptCount + 0.5));
            }

            if (ramp[index - 1] != peak) log.ErrorFormat("Ramp peak at {0} : should be {1}", ramp[index - 1], peak);

            for (ptCount = 0; ptCount < halfLinear; ptCount++)
            {
                ramp[index++] = (ushort)Math.Round(count += 2 * slopex * (ptCount + 0.5));
            }

            x = this.rampUp + halfLinear - midPoint + 0.5;

            // middle is left to right along the x-axis
            for (ptCount = 0; ptCount < this.rampLinear; ptCount++)
            {
                ramp[index++] = (ushort)Math.Round(count += this.RampFD(x));
                x++;
            }

            // right bend 
            for (ptCount = -this.rampEnd; ptCount <= 0; ptCount++)
            {
                ramp[index++] = (ushort)Math.Round(count += -2 * slopexx * (ptCount + 0.5));
            }

            if (ramp[index - 1] != 0) log.ErrorFormat("Ramp ended at {0} : should be zero!", ramp[index - 1]);

            this.RampDataGenerationCount++;
        }

        /// <summary>
        /// Calculate the start and end of the ramp based on the CameraRate
        /// </summary>
        private void CalculateRampStartEnd()
        {
            double factor = 1.0;  // fudge factor
            int quarterPeriodInNs = this.CameraVPeriod / 2;
            if (quarterPeriodInNs < 1000 && this.CameraRate > 120.0)
            {
                this.rampUp = (int)(factor * quarterPeriodInNs * 8);
                this.rampStart = (int)(factor * quarterPeriodInNs * 8) - 50;
            }
            else if (quarterPeriodInNs < 1000 && this.CameraRate > 40.0)
            {
                this.rampUp = (int)(factor * quarterPeriodInNs * 5);
                this.rampStart = (int)(factor * quarterPeriodInNs * 1) - 50;
            }
            else if (quarterPeriodInNs < 1000)
            {
                this.rampUp = (int)(factor * quarterPeriodInNs * 2.5);
                this.rampStart = (int)(factor * quarterPeriodInNs * 0.5) - 50;
            }
            else
            {
                this.rampUp = (int)(factor * quarterPeriodInNs * 1.5);
                this.rampStart = (int)(factor * quarterPeriodInNs * 0.4) - 50;
            }

            this.rampEnd = (int)(factor * quarterPeriodInNs) - 50;
        }

        /// <summary>
        /// LoadImpl the ramp xml file
        /// </summary>
        /// <param name="fileName">fully qualified ramp file name</param>
        protected override void LoadImpl(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format("Ramp file not found, {0}.", fileName), fileName);
            }

            XmlSerializer rampSerializer = new XmlSerializer(typeof(CanTriplePztPmiRampFile));
            rampSerializer.UnknownNode += unknownNodeEventHandler;
            rampSerializer.UnknownElement += unknownElementEventHandler;

            XmlReader rampReader = null;


            try
            {
                XmlTextReader textReader = new XmlTextReader(fileName);
                textReader.XmlResolver = null;
                rampReader = textReader;

                if (rampSerializer.CanDeserialize(rampReader))
                {
                    CanTriplePztPmiRampFile rampFile = (CanTriplePztPmiRampFile)rampSerializer.Deserialize(rampReader);
                    this.Load(rampFile);
                }
                else
                {
                    throw new RampFileException(string.Format("Ramp file invalid, {0}.", fileName));
                }
            }
            finally
            {
                if (rampReader != null)
                {
                    rampReader.Close();
                }
                rampSerializer.UnknownNode -= unknownNodeEventHandler;
                rampSerializer.UnknownElement -= unknownElementEventHandler;
            }
        }

        /// <summary>
        /// Save the ramp xml data to the fully qualified fileName
        /// </summary>
        /// <param name="fileName">fully qualified ramp file name</param>
        protected override void SaveImpl(string fileName)
        {
            CanTriplePztPmiRampFile rampFile = this.ToRampFile();

            using (StreamWriter rampWriter = new StreamWriter(fileName))
            {
                XmlSerializer rampSerializer = new XmlSerializer(typeof(CanTriplePztPmiRampFile));

                // Serialize using the StreamWriter.
                rampSerializer.Serialize(rampWriter, rampFile);
            }
        }

        /// <summary>
        /// The trigger needs to become more sophisticated and calculated from a
        /// correlation function to ensure time integration at the expected time.
        /// However, we can calculate the first approxiamation as the time
        /// (TriggerStartAddress * DacUpdatePeriod) * CameraRate.
        /// In the PmiRamp we are going to start the trigger at the mid point of
        /// the A and B buckets.
        /// </summary>
        /// <returns></returns>
        protected override int CalculateTriggerFrame()
        {
            float dacUpdatePeriod = (float)(this.SampleClockFrequency * 1000.0); //ms
            int triggerFrame = (ushort)(this.CameraRate * (this.TriggerStartAddress / dacUpdatePeriod) + 0.5); //ms

            return triggerFrame;
        }

        #endregion

        #region Private helper methods

        /// <summary>
        /// Sets the properties of this instance to the 
        /// properites in the configuration section.
        /// </summary>
        private void LoadRamp(CanTriplePztRampSection rampSection)
        {
            this.Load(rampSection.FileName);
            this.DoesRampMatchSection(rampSection, true);

            this.FileName = rampSection.FileName;
            this.PmiRampType = (PmiRampType)Enum.Parse(typeof(PmiRampType), rampSection.RampType.ToString());
        }

        /// <summary>
        /// event handler for unkown node in the configuration file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void rampSerializer_UnknownNode(object sender, XmlNodeEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Ramp file error, unknown node ({0}).", e.NodeType.ToString());
            }
        }

        /// <summary>
        /// event handler for unkown element in configuration file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void rampSerializer_UnknownElement(object sender, XmlElementEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Ramp file error, unknown element ({0}).", e.Element.ToString());
            }
        }

        // equations for TripleRamp and the PmiRamp are identical to support
        // extra setting period in the middle of the TripleRamp!!!
        private double RampF(double x)
        {
            return ((this.c3 * x + this.c2) * x + this.c1) * x + this.c0;
        }

        private double RampFD(double x)
        {
            return (3 * this.c3 * x + 2 * this.c2) * x + this.c1;
        }

        /// <summary>
        /// Calculate if the ramp is ramping up or down
        /// </summary>
        private RampSlopePolarity CalculateRampSlopePolarity()
        {
            ushort[] rampData = this.GetRampData();
            RampSlopePolarity slopeDirection = RampSlopePolarity.Positive;

            if (rampData[this.TriggerStartAddress] > rampData[this.TriggerEndAddress])
            {
                slopeDirection = RampSlopePolarity.Negative;
            }

            return slopeDirection;
        }

        #endregion

        #region Private Data
        private static XmlNodeEventHandler unknownNodeEventHandler = new XmlNodeEventHandler(rampSerializer_UnknownNode);
        private static XmlElementEventHandler unknownElementEventHandler = new XmlElementEventHandler(rampSerializer_UnknownElement);
        private int rampUp;
        private int rampStart;
        private int rampLinear;
        private int rampEnd;
        private float rampLinearity;
        private float rampTrim;
        private double c0;
        private double c1;
        private double c2;
        private double c3;
        private RampSlopePolarity rampSlopePolarity;
        private RampDirection rampDirection;
        #endregion

        #region Public Properties

        public int RampUp
        {
            get { return this.rampUp; }
        }

        public int RampLinear
        {
            get { return this.rampLinear; }
        }

        public int RampEnd
        {
            get { return this.rampEnd; }
        }

        public float RampLinearity
        {
            get { return this.rampLinearity; }
            set { this.rampLinearity = value; }
        }

        public float RampTrim
        {
            get { return this.rampTrim; }
            set { this.rampTrim = value; }
        }

        public RampSlopePolarity SlopePolarity
        {
            get { return this.rampSlopePolarity; }
        }

        public override RampType RampType
        {
            get { return RampType.Pmi; }
        }

        public override int TriggerDelay
        {
            get
            {
                int delay = (int)(this.TriggerStartAddress / this.SampleClockFrequency);

                return delay;
            }
        }

        public override int GrabDelay
        {
            get
            {
                return 0;
            }
        }

        public override RampDirection RampDirection
        {
            get { return rampDirection; }
            internal set { this.rampDirection = value; }
        }

        public override bool IsHidden
        {
            get { return false; }
        }

        public override bool IsTemplate
        {
            get { return false; }
        }
        #endregion
    }
}
