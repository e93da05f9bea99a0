/*
 * Wraps a native peak-valley statistics object. It reports point count, mean, PV, and the peak and
 * valley heights, each with the integer X and Y position where it was found. Most members call
 * CheckNullAndStatusError before using the native object; AllowMultipleThreads reads and writes
 * its flag without that call. The static constructor initializes the interop layer before first
 * use. Calculate accepts arrays and 2D windows and throws or clears native errors according to
 * doThrow, and the public overloads pass false.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class PeakValleyStats : IDisposable
    {
        /// <summary>
        /// Native object that every property reads and every Calculate, Copy and Reset writes.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* stats;
        /// <summary>
        /// The runtime runs this once, before the first instance or static member is used, so
        /// interop is ready before any native call.
        /// </summary>
        static PeakValleyStats()
        {
            InteropInitializer.Initialize();
        }
        /// <summary>
        /// Calls copy_peakValleyStats with this wrapper's native object first and s second.
        /// </summary>
        unsafe public void Copy(Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats* s)
        {
            CheckNullAndStatusError();
            MF_API.PV_STATS_API.copy_peakValleyStats(this.stats, s);
        }
        /// <summary>
        /// Resets this wrapper's native object in place through peakValleyStats_reset.
        /// </summary>
        unsafe public void Reset()
        {
            this.CheckNullAndStatusError();
            MF_API.PV_STATS_API.peakValleyStats_reset(this.stats);
        }
        /// <summary>
        /// Each property runs CheckNullAndStatusError, then reads one value from the native object;
        /// nothing is cached.
        /// </summary>
        unsafe public int Npoints
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_npoints(this.stats);
            }
        }
        unsafe public double Mean
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_mean(this.stats);
            }
        }
        unsafe public double Peak
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_peak(this.stats);
            }
        }
        /// <summary>
        /// Integer position, unlike the double-valued Peak; read PeakX and PeakY together for the
        /// peak's location.
        /// </summary>
        unsafe public int PeakX
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_peakx(this.stats);
            }
        }
        unsafe public int PeakY
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_peaky(this.stats);
            }
        }
        unsafe public double Valley
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_valley(this.stats);
            }
        }
        /// <summary>
        /// Integer position of the valley, paired with ValleyY.
        /// </summary>
        unsafe public int ValleyX
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_valleyx(this.stats);
            }
        }
        unsafe public int ValleyY
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_valleyy(this.stats);
            }
        }
        unsafe public double PV
        {
            get
            {
                this.CheckNullAndStatusError();
                return MF_API.PV_STATS_API.peakValleyStats_pv(this.stats);
            }
        }
        /// <summary>
        /// Unlike the other members, this property skips CheckNullAndStatusError in both
        /// directions.
        /// </summary>
        unsafe public bool AllowMultipleThreads
        {
            [return: MarshalAs(UnmanagedType.U1)] get
            {
                return MF_API.PV_STATS_API.peakValleyStats_allowMultipleThreads(this.stats);
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                MF_API.PV_STATS_API.peakValleyStats_setAllowMultipleThreads(this.stats, value);
            }
        }
        /// <summary>
        /// CheckNullAndStatusError runs, then the native calculation, then the status check. With
        /// doThrow true, any error throws. With false, errors that stat_isError reports throw, and
        /// the rest are cleared so the status reads clean afterwards.
        /// </summary>
        unsafe protected void Calculate(Point3DArray vector, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.CheckNullAndStatusError();
            MF_API.PV_STATS_API.ip_Point3DPeakValleyStatsCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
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
            MF_API.PV_STATS_API.ip_Point3DPeakValleyStatsCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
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
            MF_API.PV_STATS_API.ip_Point3DPeakValleyStatsCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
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
            MF_API.PV_STATS_API.ip_Point3DPeakValleyStatsCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.PV_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.PV_STATS_API.stats_statusMan(this.stats));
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
        /// Releases through Dispose(true), the managed path.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);  // This object will be cleaned up by the Dispose method.
        }
    }
}
