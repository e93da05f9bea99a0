/*
 * Wraps a native median calculation. Calculate passes it a point array, double array or 2D window,
 * and throws whenever the status then reports an error, with no clearing. MedianValue and
 * NumberOfPoints read the result back from the native object on each access. ToString formats
 * those same two values.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class Median : IDisposable
    {
        /// <summary>
        /// Native object that holds the inputs and results of the last calculation run through this
        /// wrapper.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.Median* stats;
        unsafe public double MedianValue
        {
            get
            {
                return MF_API.MEDIAN_API.median_median(this.stats);
            }
        }
        unsafe public int NumberOfPoints
        {
            get
            {
                return MF_API.MEDIAN_API.median_npoints(this.stats);
            }
        }
        /// <summary>
        /// Any status error throws; none is cleared, unlike the doThrow-false paths of the
        /// statistics wrappers.
        /// </summary>
        unsafe public void Calculate(Point3DArray vector)
        {
            MF_API.MEDIAN_API.ip_Point3DMedianCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.MEDIAN_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.MEDIAN_API.stats_statusMan(this.stats));
            }
        }
        /// <summary>
        /// Same as the point array overload, fed the DoubleArray's native data.
        /// </summary>
        unsafe public void Calculate(DoubleArray vector)
        {
            MF_API.MEDIAN_API.ip_Point3DMedianCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.MEDIAN_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.MEDIAN_API.stats_statusMan(this.stats));
            }
        }
        /// <summary>
        /// Same check; the input comes from GetInternalWin.
        /// </summary>
        unsafe public void Calculate(IntWindow2D matrix)
        {
            MF_API.MEDIAN_API.ip_Point3DMedianCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.MEDIAN_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.MEDIAN_API.stats_statusMan(this.stats));
            }
        }
        unsafe public void Calculate(DoubleWindow2D matrix)
        {
            MF_API.MEDIAN_API.ip_Point3DMedianCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.MEDIAN_API.stats_statusMan(this.stats)))
            {
                throw MF_Std.StdStats.exception_FromStatus(MF_API.MEDIAN_API.stats_statusMan(this.stats));
            }
        }
        /// <summary>
        /// Returns the point count then the median, comma-separated and formatted with the current
        /// culture. For example, 5 points with median 2.5 give "5, 2.5" under a culture that uses a
        /// period as the decimal mark.
        /// </summary>
        public override unsafe string ToString()
        {
            int npoints_;
            double median_ = MF_API.MEDIAN_API.median_median(this.stats);
            npoints_ = MF_API.MEDIAN_API.median_npoints(this.stats);
            return System.String.Format("{0}, {1}", npoints_, median_);
        }
        /// <summary>
        /// Releases through Dispose(true), the managed path.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);  // This object will be cleaned up by the Dispose method.
        }
    }
}
