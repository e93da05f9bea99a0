/*
 * Wraps one native surface-statistics object that the stats pointer holds. Calculate passes it a
 * point array, double array or 2D window, and Count, Average, StdDev, Peak and Valley read the
 * results back from that same object. After each native calculation the object's status is
 * checked, and an error is either thrown as an exception or cleared. AreEqual compares the stored
 * results with expected values within a tolerance; on any mismatch it throws a UnitTestException
 * that lists the expected values, the given values and an error figure. The static constructor
 * initializes the interop layer before any member runs.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using Ellalin.Metrology.Analysis.Interop;
using System.Runtime.InteropServices;
namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class SurfaceStats : IDisposable
    {
        /// <summary>
        /// Native object behind every member. Each property read and each Calculate call goes
        /// through this pointer, so it must refer to a live native object while the wrapper is in
        /// use.
        /// </summary>
        private unsafe Ellalin.Metrology.Analysis.Core.Calculation.SurfaceStats* stats;
        /// <summary>
        /// Forwards to the static overload with this instance's pointer. ThrowException reports
        /// this same figure as the max error.
        /// </summary>
        unsafe public double CalculateError(int count, double average, double stdDev, double peak, double valley)
        {
            return CalculateError(this.stats, count, average, stdDev, peak, valley);
        }
        /// <summary>
        /// Instance form of the comparison. Unlike AreEqual, it returns false on a mismatch instead
        /// of throwing.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe private bool TestAreEqual(int count, double average, double stdDev, double peak, double valley, double tolerance)
        {
            return TestAreEqual(this.stats, count, average, stdDev, peak, valley, tolerance);
        }
        /// <summary>
        /// Returns true only if count matches exactly and average, stdDev, peak and valley each
        /// pass nearlyEqual at the given tolerance. result works as a mismatch flag: each failed
        /// check sets it, and the final line ANDs the valley test with its negation. Example:
        /// expected count 100 against a stored 99 sets the flag, and the method returns false even
        /// if every double matches. All five checks always run.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe private static bool TestAreEqual(Ellalin.Metrology.Analysis.Core.Calculation.SurfaceStats* s, int count, double average, double stdDev, double peak, double valley, double tolerance)
        {
            bool result = false;
            // Count is an int, so it is compared exactly with no tolerance.
            if (MF_API.SURFACE_STATS_API.sub_count(s) != count)
            {
                result |= true;
            }
            if (!MF_API.SURFACE_STATS_API.nearlyEqual(average, MF_API.SURFACE_STATS_API.sub_average(s), tolerance))
            {
                result |= true;
            }
            if (!MF_API.SURFACE_STATS_API.nearlyEqual(stdDev, MF_API.SURFACE_STATS_API.sub_stdDev(s), tolerance))
            {
                result |= true;
            }
            if (!MF_API.SURFACE_STATS_API.nearlyEqual(peak, MF_API.SURFACE_STATS_API.sub_peak(s), tolerance))
            {
                result |= true;
            }
            // The valley check is the only one that does not set the flag; it is combined with the
            // flag directly to form the result.
            return MF_API.SURFACE_STATS_API.nearlyEqual(valley, MF_API.SURFACE_STATS_API.sub_valley(s), tolerance) && !result;
        }
        /// <summary>
        /// Instance form; it always ends by throwing.
        /// </summary>
        unsafe private void ThrowException(int count, double average, double stdDev, double peak, double valley)
        {
            ThrowException(this.stats, count, average, stdDev, peak, valley);
        }
        /// <summary>
        /// Never returns normally. The message has three parts: the expected values in argument
        /// order, the native object's own text from MakeString as the given values, and
        /// CalculateError's figure as the max error.
        /// </summary>
        unsafe private static void ThrowException(Ellalin.Metrology.Analysis.Core.Calculation.SurfaceStats* s, int count, double average, double stdDev, double peak, double valley)
        {
            double error = CalculateError(s, count, average, stdDev, peak, valley);
            string desc = System.String.Format("{0}, {1}, {2}, {3}, {4}", count, average, stdDev, peak, valley);
            // The leading newline starts the report on its own line, so it stands apart in test
            // output.
            throw new UnitTestException(System.String.Format("\nSurface Stats Error:\nExpected {0}\nGiven {1}\nMax Error: {2}", desc, MakeString(s), error));
        }
        /// <summary>
        /// The runtime runs this once, before the first instance is created or any static member is
        /// used, so the interop layer is ready before any native call.
        /// </summary>
        static SurfaceStats()
        {
            InteropInitializer.Initialize();
        }
        /// <summary>
        /// Each result property reads the native object on every access; this wrapper caches
        /// nothing.
        /// </summary>
        unsafe public int Count
        {
            get
            {
                return MF_API.SURFACE_STATS_API.sub_count(this.stats);
            }
        }
        unsafe public double Average
        {
            get
            {
                return MF_API.SURFACE_STATS_API.sub_average(this.stats);
            }
        }
        unsafe public double StdDev
        {
            get
            {
                return MF_API.SURFACE_STATS_API.sub_stdDev(this.stats);
            }
        }
        unsafe public double Peak
        {
            get
            {
                return MF_API.SURFACE_STATS_API.sub_peak(this.stats);
            }
        }
        unsafe public double Valley
        {
            get
            {
                return MF_API.SURFACE_STATS_API.sub_valley(this.stats);
            }
        }
        /// <summary>
        /// Reads or writes a flag on the native object. The U1 attributes marshal the bool as a
        /// single byte in both directions.
        /// </summary>
        unsafe public bool AllowMultipleThreads
        {
            [return: MarshalAs(UnmanagedType.U1)] get
            {
                return MF_API.SURFACE_STATS_API.sub_get_allow_multiple_threads(this.stats);
            }
            [param: MarshalAs(UnmanagedType.U1)] set
            {
                MF_API.SURFACE_STATS_API.sub_set_allow_multiple_threads(this.stats, value);
            }
        }
        /// <summary>
        /// Runs the native calculation, then checks the status. With doThrow true, any error
        /// throws. With false, only errors that stat_isError also reports throw, and any other
        /// error is cleared from the status instead.
        /// </summary>
        unsafe protected void Calculate(Point3DArray vector, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            MF_API.SURFACE_STATS_API.ip_Point3DStatsCalc(this.stats, vector.GetInternal());
            // The status is fetched from the native object again at each step rather than kept in
            // a local.
            if (SubStatsMan.isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        // After this call the status no longer reports an error, and the method
                        // returns normally.
                        SubStatsMan.clearStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same three-step sequence as the Point3DArray overload, fed the DoubleArray's native
        /// data.
        /// </summary>
        unsafe protected void Calculate(DoubleArray vector, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            MF_API.SURFACE_STATS_API.ip_Point3DStatsCalc(this.stats, vector.GetInternal());
            if (SubStatsMan.isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same sequence; the input comes from GetInternalWin rather than GetInternal.
        /// </summary>
        unsafe protected void Calculate(IntWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            MF_API.SURFACE_STATS_API.ip_Point3DStatsCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Same sequence for a window of double heights.
        /// </summary>
        unsafe protected void Calculate(DoubleWindow2D matrix, [MarshalAs(UnmanagedType.U1)] bool doThrow)
        {
            MF_API.SURFACE_STATS_API.ip_Point3DStatsCalc(this.stats, matrix.GetInternalWin());
            if (SubStatsMan.isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
            {
                if (doThrow)
                {
                    throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                }
                else
                {
                    if (SubStatsMan.stat_isError(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats)))
                    {
                        throw MF_Std.StdStats.exception_FromStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                    else
                    {
                        SubStatsMan.clearStatus(MF_API.SURFACE_STATS_API.stats_statusMan(this.stats));
                    }
                }
            }
        }
        /// <summary>
        /// Public entry points always pass doThrow false, so an error that stat_isError does not
        /// report is cleared rather than thrown.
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
        /// Produces the same text that appears as the given values in a failed AreEqual report.
        /// </summary>
        public override unsafe string ToString()
        {
            return MakeString(this.stats);
        }
        /// <summary>
        /// Returns true when everything matches. On any mismatch ThrowException throws, so this
        /// method never returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AreEqual(int count, double average, double stdDev, double peak, double valley, double tolerance)
        {
            bool result = TestAreEqual(this.stats, count, average, stdDev, peak, valley, tolerance);
            if (!result)
            {
                ThrowException(this.stats, count, average, stdDev, peak, valley);
            }
            return result;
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
