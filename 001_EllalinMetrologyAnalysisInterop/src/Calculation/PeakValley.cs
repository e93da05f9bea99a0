/*
 * Wraps a native peak-to-valley object and pairs it with a UnitManager for height values. Each
 * Calculate first points that manager at the input's own converter and then runs the native
 * calculation. Peak, Valley and PV wrap raw native values with the manager, so they carry whatever
 * converter the last Calculate set. Npoints and AllowMultipleThreads go straight to the native
 * object. Dispose(bool) releases the native side and then always disposes the unit manager.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class PeakValley : IDisposable
    {
        /// <summary>
        /// Native object read by every property and written by every Calculate.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.PeakValley* stats;
        /// <summary>
        /// This is a readonly reference, but each Calculate replaces the converter it holds. It is
        /// disposed only on the disposing path of Dispose(bool).
        /// </summary>
        readonly private UnitManager zUnitMgr;
        unsafe public int Npoints
        {
            get
            {
                return MF_API.VALLEY_PEAK_API.peakValley_npoints(this.stats);
            }
        }
        /// <summary>
        /// The raw native value is wrapped with zUnitMgr, so the result uses the converter set by
        /// the most recent Calculate.
        /// </summary>
        unsafe public UnitNumber Peak
        {
            get
            {
                return new UnitNumber(MF_API.VALLEY_PEAK_API.peakValley_peak(this.stats), this.zUnitMgr);
            }
        }
        unsafe public UnitNumber Valley
        {
            get
            {
                return new UnitNumber(MF_API.VALLEY_PEAK_API.peakValley_valley(this.stats), this.zUnitMgr);
            }
        }
        unsafe public UnitNumber PV
        {
            get
            {
                return new UnitNumber(MF_API.VALLEY_PEAK_API.peakValley_pv(this.stats), this.zUnitMgr);
            }
        }
        /// <summary>
        /// Flag on the native object, marshalled as a single byte in both directions.
        /// </summary>
        unsafe public bool AllowMultipleThreads
        {
            [return: MarshalAs(UnmanagedType.U1)] get
            {
                return MF_API.VALLEY_PEAK_API.peakValley_allowMultipleThreads(this.stats);
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                MF_API.VALLEY_PEAK_API.peakValley_setAllowMultipleThreads(this.stats, value);
            }
        }
        /// <summary>
        /// The converter is set before the native call, so it changes even if the calculation then
        /// throws. With doThrow false, only errors that stat_isError reports throw, and the others
        /// are cleared.
        /// </summary>
        unsafe protected void Calculate(Point3DArray vector, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.zUnitMgr.SetConverter(vector.ZUnitMngr);
            MF_API.VALLEY_PEAK_API.ip_Point3DPeakValleyCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        unsafe protected void Calculate(DoubleArray vector, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            // A DoubleArray supplies its converter from YUnitMngr, where the other three overloads
            // use ZUnitMngr.
            this.zUnitMgr.SetConverter(vector.YUnitMngr);
            MF_API.VALLEY_PEAK_API.ip_Point3DPeakValleyCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same sequence; the window's ZUnitMngr sets the converter and GetInternalWin supplies the
        /// data.
        /// </summary>
        unsafe protected void Calculate(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.zUnitMgr.SetConverter(matrix.ZUnitMngr);
            MF_API.VALLEY_PEAK_API.ip_Point3DPeakValleyCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same sequence for a window of double heights.
        /// </summary>
        unsafe protected void Calculate(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            this.zUnitMgr.SetConverter(matrix.ZUnitMngr);
            MF_API.VALLEY_PEAK_API.ip_Point3DPeakValleyCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.VALLEY_PEAK_API.stats_statusMan(this.stats));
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
        /// Returns npoints, PV, peak and valley, separated by single spaces. Each UnitNumber
        /// supplies its own text, so the values print with the converter from the last Calculate.
        /// </summary>
        public override unsafe string ToString()
        {
            string separator_;
            UnitNumber pv_;
            UnitNumber peak_;
            UnitNumber valley_ = new UnitNumber(MF_API.VALLEY_PEAK_API.peakValley_valley(this.stats), this.zUnitMgr);
            peak_ = new UnitNumber(MF_API.VALLEY_PEAK_API.peakValley_peak(this.stats), this.zUnitMgr);
            pv_ = new UnitNumber(MF_API.VALLEY_PEAK_API.peakValley_pv(this.stats), this.zUnitMgr);
            separator_ = " ";
            return System.String.Format("{0}", MF_API.VALLEY_PEAK_API.peakValley_npoints(this.stats)) + separator_ + pv_ + separator_ + peak_ + separator_ + valley_;
        }
        /// <summary>
        /// The attribute lets this method handle corrupted-state exceptions raised by native code
        /// during release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is true, the native statics are released and the finally block
            // disposes zUnitMgr even if that release throws. When it is false (the finalizer
            // path), only the externals are released and the managed unit manager is left alone.
            if (disposing)
            {
                try
                {
                    this.Dispose_staticsInternal();
                }
                finally
                {
                    ((IDisposable)this.zUnitMgr).Dispose();
                }
            }
            else
            {
                this.Dispose_externals_internal();
            }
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
