/*
 * Supplies the shared state and plumbing for triple-PZT ramps. Plain properties hold the ramp,
 * timing, trigger, camera and gain settings. The public Load, Save, Generate and GetTriggerFrame
 * calls each forward to a protected virtual hook that subclasses override. The hooks do nothing by
 * default and CalculateTriggerFrame returns 0, so a subclass that overrides none of them loads,
 * saves and generates nothing. The three per-PZT gain factors are kept relative to RampGain, so
 * RampGain has to be set before the scaled gain getters and setters are used.
 */
using System;
using System.Data.OleDb;

using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;


namespace Ellalin.Metrology.Hardware.Ramping
{
    //
    //  Abstract class that groups the attributes required for all ramp types.
    //
    public abstract class CanTriplePztRamp : IRamp
    {
        #region Construction
        /// <summary>
        /// Starts every ramp with a fresh identifier, an empty file name and an empty sample array
        /// rather than null. All three PZTs start at unit gain, so each scaled gain initially
        /// equals RampGain.
        /// </summary>
        protected CanTriplePztRamp()
        {
            rampId = Guid.NewGuid();
            this.rampFileName = String.Empty;
            this.rampData = new ushort[0];
            tripleGain[0] = 1.0;
            tripleGain[1] = 1.0;
            tripleGain[2] = 1.0;
        }

        /// <summary>
        /// Reads nothing from the section, so the result is the same as the parameterless
        /// constructor.
        /// </summary>
        protected CanTriplePztRamp( RampSectionBase rampSection )
            : this()
        {
        }
        #endregion
        #region Public
        public void Load( String fileName )
        {
            LoadImpl(fileName);
        }
        /// <summary>
        /// Saves to the current FileName, which is an empty string until something assigns it.
        /// </summary>
        public void Save()
        {
            this.Save(this.FileName);
        }
        public void Save( String fileName )
        {
            SaveImpl(fileName);
        }

        /// <summary>
        /// Only buckets, camera rate, aperture and PMI ramp type are carried into the
        /// specification; trigger addresses, gains and timing are not.
        /// </summary>
        public IRampSpecification GetRampSpecification()
        {
            PmiRampSpecification spec = new PmiRampSpecification();
            spec.Buckets = this.Buckets;
            spec.CameraRate = this.CameraRate;
            spec.LargeAperture = this.LargeAperture;
            spec.PmiRampType = PmiRampType;
            return spec;
        }
        // The balance of the members of IPztRamp are implemented here,
        // the inheriting classes must implement functions for loading and saving
        // device specific ramps.

        public void Generate()
        {
            GenerateImpl();
        }

        /// <summary>
        /// Returns the stored array itself, so changes the caller makes to it alter this ramp's
        /// samples.
        /// </summary>
        [CLSCompliant(false)]
        public UInt16[] GetRampData()
        {
            return this.rampData;
        }

        public int GetTriggerFrame()
        {
            return this.CalculateTriggerFrame();
        }
        /// <summary>
        /// Empty by default, so Load and Save have no effect unless a subclass overrides these
        /// hooks.
        /// </summary>
        protected virtual void LoadImpl( String fileName )
        {
        }

        protected virtual void SaveImpl( String fileName )
        {
        }

        /// <summary>
        /// Without an override, Generate leaves rampData exactly as it was.
        /// </summary>
        protected virtual void GenerateImpl()
        {
        }

        protected virtual int CalculateTriggerFrame()
        {
            return 0;
        }

        /// <summary>
        /// Keeps the caller's array reference without copying it or checking its length against
        /// RampSize.
        /// </summary>
        [CLSCompliant(false)]
        public void SetRampData( UInt16[] data )
        {
            this.rampData = data;
        }
        #endregion
        #region Accessors
        //Properties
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
        /// The raw integer that DefaultPztGain turns into a fraction.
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
        /// Base for all three scaled gains. Changing it changes what ScaledTripleGainA, B and C
        /// return, without touching the stored factors.
        /// </summary>
        public int RampGain
        {
            get
            {
                return rampGain;
            }
            set
            {
                rampGain = value;
            }
        }
        //The UInt32 values can be sent to the PMI triple PZT driver boards
        //to set the unshared AC and DC voltages on each PZT.
        [CLSCompliant(false)]
        public UInt32 ScaledTripleGainA
        {
            get
            {
                // Example: RampGain 1000 and factor 0.75 give 750. Math.Round rounds halves to
                // even, so 2.5 gives 2. Convert.ToUInt32 throws OverflowException when the rounded
                // product is negative or above UInt32.MaxValue.
                double gain = Math.Round(this.rampGain * tripleGain[0]);
                return Convert.ToUInt32(gain);
            }
            set
            {
                // Stores the factor relative to the current RampGain, so 500 with RampGain 1000
                // stores 0.5. RampGain must already be set and nonzero; a zero RampGain makes the
                // stored factor infinity or NaN.
                tripleGain[0] = value / (double)this.RampGain;
            }
        }
        [CLSCompliant(false)]
        public UInt32 ScaledTripleGainB
        {
            get
            {
                double gain = Math.Round(this.rampGain * tripleGain[1]);
                return Convert.ToUInt32(gain);
            }
            set
            {
                tripleGain[1] = value / (double)this.RampGain;
            }
        }
        [CLSCompliant(false)]
        public UInt32 ScaledTripleGainC
        {
            get
            {
                double gain = Math.Round(this.rampGain * tripleGain[2]);
                return Convert.ToUInt32(gain);
            }
            set
            {
                tripleGain[2] = value / (double)this.RampGain;
            }
        }
        // The gain values that are set by the ramp editor.
        public double TripleGainA
        {
            get
            {
                return tripleGain[0];
            }
            set
            {
                // Setting a factor directly moves the matching scaled gain in proportion; for
                // example, 0.5 halves it.
                tripleGain[0] = value;
            }
        }

        public double TripleGainB
        {
            get
            {
                return tripleGain[1];
            }
            set
            {
                tripleGain[1] = value;
            }
        }
        public double TripleGainC
        {
            get
            {
                return tripleGain[2];
            }
            set
            {
                tripleGain[2] = value;
            }
        }

        public int RampDataGenerationCount
        {
            get
            {
                return rampDataGenerationCount;
            }
            set
            {
                rampDataGenerationCount = value;
            }
        }

        public String FileName
        {
            get
            {
                return this.rampFileName;
            }
            set
            {
                this.rampFileName = value;
            }
        }

        public PmiRampType PmiRampType
        { 
            get
            {
                return triplePztPmiRampType;
            }
            set
            {
                triplePztPmiRampType = value;
            }
        }
        #endregion
        #region Private Fields
        /// <summary>
        /// Set to a new Guid at construction; RampId can replace it.
        /// </summary>
        private Guid rampId;
        private int rampGain;
        private String rampFileName;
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
        private float cameraPClock;
        private int cameraHPeriod;
        private int cameraVPeriod;
        private bool largeAperture;
        private UInt16[] rampData;
        private int rampDataGenerationCount;
        /// <summary>
        /// Per-PZT factors for A, B and C at indices 0, 1 and 2. The length is fixed at three, and
        /// the constructor sets each factor to 1.0.
        /// </summary>
        private double[] tripleGain = new double[3];
        private PmiRampType triplePztPmiRampType;
        #endregion
        #region IRamp Members

        public Guid RampId
        {
            get
            {
                return rampId;
            }
            set
            {
                rampId = value;
            }
        }

        /// <summary>
        /// Every concrete ramp must supply the abstract members: type, trigger and grab delays,
        /// direction, and the hidden and template flags.
        /// </summary>
        public abstract RampType RampType { get; }

        /// <summary>
        /// Same value as Buckets, exposed under the IRamp name.
        /// </summary>
        public int NumberOfBuckets
        {
            get 
            {
                return Buckets;
            }
        }

        public double DefaultPztGain
        {
            get
            {
                // Adds one and divides by 16384. For example, 16383 gives 1.0, 8191 gives 0.5 and
                // 0 gives about 0.00006.
                return ((double)this.defaultRampGain + 1) / 16384;
            }
        }

        public abstract int TriggerDelay { get; }

        public abstract int GrabDelay { get; }


        /// <summary>
        /// The setter is internal, so only code in this assembly can change the direction.
        /// </summary>
        public abstract RampDirection RampDirection { get; internal set; }

        public abstract bool IsHidden { get; }

        public abstract bool IsTemplate { get; }

        #endregion
    }
}
