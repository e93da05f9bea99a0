/*
 * Matches stored ramps against a query whose criteria are the PmiRampSpecification values it
 * inherits, with a flags value choosing which criteria apply. DoesQueryMatchRamp rejects any ramp
 * whose specification is not a PmiRampSpecification, then checks each enabled criterion in turn
 * and returns false at the first failure.
 */
using System;
using System.Collections.Specialized;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class PmiRampStoreQuery : PmiRampSpecification, IRampStoreQuery
    {
        /// <summary>
        /// Values are bit masks combined with |; All sets the low 16 bits and so enables every
        /// listed criterion.
        /// </summary>
        [Flags]
        public enum QueryParameters
        {
            CameraRate = 1,
            NumberOfBuckets = 2,
            MinimumBuckets = 16,
            PmiRampType = 32,
            All = 0xFFFF,
        }
        /// <summary>
        /// Leaves queryParameters at zero, so no criterion is enabled and every ramp with a PMI
        /// specification matches.
        /// </summary>
        public PmiRampStoreQuery()
        {
        }

        public PmiRampStoreQuery(QueryParameters parameters)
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

        public bool DoesQueryMatchRamp(IRamp ramp)
        {
            BitVector32 bothParameters
                = new BitVector32(Convert.ToInt32(queryParameters));

            PmiRampSpecification input = ramp.GetRampSpecification() as PmiRampSpecification;
            if (input != null)
            {
                // The BitVector32 int indexer is true only when all bits of the mask are set, and
                // camera rates within 1.0 of each other count as equal.
                if (bothParameters[Convert.ToInt32(QueryParameters.CameraRate)]
                    && Math.Abs(CameraRate - input.CameraRate) > 1.0)
                {
                    return false;
                }
                if (bothParameters[Convert.ToInt32(QueryParameters.NumberOfBuckets)]
                    && Buckets != input.Buckets)
                {
                    return false;
                }
                // Passes when the ramp has at least MinimumBuckets buckets; with the default of 0,
                // any non-negative count passes.
                if (bothParameters[Convert.ToInt32(QueryParameters.MinimumBuckets)]
                    && MinimumBuckets > input.Buckets)
                {
                    return false;
                }
                if (bothParameters[Convert.ToInt32(QueryParameters.PmiRampType)]
                    && PmiRampType != input.PmiRampType)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        private QueryParameters queryParameters;
        private int minimumBuckets;
    }

}
