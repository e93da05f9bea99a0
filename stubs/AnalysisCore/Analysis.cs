// Stands in for the parts of the native analysis core the instrument code uses (Ellalin.Metrology.Analysis.Core
// Point3DArray, DoubleArray, FitBase/PolyFitter, Calculation.SurfaceStats, Calculation.Median, Solver.EquationSolver
// and the matrix product): the StandardInterop, Core.Functions, MF_API and Module1 entry points the wrappers call,
// computing real results. Missing data (at or above double.MaxValue) is left out of every fit and statistic.
using System;
using System.Collections.Generic;
using System.Linq;
using Ellalin.Metrology.Analysis.Core.StandIn;
using Core = Ellalin.Metrology.Analysis.Core;
using Unit = Ellalin.Metrology.Analysis.Interop.Unit;

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    /// <summary>A point of a native point array.</summary>
    public struct P3 { public double X, Y, Z; }

    /// <summary>State of a native point array.</summary>
    public sealed class PointList { public readonly List<P3> Points = new List<P3>(); }

    /// <summary>State of a native double array.</summary>
    public sealed class ValueList { public readonly List<double> Values = new List<double>(); }

    /// <summary>Statistics of a set of values (count, mean, standard deviation, peak, valley, median).</summary>
    public sealed class StatsState
    {
        public int Count;
        public double Average, StdDev, Peak, Valley, Median;
        public bool AllowMultipleThreads;

        public void Compute(IEnumerable<double> values)
        {
            var v = values.Where(x => x < double.MaxValue && !double.IsNaN(x)).ToList();
            Count = v.Count;
            if (Count == 0) throw new InvalidOperationException("There is no valid data to calculate statistics of.");
            Average = v.Average();
            double avg = Average;
            StdDev = Count > 1 ? Math.Sqrt(v.Sum(x => (x - avg) * (x - avg)) / (Count - 1)) : 0.0;
            Peak = v.Max();
            Valley = v.Min();
            v.Sort();
            Median = Count % 2 == 1 ? v[Count / 2] : (v[Count / 2 - 1] + v[Count / 2]) / 2.0;
        }
    }

    /// <summary>State of a native fitter: its unit managers and, for the polynomial fitter alone, the fit.</summary>
    public sealed unsafe class FitState
    {
        public bool Polynomial;
        public int SurfType = 3;
        public double[] Coefficients;
        public double Rms;
        public int ClipCount;
        public bool MaskData, UseSigmaClip, ClipLow, ClipHigh, UseSubSampling;
        public double ClipSigma = 3.0;
        public int SampleSize = 1, MaxNumIterations = 1;
        public UnitManager* XUnits, YUnits, ZUnits;

        /// <summary>The basis terms of the surface type at (x, y), or null when the type is not a polynomial surface.</summary>
        public static double[] Terms(int type, double x, double y)
        {
            switch (type)
            {
                case 1: return new[] { 1.0 };
                case 3: return new[] { 1.0, x, y };
                case 4: return new[] { 1.0, x, y, x * x + y * y };
                case 6: return new[] { 1.0, x, y, x * x + y * y, x * x - y * y, 2.0 * x * y };
                default: return null;
            }
        }

        public void Fit(IEnumerable<P3> points)
        {
            var valid = points.Where(p => p.Z < double.MaxValue && !double.IsNaN(p.Z)).ToList();
            if (Terms(SurfType, 0, 0) == null) throw new NotSupportedException("Surface type " + SurfType + " cannot be fitted by the polynomial fitter.");
            int n = Terms(SurfType, 0, 0).Length;
            if (valid.Count < n) throw new InvalidOperationException("Not enough valid points for the fit: " + valid.Count + " given, " + n + " needed.");
            var a = new double[n, n];
            var b = new double[n];
            foreach (var p in valid)
            {
                double[] t = Terms(SurfType, p.X, p.Y);
                for (int i = 0; i < n; i++)
                {
                    b[i] += t[i] * p.Z;
                    for (int j = 0; j < n; j++) a[i, j] += t[i] * t[j];
                }
            }
            double[] c = LinearAlgebra.Solve(a, b);
            if (c == null) throw new InvalidOperationException("The points do not determine the fit (singular system).");
            Coefficients = c;
            double sum = 0;
            foreach (var p in valid) { double r = p.Z - Evaluate(p.X, p.Y); sum += r * r; }
            Rms = Math.Sqrt(sum / valid.Count);
            ClipCount = 0;
        }

        public double Evaluate(double x, double y)
        {
            if (Coefficients == null) throw new InvalidOperationException("No fit has been made.");
            double[] t = Terms(SurfType, x, y);
            double z = 0;
            for (int i = 0; i < t.Length; i++) z += Coefficients[i] * t[i];
            return z;
        }
    }

    /// <summary>Dense linear algebra of the stand-in core.</summary>
    public static class LinearAlgebra
    {
        /// <summary>Solves a x = b by Gaussian elimination with partial pivoting; null when a is singular.</summary>
        public static double[] Solve(double[,] a, double[] b)
        {
            int n = b.Length;
            var m = (double[,])a.Clone();
            var x = (double[])b.Clone();
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < n; r++) if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col])) pivot = r;
                if (Math.Abs(m[pivot, col]) < 1e-300) return null;
                if (pivot != col)
                {
                    for (int k = 0; k < n; k++) { double t = m[col, k]; m[col, k] = m[pivot, k]; m[pivot, k] = t; }
                    double tb = x[col]; x[col] = x[pivot]; x[pivot] = tb;
                }
                for (int r = col + 1; r < n; r++)
                {
                    double f = m[r, col] / m[col, col];
                    if (f == 0) continue;
                    for (int k = col; k < n; k++) m[r, k] -= f * m[col, k];
                    x[r] -= f * x[col];
                }
            }
            for (int r = n - 1; r >= 0; r--)
            {
                double s = x[r];
                for (int k = r + 1; k < n; k++) s -= m[r, k] * x[k];
                x[r] = s / m[r, r];
            }
            return x;
        }

        /// <summary>The inverse of a square matrix by Gauss-Jordan elimination; null when singular.</summary>
        public static double[,] Invert(double[,] a)
        {
            int n = a.GetLength(0);
            var m = (double[,])a.Clone();
            var inv = new double[n, n];
            for (int i = 0; i < n; i++) inv[i, i] = 1.0;
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < n; r++) if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col])) pivot = r;
                if (Math.Abs(m[pivot, col]) < 1e-300) return null;
                for (int k = 0; k < n; k++)
                {
                    double t = m[col, k]; m[col, k] = m[pivot, k]; m[pivot, k] = t;
                    t = inv[col, k]; inv[col, k] = inv[pivot, k]; inv[pivot, k] = t;
                }
                double d = m[col, col];
                for (int k = 0; k < n; k++) { m[col, k] /= d; inv[col, k] /= d; }
                for (int r = 0; r < n; r++)
                {
                    if (r == col) continue;
                    double f = m[r, col];
                    if (f == 0) continue;
                    for (int k = 0; k < n; k++) { m[r, k] -= f * m[col, k]; inv[r, k] -= f * inv[col, k]; }
                }
            }
            return inv;
        }

        /// <summary>The elements of a window as [row, col] from its origin.</summary>
        public static unsafe double[,] Read(DoubleWindow2D* w)
        {
            var a = new double[w->Win.Height, w->Win.Width];
            for (int r = 0; r < w->Win.Height; r++)
                for (int c = 0; c < w->Win.Width; c++) a[r, c] = *w->At(w->Win.Y0 + r, w->Win.X0 + c);
            return a;
        }

        /// <summary>Resizes m to a (keeping its origin) and writes the elements.</summary>
        public static unsafe void Write(DoubleMatrix2D* m, double[,] a)
        {
            Matrices.Resize(m, m->Win.Win.Y0, m->Win.Win.X0, a.GetLength(1), a.GetLength(0));
            for (int r = 0; r < a.GetLength(0); r++)
                for (int c = 0; c < a.GetLength(1); c++) *m->Win.At(m->Win.Win.Y0 + r, m->Win.Win.X0 + c) = a[r, c];
        }
    }

    /// <summary>Points of windows and arrays handed to the statistics and fits.</summary>
    public static unsafe class DataPoints
    {
        public static IEnumerable<P3> Of(Point3DArray* a) { return Native.State<PointList>(a).Points; }
        public static IEnumerable<double> Values(Point3DArray* a) { return Native.State<PointList>(a).Points.Select(p => p.Z); }
        public static IEnumerable<double> Values(DoubleArray* a) { return Native.State<ValueList>(a).Values; }

        public static List<P3> Of(DoubleWindow2D* w)
        {
            var list = new List<P3>();
            for (int r = w->Win.Y0; r < w->Win.Y0 + w->Win.Height; r++)
                for (int c = w->Win.X0; c < w->Win.X0 + w->Win.Width; c++) list.Add(new P3 { X = c, Y = r, Z = *w->At(r, c) });
            return list;
        }

        public static List<P3> Of(IntWindow2D* w)
        {
            var list = new List<P3>();
            for (int r = w->Win.Y0; r < w->Win.Y0 + w->Win.Height; r++)
                for (int c = w->Win.X0; c < w->Win.X0 + w->Win.Width; c++)
                {
                    int v = *w->At(r, c);
                    list.Add(new P3 { X = c, Y = r, Z = v >= Matrices.IntNoData ? double.MaxValue : v });
                }
            return list;
        }

        /// <summary>Runs a calculation of a native object; a failure becomes its error status.</summary>
        public static void Run(void* owner, Action action)
        {
            Native.Clear(Native.StatusOf(owner));
            try { action(); }
            catch (Exception e) { Native.SetError(owner, 22, e.Message); }
        }
    }
}

namespace Ellalin.Metrology.Analysis.Interop
{
    internal static unsafe partial class NativeMethods
    {
        internal static Core.Point3DArray* Point3DArray_new() { return Native.New<Core.Point3DArray>(new PointList()); }
        internal static void Point3DArray_delete(Core.Point3DArray* a) { Native.Free(a); }
        internal static int Point3DArray_Size(Core.Point3DArray* a) { return Native.State<PointList>(a).Points.Count; }
        internal static void Point3DArray_Copy(Core.Point3DArray* target, Core.Point3DArray* source)
        {
            var t = Native.State<PointList>(target).Points;
            t.Clear();
            t.AddRange(Native.State<PointList>(source).Points);
        }
        internal static void Point3DArray_Get(Core.Point3DArray* a, int i, out double x, out double y, out double z)
        {
            P3 p = Native.State<PointList>(a).Points[i];
            x = p.X; y = p.Y; z = p.Z;
        }
        internal static void Point3DArray_Set(Core.Point3DArray* a, int i, double x, double y, double z) { Native.State<PointList>(a).Points[i] = new P3 { X = x, Y = y, Z = z }; }
        internal static void Point3DArray_Insert(Core.Point3DArray* a, int i, double x, double y, double z) { Native.State<PointList>(a).Points.Insert(i, new P3 { X = x, Y = y, Z = z }); }
        internal static void Point3DArray_Resize(Core.Point3DArray* a, int size)
        {
            if (size < 0) throw new ArgumentOutOfRangeException("size");
            var p = Native.State<PointList>(a).Points;
            if (size < p.Count) p.RemoveRange(size, p.Count - size);
            while (p.Count < size) p.Add(new P3());
        }
        internal static Core.UnitManager* Point3DArray_UnitManager(Core.Point3DArray* a, int axis) { return UnitCore.NewManager(UnitFamily.Create(UnitKind.Linear, Unit.MilliMeters, 1.0)); }

        internal static Core.DoubleArray* DoubleArray_new(int size)
        {
            var state = new ValueList();
            state.Values.AddRange(new double[Math.Max(0, size)]);
            return Native.New<Core.DoubleArray>(state);
        }
        internal static void DoubleArray_delete(Core.DoubleArray* a) { Native.Free(a); }
        internal static int DoubleArray_Size(Core.DoubleArray* a) { return Native.State<ValueList>(a).Values.Count; }
        internal static double DoubleArray_Get(Core.DoubleArray* a, int i) { return Native.State<ValueList>(a).Values[i]; }
        internal static void DoubleArray_Set(Core.DoubleArray* a, int i, double v) { Native.State<ValueList>(a).Values[i] = v; }
        internal static Core.UnitManager* DoubleArray_XUnitManager(Core.DoubleArray* a) { return UnitCore.NewManager(UnitFamily.Create(UnitKind.Linear, Unit.MilliMeters, 1.0)); }
        internal static Core.UnitManager* DoubleArray_YUnitManager(Core.DoubleArray* a) { return UnitCore.NewManager(UnitFamily.Create(UnitKind.Linear, Unit.MilliMeters, 1.0)); }
    }

    internal static unsafe partial class MF_API
    {
        public static unsafe partial class SURFACE_STATS_API
        {
            static StatsState S(Core.Calculation.SurfaceStats* s) { return Native.State<StatsState>(s); }
            public static void ip_Point3DStatsCalc(Core.Calculation.SurfaceStats* s, Core.Point3DArray* a) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Values(a))); }
            public static void ip_Point3DStatsCalc(Core.Calculation.SurfaceStats* s, Core.DoubleArray* a) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Values(a))); }
            public static void ip_Point3DStatsCalc(Core.Calculation.SurfaceStats* s, Core.IntWindow2D* w) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Of(w).Select(p => p.Z))); }
            public static void ip_Point3DStatsCalc(Core.Calculation.SurfaceStats* s, Core.DoubleWindow2D* w) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Of(w).Select(p => p.Z))); }
            public static bool nearlyEqual(double a, double b, double tolerance) { return Math.Abs(a - b) <= tolerance; }
            public static Core.Status* stats_statusMan(Core.Calculation.SurfaceStats* s) { return Native.StatusOf(s); }
            public static int sub_count(Core.Calculation.SurfaceStats* s) { return S(s).Count; }
            public static double sub_average(Core.Calculation.SurfaceStats* s) { return S(s).Average; }
            public static double sub_stdDev(Core.Calculation.SurfaceStats* s) { return S(s).StdDev; }
            public static double sub_peak(Core.Calculation.SurfaceStats* s) { return S(s).Peak; }
            public static double sub_valley(Core.Calculation.SurfaceStats* s) { return S(s).Valley; }
            public static bool sub_get_allow_multiple_threads(Core.Calculation.SurfaceStats* s) { return S(s).AllowMultipleThreads; }
            public static void sub_set_allow_multiple_threads(Core.Calculation.SurfaceStats* s, bool value) { S(s).AllowMultipleThreads = value; }
        }

        public static unsafe partial class MEDIAN_API
        {
            static StatsState S(Core.Calculation.Median* s) { return Native.State<StatsState>(s); }
            public static void ip_Point3DMedianCalc(Core.Calculation.Median* s, Core.Point3DArray* a) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Values(a))); }
            public static void ip_Point3DMedianCalc(Core.Calculation.Median* s, Core.DoubleArray* a) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Values(a))); }
            public static void ip_Point3DMedianCalc(Core.Calculation.Median* s, Core.IntWindow2D* w) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Of(w).Select(p => p.Z))); }
            public static void ip_Point3DMedianCalc(Core.Calculation.Median* s, Core.DoubleWindow2D* w) { DataPoints.Run(s, () => S(s).Compute(DataPoints.Of(w).Select(p => p.Z))); }
            public static double median_median(Core.Calculation.Median* s) { return S(s).Median; }
            public static int median_npoints(Core.Calculation.Median* s) { return S(s).Count; }
            public static Core.Status* stats_statusMan(Core.Calculation.Median* s) { return Native.StatusOf(s); }
        }
    }

    internal static unsafe partial class StandardInterop
    {
        internal static FitState Fit(Core.FitBase* f)
        {
            FitState s = Native.State<FitState>(f);
            if (s.XUnits == null)
            {
                s.XUnits = UnitCore.NewManager(UnitFamily.Create(UnitKind.Linear, Unit.MilliMeters, 1.0));
                s.YUnits = UnitCore.NewManager(UnitFamily.Create(UnitKind.Linear, Unit.MilliMeters, 1.0));
                s.ZUnits = UnitCore.NewManager(UnitFamily.Create(UnitKind.Linear, Unit.MilliMeters, 1.0));
            }
            return s;
        }
        /// <summary>Runs a fit or generation; the stand-in core holds the polynomial fitter's alone.</summary>
        static void Run(Core.FitBase* f, Action action)
        {
            if (Fit(f).Polynomial) DataPoints.Run(f, action);
            else Native.NotPresent(f);
        }
        internal static Core.Status* BaseFitErrMgr(Core.FitBase* f) { return Native.StatusOf(f); }
        internal static bool ErrMgrIsErrorPresent(Core.Status* s) { return Module1.dod(s); }
        internal static Core.UnitManager* BaseFitXUnitMan(Core.FitBase* f) { return Fit(f).XUnits; }
        internal static Core.UnitManager* BaseFitYUnitMan(Core.FitBase* f) { return Fit(f).YUnits; }
        internal static Core.UnitManager* BaseFitZUnitMan(Core.FitBase* f) { return Fit(f).ZUnits; }
        internal static void FitBaseFitPoints(Core.FitBase* f, Core.Point3DArray* a) { Run(f, () => Fit(f).Fit(DataPoints.Of(a))); }
        internal static void FitBaseFitMatrix(Core.FitBase* f, Core.IntWindow2D* w) { Run(f, () => Fit(f).Fit(DataPoints.Of(w))); }
        internal static void FitBaseFitMatrix(Core.FitBase* f, Core.DoubleWindow2D* w) { Run(f, () => Fit(f).Fit(DataPoints.Of(w))); }
        /// <summary>Replaces the z of every point by the fitted surface; with skipNoData, points without data keep their missing value.</summary>
        internal static void FitBaseGeneratePoints(Core.FitBase* f, Core.Point3DArray* a, bool skipNoData)
        {
            Run(f, () =>
            {
                FitState s = Fit(f);
                var points = Native.State<PointList>(a).Points;
                for (int i = 0; i < points.Count; i++)
                {
                    P3 p = points[i];
                    if (skipNoData && p.Z >= double.MaxValue) continue;
                    p.Z = s.Evaluate(p.X, p.Y);
                    points[i] = p;
                }
            });
        }
        internal static void FitBaseGenerateMatrix(Core.FitBase* f, Core.DoubleWindow2D* w, bool skipNoData)
        {
            Run(f, () =>
            {
                FitState s = Fit(f);
                for (int r = w->Win.Y0; r < w->Win.Y0 + w->Win.Height; r++)
                    for (int c = w->Win.X0; c < w->Win.X0 + w->Win.Width; c++)
                    {
                        if (skipNoData && *w->At(r, c) >= double.MaxValue) continue;
                        *w->At(r, c) = s.Evaluate(c, r);
                    }
            });
        }
        internal static void FitBaseGenerateMatrix(Core.FitBase* f, Core.IntWindow2D* w, bool skipNoData)
        {
            Run(f, () =>
            {
                FitState s = Fit(f);
                for (int r = w->Win.Y0; r < w->Win.Y0 + w->Win.Height; r++)
                    for (int c = w->Win.X0; c < w->Win.X0 + w->Win.Width; c++)
                    {
                        if (skipNoData && *w->At(r, c) >= Matrices.IntNoData) continue;
                        *w->At(r, c) = (int)Math.Round(s.Evaluate(c, r));
                    }
            });
        }
        internal static double FitBaseGetRms(Core.FitBase* f) { return Fit(f).Rms; }
        internal static int FitBaseGetClipCount(Core.FitBase* f) { return Fit(f).ClipCount; }
        internal static bool FitBaseGetMaskData(Core.FitBase* f) { return Fit(f).MaskData; }
        internal static void FitBaseSetMaskData(Core.FitBase* f, bool v) { Fit(f).MaskData = v; }
        internal static double FitBaseGetClipSigma(Core.FitBase* f) { return Fit(f).ClipSigma; }
        internal static void FitBaseSetClipSigma(Core.FitBase* f, double v) { Fit(f).ClipSigma = v; }
        internal static bool FitBaseGetUseSigmaClip(Core.FitBase* f) { return Fit(f).UseSigmaClip; }
        internal static void FitBaseSetUseSigmaClip(Core.FitBase* f, bool v) { Fit(f).UseSigmaClip = v; }
        internal static bool FitBaseGetClipLow(Core.FitBase* f) { return Fit(f).ClipLow; }
        internal static void FitBaseSetClipLow(Core.FitBase* f, bool v) { Fit(f).ClipLow = v; }
        internal static bool FitBaseGetClipHigh(Core.FitBase* f) { return Fit(f).ClipHigh; }
        internal static void FitBaseSetClipHigh(Core.FitBase* f, bool v) { Fit(f).ClipHigh = v; }
        internal static bool FitBaseGetUseSubSampling(Core.FitBase* f) { return Fit(f).UseSubSampling; }
        internal static void FitBaseSetUseSubSampling(Core.FitBase* f, bool v) { Fit(f).UseSubSampling = v; }
        internal static int FitBaseGetSampleSize(Core.FitBase* f) { return Fit(f).SampleSize; }
        internal static void FitBaseSetSampleSize(Core.FitBase* f, int v) { Fit(f).SampleSize = v; }
        internal static int FitBaseGetMaxNumIterations(Core.FitBase* f) { return Fit(f).MaxNumIterations; }
        internal static void FitBaseSetMaxNumIterations(Core.FitBase* f, int v) { Fit(f).MaxNumIterations = v; }
    }

    internal static unsafe partial class Globals
    {
        public static unsafe partial class Exceptions
        {
            /// <summary>The exception of a fitter's error status (the status is cleared).</summary>
            internal static Exception GenerateExceptionOf(Core.Status* status) { return Module1.cuw(status); }
        }
    }
}

namespace Ellalin.Metrology.Analysis.Core
{
    public unsafe partial struct Functions
    {
        public static Status* FitBase_GetStatus(FitBase* f) { return Native.StatusOf(f); }
        public static bool FitBase_HasError(Status* s) { return Module1.dod(s); }
        public static Exception FitBase_GetException(Status* s) { return Module1.cuw(s); }
        public static UnitManager* FitBase_GetXUnits(FitBase* f) { return Ellalin.Metrology.Analysis.Interop.StandardInterop.Fit(f).XUnits; }
        public static UnitManager* FitBase_GetYUnits(FitBase* f) { return Ellalin.Metrology.Analysis.Interop.StandardInterop.Fit(f).YUnits; }
        public static UnitManager* FitBase_GetZUnits(FitBase* f) { return Ellalin.Metrology.Analysis.Interop.StandardInterop.Fit(f).ZUnits; }
        /// <summary>The surface type of a polynomial fitter.</summary>
        public static int PolyFit_GetSurfType(PolyFitter* f) { return Ellalin.Metrology.Analysis.Interop.StandardInterop.Fit((FitBase*)f).SurfType; }
        public static void PolyFit_SetSurfType(PolyFitter* f, int type) { Ellalin.Metrology.Analysis.Interop.StandardInterop.Fit((FitBase*)f).SurfType = type; }
    }

    namespace Solver
    {
        public unsafe partial struct EquationSolver
        {
            /// <summary>Solves left x = right in place: right receives x. False when left is singular or the sizes do not match.</summary>
            public static bool Solve(EquationSolver* solver, DoubleMatrix2D* left, DoubleMatrix2D* right)
            {
                double[,] a = LinearAlgebra.Read(&left->Win), b = LinearAlgebra.Read(&right->Win);
                int n = a.GetLength(0);
                if (a.GetLength(1) != n || b.GetLength(0) != n) return false;
                double[,] inv = LinearAlgebra.Invert(a);
                if (inv == null) return false;
                var x = new double[n, b.GetLength(1)];
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < b.GetLength(1); j++)
                        for (int k = 0; k < n; k++) x[i, j] += inv[i, k] * b[k, j];
                LinearAlgebra.Write(right, x);
                return true;
            }

            /// <summary>result = matrix^-1. False when matrix is not square or singular.</summary>
            public static bool Invert(EquationSolver* solver, DoubleMatrix2D* matrix, DoubleMatrix2D* result)
            {
                double[,] a = LinearAlgebra.Read(&matrix->Win);
                if (a.GetLength(0) != a.GetLength(1)) return false;
                double[,] inv = LinearAlgebra.Invert(a);
                if (inv == null) return false;
                LinearAlgebra.Write(result, inv);
                return true;
            }
        }
    }
}

internal unsafe partial class Module1
{
    /// <summary>Matrix product result = left x right; false when the inner sizes differ.</summary>
    internal static bool exm(Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* left, Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* right, Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* result)
    {
        double[,] a = LinearAlgebra.Read(&left->Win), b = LinearAlgebra.Read(&right->Win);
        if (a.GetLength(1) != b.GetLength(0)) return false;
        var c = new double[a.GetLength(0), b.GetLength(1)];
        for (int i = 0; i < a.GetLength(0); i++)
            for (int j = 0; j < b.GetLength(1); j++)
                for (int k = 0; k < a.GetLength(1); k++) c[i, j] += a[i, k] * b[k, j];
        LinearAlgebra.Write(result, c);
        return true;
    }

    /// <summary>Scales every valid element of an int matrix.</summary>
    internal static bool exm(Ellalin.Metrology.Analysis.Core.IntMatrix2D* m, double factor)
    {
        Ellalin.Metrology.Analysis.Core.IntWindow2D* w = &m->Win;
        for (int r = w->Win.Y0; r < w->Win.Y0 + w->Win.Height; r++)
            for (int c = w->Win.X0; c < w->Win.X0 + w->Win.Width; c++)
                if (*w->At(r, c) < Matrices.IntNoData) *w->At(r, c) = (int)Math.Round(*w->At(r, c) * factor);
        return true;
    }
}
