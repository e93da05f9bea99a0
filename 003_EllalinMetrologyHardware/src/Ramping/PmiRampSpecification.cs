namespace Ellalin.Metrology.Hardware.Ramping
{
    using System;
    using Ellalin.Metrology.Common;

    /// <summary>
    /// Holds the settings of a phase-shifting (PMI) ramp: bucket count, camera rate, aperture and
    /// PMI ramp type. Equality compares all four, the camera rate through NumberComparer.ValueEquals.
    /// </summary>
    public class PmiRampSpecification : IRampSpecification
    {
        private int buckets;
        private double cameraRate;
        private bool largeAperture;
        private PmiRampType pmiRampType = PmiRampType.Pmi;

        public int Buckets
        {
            get { return buckets; }
            set { buckets = value; }
        }

        /// <summary>
        /// Camera rate in Hz.
        /// </summary>
        public double CameraRate
        {
            get { return cameraRate; }
            set { cameraRate = value; }
        }

        public bool LargeAperture
        {
            get { return largeAperture; }
            set { largeAperture = value; }
        }

        public PmiRampType PmiRampType
        {
            get { return pmiRampType; }
            set { pmiRampType = value; }
        }

        public virtual RampType RampType
        {
            get { return RampType.Pmi; }
        }

        public override bool Equals(object obj)
        {
            PmiRampSpecification s = obj as PmiRampSpecification;
            if (s == null)
            {
                return false;
            }
            return buckets == s.Buckets
                && NumberComparer.ValueEquals(cameraRate, s.CameraRate)
                && largeAperture == s.LargeAperture
                && pmiRampType == s.PmiRampType;
        }

        public override int GetHashCode()
        {
            return buckets ^ (int)cameraRate ^ (int)pmiRampType;
        }
    }
}
