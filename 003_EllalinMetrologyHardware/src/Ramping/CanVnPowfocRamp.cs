/*
 * Holds the parameter set and sample buffer of a scan ramp, filled through protected internal
 * setters and read back through mostly read-only properties. Three derived values build on one
 * another. SetRampSlopePolarity compares the buffer at the trigger start and end addresses.
 * SetTimeUntilOffset uses that polarity to find where the ramp crosses the DAC offset, and
 * SetScanOffset turns the resulting time into a distance. They must be called in that order, after
 * the buffer, trigger addresses, clock frequency, camera rate, DAC offset and slope are set, while
 * GetTriggerFrame and TriggerDelay compute timing from the trigger start address on demand.
 */
using System;
using Ellalin.Metrology.Can;

namespace Ellalin.Metrology.Hardware.Ramping
{
    [Serializable]
    public abstract class CanVnPowfocRamp
    {
        #region Constructors

        /// <summary>
        /// Each instance gets a new RampId, and the empty file name and zero-length buffer mean
        /// FileName and GetRampData return non-null values before any setter runs.
        /// </summary>
        protected CanVnPowfocRamp()
        {
            rampId = Guid.NewGuid();
            rampFileName = String.Empty;
            rampData = new UInt16[0];
        }

        #endregion

        #region IRamp Members


        /// <summary>
        /// Returns the stored array itself, not a copy, so writes by the caller change this ramp's
        /// samples and any derived value calculated afterwards.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16[] GetRampData()
        {
            return rampData;
        }
        
        
        /// <summary>
        /// Converts the trigger start address to a time by dividing by the clock frequency times
        /// 1000, multiplies by the camera rate, and the UInt16 cast truncates to a whole frame.
        /// Example: address 5000, frequency 10 and camera rate 100 give 5000 / 10000 = 0.5, times
        /// 100 = frame 50.
        /// </summary>
        public int GetTriggerFrame()
        {
            float sampleClockFreqPerMillisecond = (float)(SampleClockFrequency * 1000.0);
            UInt16 clockCounter = (UInt16)(CameraRate * (TriggerStartAddress / sampleClockFreqPerMillisecond));
            return clockCounter;

        }
        
        
        #endregion
        
        #region Calculate Ramp Metrics

        protected internal void SetFileName(String fileName)
        {
            rampFileName = fileName;
        }

        protected internal void SetPztId(int id)
        {
            pztID = id;
        }

        protected internal void SetNumPoints(int points)
        {
            nPoints = points;
        }

        protected internal void SetRampUp(int upSegmentLength)
        {
            rampUp = upSegmentLength;
        }

        protected internal void SetRampLinear(int linearSegmentLength)
        {
            rampLinear = linearSegmentLength;
        }

        protected internal void SetRampEnd(int endSegmentLength)
        {
            rampEnd = endSegmentLength;
        }

        protected internal void SetSampleClockFrequency(double frequency)
        {
            sampleClkFreq = frequency;
        }

        protected internal void SetCameraRate(double rate)
        {
            cameraRate = rate;
        }

        protected internal void SetDacUpdateRate(int rate)
        {
            updateRate = rate;
        }

        protected internal void SetRampSlope(double slope)
        {
            rampSlope = slope;
        }

        protected internal void SetTriggerStartAddress(int address)
        {
            trigStartAddr = address;
        }

        protected internal void SetTriggerEndAddress(int address)
        {
            trigEndAddr = address;
        }

        protected internal void SetScanLength(double length)
        {
            scanLen = length;
        }

        protected internal void SetDacOffset(int dacOffset)
        {
            offset = dacOffset;
        }

        protected internal void SetNumBuckets(int buckets)
        {
            nBuckets = buckets;
        }

        /// <summary>
        /// Unlike the other setters this one is internal only, so derived classes outside this
        /// assembly cannot set the calibration.
        /// </summary>
        internal void SetScanCalibration(double factor)
        {
            scanCal = factor;
        }

        protected internal void SetObjectiveMagnification(float mag)
        {
            objMag = mag;

        }

        protected internal void SetWavelength(int wavelength)
        {
            wavelenSelect = wavelength;
        }

        /// <summary>
        /// Stores the caller's array reference; the polarity and offset calculations index into it
        /// from the trigger start address onward, so it must cover both trigger addresses and the
        /// offset crossing.
        /// </summary>
        [CLSCompliant(false)]
        protected internal void SetRampBuffer(UInt16[] buffer)
        {
            rampData = buffer;
        }

        /// <summary>
        /// The calculation reads SlopePolarity, so SetRampSlopePolarity must already have run on
        /// the current buffer.
        /// </summary>
        protected internal void SetTimeUntilOffset()
        {
            timeUntilOffset = CalculateTimeUntilOffset();
        }

        /// <summary>
        /// Uses the stored TimeUntilOffset, so call this after SetTimeUntilOffset, otherwise the
        /// result reflects an older or default time.
        /// </summary>
        protected internal void SetScanOffset()
        {
            scanOffset = CalculateScanOffset();
        }

        protected internal void SetRampSlopePolarity()
        {
            rampSlopePolarity = CalculateRampSlopePolarity();
        }

        /// <summary>
        /// Equal samples at both addresses count as positive; only a strictly higher value at the
        /// start address makes the slope negative.
        /// </summary>
        private RampSlopePolarity CalculateRampSlopePolarity()
        {
            var slopePolarity = RampSlopePolarity.Positive;
            if (rampData[TriggerStartAddress] > rampData[TriggerEndAddress])
            {
                slopePolarity = RampSlopePolarity.Negative;
            }
            return slopePolarity;
        }

        private double CalculateTimeUntilOffset()
        {
            double rampClockRate = SampleClockFrequency;
            // time until the trigger start address, rounded up to the next camera frame
            double timeUntilTrigger = TriggerStartAddress / (1000.0 * rampClockRate);
            // Rounds the trigger time up to a whole number of camera frames, and the next line
            // converts back to time, giving the start of the first frame at or after the trigger.
            double timeUntilFrame = Math.Ceiling(timeUntilTrigger * CameraRate);
            timeUntilFrame /= CameraRate;

            // determine exact time when first ramp update at or just before DAC offset occurs
            int offsetAddress, i;
            double timeUntilOffset;
            double offset = DacOffset;

            // find index where DAC offset occurs by searching beyond the trigger start address
            for (i = TriggerStartAddress;
                 SlopePolarity == RampSlopePolarity.Negative
                     ? rampData[i] > offset
                     : rampData[i] < offset;
                 i++)
            { ; }
            // The loop leaves i at the first sample at or past the offset (at or below it for a
            // negative slope, at or above for a positive one), and offsetAddress is the sample
            // just before. The ramp must cross the offset at or after the trigger start, or i runs
            // past the end of the buffer.
            offsetAddress = i - 1;

            // calculate time until DAC offset occurs
            double y1 = rampData[offsetAddress];
            double y0 = rampData[i];
            // Linear interpolation between the two samples gives a fractional index for the
            // crossing, and i - offsetAddress is always 1. Example with a positive slope: 900 at
            // index 99 and 1100 at index 100 with offset 1000 give 99 + (-100 * 1) / (-200) =
            // 99.5.
            timeUntilOffset = offsetAddress + ((y1 - offset) * (i - offsetAddress) / (y1 - y0));
            // Converts that index to time the same way as the trigger address and makes it
            // relative to the frame start. Continuing with frequency 1, trigger start 40 and
            // camera rate 100: 99.5 / 1000 = 0.0995, the frame start is ceil(0.04 * 100) / 100 =
            // 0.04, and the result is 0.0595.
            timeUntilOffset = (timeUntilOffset / (1000.0 * rampClockRate)) - timeUntilFrame;
            return timeUntilOffset;
        }

        private double CalculateScanOffset()
        {
            // Example: time 0.0595, slope 2 and camera rate 100 give 0.0595 * 2 * 100 / 1000 =
            // 0.0119.
            double adjustedTimeUntilOffset = (TimeUntilOffset * RampSlope * CameraRate / 1000.0);

            return adjustedTimeUntilOffset; // convert time to scan distance
        }
        #endregion

        #region Properties
        public string FileName
        {
            get { return rampFileName; }
        }

        public int PztId
        {
            get { return pztID; }
        }

        public int RampSize
        {
            get { return nPoints; }
        }

        public int RampUp
        {
            get { return rampUp; }
        }

        public int RampLinear
        {
            get { return rampLinear; }
        }

        public int RampEnd
        {
            get { return rampEnd; }
        }

        public double SampleClockFrequency
        {
            get { return sampleClkFreq; }
        }

        public double CameraRate
        {
            get { return cameraRate; }
        }

        public int RampDacUpdateRate
        {
            get { return updateRate; }
        }

        public double RampSlope
        {
            get { return rampSlope; }
        }

        public int TriggerStartAddress
        {
            get { return trigStartAddr; }
        }

        public int TriggerEndAddress
        {
            get { return trigEndAddr; }
        }

        /// <summary>
        /// The only property with a public setter, so scan length can change after the ramp is
        /// built without going through SetScanLength.
        /// </summary>
        public double ScanLength
        {
            get { return scanLen; }
            set { scanLen = value; }
        }

        public int DacOffset
        {
            get { return offset; }
        }

        public int Buckets
        {
            get { return nBuckets; }
        }

        public double ScanCalibration
        {
            get { return scanCal; }
        }

        public float ObjectiveMagnification
        {
            get { return objMag; }
        }

        public int WavelengthSelect
        {
            get { return wavelenSelect; }
        }

        public Guid RampId
        {
            get { return rampId; }
        }


        /// <summary>
        /// Returns the same value as Buckets.
        /// </summary>
        public int NumberOfBuckets
        {
            get { return Buckets; }
        }
        public int TriggerDelay
        {
            get
            {
                // The cast truncates toward zero; address 5000 at frequency 10 gives 500.
                Int32 intTriggerDelay = (Int32)(TriggerStartAddress / SampleClockFrequency);  // in ms
                return intTriggerDelay; 
            }
        }
        /// <summary>
        /// Always zero.
        /// </summary>
        public int GrabDelay
        {
            get { return 0; }
        }

        public RampSlopePolarity SlopePolarity
        {
            get
            {
                return rampSlopePolarity;
            }
        }
        public double ScanOffset
        {
            get { return scanOffset; }
        }
        public double TimeUntilOffset
        {
            get { return timeUntilOffset; }
        }

        #endregion

        #region Data
        // These correspond to PowFocIIParms
        private Guid rampId;
        private string rampFileName;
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

        /// <summary>
        /// The sample buffer is excluded from serialization, so a deserialized ramp carries its
        /// parameters and derived values but not its samples.
        /// </summary>
        [NonSerialized]
        private UInt16[] rampData;

        /// <summary>
        /// These derived fields are written only by SetRampSlopePolarity, SetTimeUntilOffset and
        /// SetScanOffset.
        /// </summary>
        private RampSlopePolarity rampSlopePolarity;
        private double timeUntilOffset;
        private double scanOffset;

        #endregion

    }
}
