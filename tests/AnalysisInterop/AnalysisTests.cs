/*
 * Tests of the analysis interop wrappers: polynomial fitting, surface statistics and median, box
 * filtering, and wrappers whose native core is absent, which must throw with "not present" in the
 * message. Each test builds its point arrays and matrices in using blocks, fills them, runs one
 * wrapper and checks its results or its exception.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Calculation;
using Ellalin.Metrology.Analysis.Interop.Filtering;
using Ellalin.Metrology.Analysis.Interop.Fitting;
using Xunit;

namespace Ellalin.Metrology.Tests.AnalysisInterop
{
    public class AnalysisTests
    {
        [Fact]
        public void PlaneFitThroughMadePointsGeneratesThePlane()
        {
            using (var points = new Point3DArray())
            using (var fitter = new PolyFitter())
            {
                // The 25 points of a 5 by 5 grid lie exactly on the plane z = 1 + 2x - 3y, so the
                // fitted RMS must be zero.
                for (int x = -2; x <= 2; x++)
                    for (int y = -2; y <= 2; y++) points.Insert(points.Size, x, y, 1.0 + 2.0 * x - 3.0 * y);
                // A no-data point is appended: the fit must leave it out for the RMS to stay zero,
                // and GeneratePoints then fills its Z from the plane, 1 + 2*10 - 3*20 = -39.
                points.Insert(points.Size, 10.0, 20.0, Point3D.NoDataValue);
                fitter.FitType = PolyFitter.SurfType.Plane;
                fitter.FitPoints(points);
                Assert.Equal(0.0, fitter.Rms, 9);
                fitter.GeneratePoints(points);
                Point3D made = points[points.Size - 1];
                Assert.Equal(1.0 + 20.0 - 60.0, made.Z, 9);
            }
        }

        [Fact]
        public void SphereFitFollowsTheSurfaceAndUnsupportedTypesThrow()
        {
            using (var points = new Point3DArray())
            using (var fitter = new PolyFitter())
            {
                // The 49 points lie on z = 0.5 + 0.25(x² + y²); at (4, 0) that gives 0.5 + 0.25*16
                // = 4.5, the value the sphere fit must generate.
                for (int x = -3; x <= 3; x++)
                    for (int y = -3; y <= 3; y++) points.Insert(points.Size, x, y, 0.5 + 0.25 * (x * x + y * y));
                fitter.FitType = PolyFitter.SurfType.Sphere;
                fitter.FitPoints(points);
                points[0] = new Point3D(4.0, 0.0, 0.0);
                fitter.GeneratePoints(points);
                Assert.Equal(4.5, points[0].Z, 9);
                // The Curve surface type is expected to fail the fit with an AnalysisLibException.
                fitter.FitType = PolyFitter.SurfType.Curve;
                Assert.ThrowsAny<AnalysisLibException>(() => fitter.FitPoints(points));
            }
        }

        [Fact]
        public void FittersOtherThanThePolynomialOneReportTheAbsentCore()
        {
            using (var points = new Point3DArray())
            using (var sphere = new SphereFitter())
            {
                // The points lie on a sphere of radius 10 about the origin, yet both fitting and
                // reading a result must throw.
                for (int x = -3; x <= 3; x++)
                    for (int y = -3; y <= 3; y++) points.Insert(points.Size, x, y, Math.Sqrt(100.0 - x * x - y * y));
                Assert.Contains("not present", Assert.ThrowsAny<AnalysisLibException>(() => sphere.FitPoints(points)).Message);
                Assert.Contains("not present", Assert.ThrowsAny<AnalysisLibException>(() => sphere.X).Message);
            }
        }

        [Fact]
        public void DisposedFittersReleaseTheirNativeFitter()
        {
            using (var points = new Point3DArray())
            {
                points.Insert(points.Size, 0.0, 0.0, 1.0);
                // Each fitter is disposed before its first use, so FitPoints must throw
                // ObjectDisposedException.
                foreach (FitBase fitter in new FitBase[] { new ConeFitter(), new SphereFitter(), new CylinderFitter() })
                {
                    fitter.Dispose();
                    Assert.Throws<ObjectDisposedException>(() => fitter.FitPoints(points));
                }
            }
        }

        [Fact]
        public void SurfaceStatsAndMedianLeaveMissingDataOut()
        {
            using (var m = new DoubleMatrix2D(3, 1))
            using (var stats = new SurfaceStats())
            using (var median = new Median())
            {
                // Two valid cells, 1 and 5, plus one no-data cell: count 2, peak 5, valley 1, mean
                // 3, and the median of {1, 5} is also 3.
                m[0, 0] = 1.0; m[0, 1] = 5.0; m[0, 2] = DoubleWindow2D.NoDataVal;
                stats.Calculate(m);
                Assert.Equal(2, stats.Count);
                Assert.Equal(5.0, stats.Peak);
                Assert.Equal(1.0, stats.Valley);
                Assert.Equal(3.0, stats.Average);
                median.Calculate(m);
                Assert.Equal(3.0, median.MedianValue);
            }
        }

        [Fact]
        public void SurfaceStatsWithoutValidDataThrows()
        {
            using (var m = new DoubleMatrix2D(2, 1))
            using (var stats = new SurfaceStats())
            {
                // With every cell no-data there is nothing to measure, and Calculate must throw.
                m.Fill(DoubleWindow2D.NoDataVal);
                Assert.ThrowsAny<Exception>(() => stats.Calculate(m));
            }
        }

        [Fact]
        public void BoxFilterAveragesItsKernelAndFillsMissingDataWhenAsked()
        {
            using (var m = new DoubleMatrix2D(3, 3))
            using (var filter = new ConvolveFilter())
            {
                // The centre cell, which has eight valid neighbours (one 10, seven 2s), must be
                // filled with (10 + 14) / 8 = 3.
                m.Fill(2.0);
                m[1, 1] = DoubleWindow2D.NoDataVal;
                m[0, 0] = 10.0;
                filter.FilterType = ConvolveFilter.FilterMethod.Average;
                filter.KernelWidth = 3;
                filter.KernelHeight = 3;
                filter.AvgBad = true;
                filter.Filter(m);
                Assert.Equal((10.0 + 2.0 * 7) / 8.0, m[1, 1], 12);
                // The corner's clipped 2 by 2 window counts the centre as missing, so 14 / 3 is
                // expected: the filter reads its input values, not the centre it just filled.
                Assert.Equal((10.0 + 2.0 * 2) / 3.0, m[0, 0], 12);
            }
        }

        [Fact]
        public void AlgorithmsOfTheAbsentCoreThrowAtTheirStatusCheck()
        {
            using (var m = new DoubleMatrix2D(2, 2))
            using (var power = new Power())
            using (var histogram = new Histogram())
            using (var op = new MatrixOperator())
            using (var fitter = new ArrayPolyFitter())
            {
                m.Fill(1.0);
                var e = Assert.ThrowsAny<AnalysisLibException>(() => power.Calculate(m));
                Assert.Contains("not present", e.Message);
                Assert.Contains("not present", Assert.ThrowsAny<Exception>(() => histogram.Limits(0, 10, 0.5)).Message);
                Assert.Contains("not present", Assert.ThrowsAny<Exception>(() => op.XorValid(m, m)).Message);
                // On the array fitter, even setting FitType must throw.
                Assert.Contains("not present", Assert.ThrowsAny<Exception>(() => fitter.FitType = ArrayPolyFitter.SurfType.Line).Message);
            }
        }
    }
}
