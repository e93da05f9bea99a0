/*
 * Tests stored scan ramps against a query. The query is itself a ScanRampSpecification that holds
 * the wanted values, and a QueryParameters bit set chooses which of those values
 * DoesQueryMatchRamp compares. Callers set the flags through the constructor or SetQueryParameters
 * and the scan length bounds through their properties, then test each ramp. IncludeHidden and
 * TemplateOnly read their bits from the same flags.
 */
using System;
using System.Collections.Specialized;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class ScanRampStoreQuery : ScanRampSpecification, IRampStoreQuery
    {
        /// <summary>
        /// With the default constructor this stays 0, so no flags are set: hidden ramps are
        /// rejected, templates are not required, and any ramp with a ScanRampSpecification matches.
        /// </summary>
        private QueryParameters queryParameters;

        /// <summary>
        /// Stored and exposed only; DoesQueryMatchRamp does not read it.
        /// </summary>
        private int minimumBuckets;

        private double minimumScanlength;
        private double maximumScanlength;

        public ScanRampStoreQuery()
        {

        }

        public ScanRampStoreQuery(QueryParameters parameters)
        {
            queryParameters = parameters;
        }

        public void SetQueryParameters(QueryParameters parameters)
        {
            queryParameters = parameters;
        }

        public int MinimumBuckets
        {
            get { return minimumBuckets; }
            set { minimumBuckets = value; }
        }

        public double MinimumScanlength
        {
            get { return minimumScanlength; }
            set { minimumScanlength = value; }
        }

        public double MaximumScanlength
        {
            get { return maximumScanlength; }
            set { maximumScanlength = value; }
        }

        public bool IncludeHidden
        {
            get
            {
                // BitVector32's indexer treats its argument as a mask, so passing the flag value
                // returns true when that bit is set in queryParameters.
                BitVector32 vals = new BitVector32(Convert.ToInt32(queryParameters));
                return vals[Convert.ToInt32(QueryParameters.IncludeHidden)];
            }
        }

        public bool TemplateOnly
        {
            get
            {
                BitVector32 vals = new BitVector32(Convert.ToInt32(queryParameters));
                return vals[Convert.ToInt32(QueryParameters.TemplateOnly)];
            }
        }

        public QueryParameters Parameters
        {
            get { return queryParameters; }
        }

        public bool DoesQueryMatchRamp(IRamp ramp)
        {
            BitVector32 vals = new BitVector32(Convert.ToInt32(queryParameters));
            bool foundRamp = true;

            ScanRampSpecification otherSpecification = ramp.GetRampSpecification() as ScanRampSpecification;

            if (!IncludeHidden && ramp.IsHidden)
            {
                return false;
            }

            if (TemplateOnly && !ramp.IsTemplate)
            {
                return false;
            }

            if (otherSpecification != null)
            {
                // Camera rates are compared through NumberComparer.ValueEqualsAbs with a tolerance
                // argument of 1.0 rather than by exact equality.
                if (vals[Convert.ToInt32(QueryParameters.CameraRate)])
                {
                    // find in the grab rate tollerance
                    if (!NumberComparer.ValueEqualsAbs(CameraRate, otherSpecification.CameraRate, 1.0))
                        return false;
                }

                if (vals[Convert.ToInt32(QueryParameters.Polarity)])
                {
                    if (Polarity != otherSpecification.Polarity)
                        return false;
                }

                if (vals[Convert.ToInt32(QueryParameters.ScanRampType)])
                {
                    if (ScanRampType != otherSpecification.ScanRampType)
                        return false;
                }

                // The bounds are inclusive: with minimum 10 and maximum 20, a ramp whose
                // ScanLength is 10 or 20 passes, and one of 8 or 25 fails.
                if (vals[Convert.ToInt32(QueryParameters.MinimumScanLength)])
                {
                    if (MinimumScanlength > otherSpecification.ScanLength)
                        return false;
                }

                if (vals[Convert.ToInt32(QueryParameters.MaximumScanLength)])
                {
                    if (MaximumScanlength < otherSpecification.ScanLength)
                        return false;
                }

                if (vals[Convert.ToInt32(QueryParameters.Direction)])
                {
                    // the quer resuit must match the objects values
                    if (Direction != otherSpecification.Direction)
                        return false;
                }

                if (vals[Convert.ToInt32(QueryParameters.ScanRate)])
                {
                    if (ScanRate != otherSpecification.ScanRate)
                    {
                        return false;
                    }
                }

                // Magnification is compared only when both sides are above zero, so a query or a
                // ramp with magnification 0 matches any magnification.
                if (
                    vals[Convert.ToInt32(QueryParameters.ObjectiveMagnification)]
                    && this.ObjectiveMagnification > 0
                    && otherSpecification.ObjectiveMagnification > 0
                    && !NumberComparer.ValueEquals(ObjectiveMagnification, otherSpecification.ObjectiveMagnification)
                    )
                {
                    return false;
                }
            }
            else
            {
                return false; // do not match; spec is NULL
            }

            return foundRamp;
        }

        /// <summary>
        /// DoesQueryMatchRamp tests these bits as masks, and it never tests ScanLength or
        /// MinimumBuckets.
        /// </summary>
        [Flags]
        public enum QueryParameters
        {
            CameraRate = 0x01,
            ScanLength = 0x02,
            Polarity = 0x04,
            Direction = 0x08,
            ScanRampType = 0x10,
            ScanRate = 0x20,
            MinimumBuckets = 0x40,
            MinimumScanLength = 0x80,
            MaximumScanLength = 0x100,
            IncludeHidden = 0x200,
            TemplateOnly = 0x400,
            ObjectiveMagnification = 0x800,

            /// <summary>
            /// All sets every defined bit, IncludeHidden and TemplateOnly among them, so hidden
            /// ramps are allowed but only templates match.
            /// </summary>
            All = 0xffff
        }
    }
}
