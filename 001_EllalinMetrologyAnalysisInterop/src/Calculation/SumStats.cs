/*
 * Wraps a native sum-statistics object. Calculate passes it a point array, double array or 2D
 * window, and properties read back the point count, average, Ra, Rms, standard deviation, skew and
 * kurtosis. Every member calls CheckNullAndStatusError before touching the native object,
 * including each of the seven reads inside ToString. Copy and Reset change the native object in
 * place. Calculation errors are thrown or cleared according to doThrow, and the public Calculate
 * overloads always pass false.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class SumStats : IDisposable
    {
        /// <summary>
        /// Native object behind every member; each member reaches it only after
        /// CheckNullAndStatusError has run.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.SumStats* stats;
        /// <summary>
        /// Calls copy_sum_stats with this wrapper's native object first and s second.
        /// </summary>
        unsafe public void Copy(Ellalin.Metrology.Analysis.Core.Calculation.SumStats* s)
        {
            this.CheckNullAndStatusError();
            MF_API.SUM_STATS_API.copy_sum_stats(this.stats, s);
        }
        /// <summary>
        /// Resets this wrapper's native object in place through sum_stats_reset.
        /// </summary>
        unsafe public void Reset()
        {
            this.CheckNullAndStatusError();
            MF_API.SUM_STATS_API.sum_stats_reset(this.stats);
        }
        /// <summary>
        /// Each property runs CheckNullAndStatusError, then reads one value from the native object;
        /// nothing is cached here.
        /// </summary>
        unsafe public int Npoints
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.SUM_STATS_API.sum_stats_npoints(this.stats);
            }
        }
        unsafe public double Avg
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.SUM_STATS_API.sum_stats_avg(this.stats);
            }
        }
        /// <summary>
        /// Suppresses the code-analysis naming rule for the short name Ra, which stays as written.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        unsafe public double Ra
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.SUM_STATS_API.sum_stats_ra(this.stats);
            }
        }
        unsafe public double Rms
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.SUM_STATS_API.sum_stats_rms(this.stats);
            }
        }
        unsafe public double StdDev
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.SUM_STATS_API.sum_stats_stddev(this.stats);
            }
        }
        unsafe public double Skew
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.SUM_STATS_API.sum_stats_skew(this.stats);
            }
        }
        unsafe public double Kurtosis
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.SUM_STATS_API.sum_stats_kurtosis(this.stats);
            }
        }
        /// <summary>
        /// Order matters here: CheckNullAndStatusError first, then the native calculation, then the
        /// status check. With doThrow true, any error throws. With false, errors that stat_isError
        /// also reports throw, and the rest are cleared from the status.
        /// </summary>
        unsafe protected void Calculate(Point3DArray vector, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.CheckNullAndStatusError();
            MF_API.SUM_STATS_API.ip_Point3DStatsCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same sequence, fed the DoubleArray's native data.
        /// </summary>
        unsafe protected void Calculate(DoubleArray vector, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.CheckNullAndStatusError();
            MF_API.SUM_STATS_API.ip_Point3DStatsCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same sequence; the input comes from GetInternalWin.
        /// </summary>
        unsafe protected void Calculate(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.CheckNullAndStatusError();
            MF_API.SUM_STATS_API.ip_Point3DStatsCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same sequence for a window of double heights.
        /// </summary>
        unsafe protected void Calculate(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.CheckNullAndStatusError();
            MF_API.SUM_STATS_API.ip_Point3DStatsCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SUM_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SUM_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Public overloads always pass doThrow false.
        /// </summary>
        public void Calculate(Point3DArray vector)
        {
            this.Calculate(vector, false);
        }
        public void Calculate(DoubleArray vector)
        {
            this.Calculate(vector, false);
        }
        public void Calculate(IntWindow2D matrix)
        {
            this.Calculate(matrix, false);
        }
        public void Calculate(DoubleWindow2D matrix)
        {
            this.Calculate(matrix, false);
        }
        /// <summary>
        /// Returns the seven values comma-separated in property order: npoints, avg, ra, rms,
        /// stddev, skew, kurtosis. Each value is formatted with the current culture.
        /// </summary>
        public override unsafe string ToString()
        {
            // The boxed values go into one object array, so the params overload of String.Format
            // receives all seven values at once.
            object[] data_ = new  object [
                    7];
            double kurtosis_;
            double skew_;
            double stddev_;
            double rms_;
            double ra_;
            double avg_;
            int npoints_;

            // CheckNullAndStatusError runs before each of the seven reads, just as it does in the
            // individual properties.
            this.CheckNullAndStatusError();


            npoints_ = MF_API.SUM_STATS_API.sum_stats_npoints(this.stats);
            data_[0] = npoints_;

            this.CheckNullAndStatusError();


            avg_ = MF_API.SUM_STATS_API.sum_stats_avg(this.stats);
            data_[1] = avg_;

            this.CheckNullAndStatusError();


            ra_ = MF_API.SUM_STATS_API.sum_stats_ra(this.stats);
            data_[2] = ra_;

            this.CheckNullAndStatusError();


            rms_ = MF_API.SUM_STATS_API.sum_stats_rms(this.stats);
            data_[3] = rms_;

            this.CheckNullAndStatusError();


            stddev_ = MF_API.SUM_STATS_API.sum_stats_stddev(this.stats);
            data_[4] = stddev_;

            this.CheckNullAndStatusError();


            skew_ = MF_API.SUM_STATS_API.sum_stats_skew(this.stats);
            data_[5] = skew_;

            this.CheckNullAndStatusError();


            kurtosis_ = MF_API.SUM_STATS_API.sum_stats_kurtosis(this.stats);
            data_[6] = kurtosis_;

            return System.String.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}", data_);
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
