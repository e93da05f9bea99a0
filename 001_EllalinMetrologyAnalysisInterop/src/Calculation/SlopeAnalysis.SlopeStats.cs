/*
 * The slope statistics half of SlopeAnalysis: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees; after each slope
 * calculation the peak-to-valley and sum statistics of the slope matrix are computed into the
 * public result objects.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class SlopeAnalysis
    {
        ~SlopeAnalysis()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = slopes;
            slopes = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public SlopeAnalysis()
        {
            slopes = (Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis));
        }

        private void CalculateXStats(DoubleMatrix2D slope)
        {
            CalculateStats(slope, ref PvStatsX, ref SumStatsX);
        }

        private void CalculateYStats(DoubleMatrix2D slope)
        {
            CalculateStats(slope, ref PvStatsY, ref SumStatsY);
        }

        private void CalculateMagStats(DoubleMatrix2D slope)
        {
            CalculateStats(slope, ref PvStatsMag, ref SumStatsMag);
        }

        private static void CalculateStats(DoubleMatrix2D slope, ref PeakValleyStats pv, ref SumStats sum)
        {
            using (slope)
            {
                if (pv == null) pv = new PeakValleyStats();
                if (sum == null) sum = new SumStats();
                pv.Calculate(slope);
                sum.Calculate(slope);
            }
        }
    }
}
