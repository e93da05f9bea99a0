/*
 * The deviation half of SurfaceStats: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees; the largest deviation of
 * the computed statistics from expected ones, and the computed statistics as text.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using Ellalin.Metrology.Analysis.Interop;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class SurfaceStats
    {
        /// <summary>
        /// Finalizer path: it passes false and leaves the release of the native object to
        /// Dispose(bool).
        /// </summary>
        ~SurfaceStats()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Copying the field and nulling it before the delete means a second call, such as the
            // finalizer after an explicit dispose, finds null and frees nothing twice.
            void* native = stats;
            stats = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public SurfaceStats()
        {
            // Allocates storage sized to the native SurfaceStats type; Dispose(bool) returns it
            // through Module1.delete.
            stats = (Ellalin.Metrology.Analysis.Core.Calculation.SurfaceStats*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.SurfaceStats));
        }

        /// <summary>
        /// Returns the largest absolute difference between the five stored statistics and the
        /// expected values. For example, differences of 0, 0.2, 0.05, 0.1 and 0 give 0.2.
        /// </summary>
        private static double CalculateError(Ellalin.Metrology.Analysis.Core.Calculation.SurfaceStats* s, int count, double average, double stdDev, double peak, double valley)
        {
            double error = Math.Abs(MF_API.SURFACE_STATS_API.sub_count(s) - count);
            error = Math.Max(error, Math.Abs(MF_API.SURFACE_STATS_API.sub_average(s) - average));
            error = Math.Max(error, Math.Abs(MF_API.SURFACE_STATS_API.sub_stdDev(s) - stdDev));
            error = Math.Max(error, Math.Abs(MF_API.SURFACE_STATS_API.sub_peak(s) - peak));
            error = Math.Max(error, Math.Abs(MF_API.SURFACE_STATS_API.sub_valley(s) - valley));
            return error;
        }

        private static string MakeString(Ellalin.Metrology.Analysis.Core.Calculation.SurfaceStats* s)
        {
            // The invariant culture keeps the decimal point a period, so the comma separators stay
            // unambiguous in any locale.
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}, {4}",
                MF_API.SURFACE_STATS_API.sub_count(s), MF_API.SURFACE_STATS_API.sub_average(s), MF_API.SURFACE_STATS_API.sub_stdDev(s),
                MF_API.SURFACE_STATS_API.sub_peak(s), MF_API.SURFACE_STATS_API.sub_valley(s));
        }
    }
}
