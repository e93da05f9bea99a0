/*
 * Exercises the matrix, window, frame buffer and solver types through their public behaviour. The
 * types are checked for their size and absolute indexing, for arithmetic limited to a shared
 * window, for copies into an int matrix and for containment between windows. Frame allocation with
 * and without row alignment is covered, and so are the inversion of a 2x2 matrix and its product
 * with a vector. Each object is disposed by a using block, so every test owns what it creates.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Xunit;

namespace Ellalin.Metrology.Tests.AnalysisInterop
{
    public class MatrixTests
    {
        /// <summary>
        /// Builds a matrix over the given window with every cell set to one value, so the tests
        /// begin from a known content.
        /// </summary>
        static DoubleMatrix2D Filled(int rowStart, int colStart, int width, int height, double value)
        {
            var m = new DoubleMatrix2D(rowStart, colStart, width, height);
            m.Fill(value);
            return m;
        }

        [Fact]
        public void MatrixHasItsSizeAndIndexesByAbsoluteRowAndColumn()
        {
            using (var m = new DoubleMatrix2D(2, 3, 4, 5))
            {
                Assert.Equal(4, m.Width);
                Assert.Equal(5, m.Height);
                Assert.Equal(2, m.RowStart);
                Assert.Equal(3, m.ColStart);
                // Rows run from 2 through 6 (start 2, height 5) and columns from 3 through 6
                // (start 3, width 4), so [6, 6] is the last cell and [0, 0] lies outside both
                // ranges.
                m[6, 6] = 7.5;
                Assert.Equal(7.5, m[6, 6]);
                Assert.Throws<IndexOutOfRangeException>(() => m[0, 0]);
                // The expected RowStart of 0 shows that resizing also moves the window's origin
                // back to zero.
                m.Resize(3, 2);
                Assert.Equal(3, m.Width);
                Assert.Equal(0, m.RowStart);
            }
        }

        [Fact]
        public void ArithmeticInsideTheIntersectionKeepsMissingData()
        {
            using (var a = Filled(0, 0, 4, 4, 1.0))
            using (var b = Filled(2, 2, 4, 4, 2.0))
            {
                a[3, 3] = DoubleWindow2D.NoDataVal;
                // a covers rows and columns 0..3 and b covers 2..5, so they share rows and columns
                // 2..3: width 2, starting at 2.
                Window2D common = a.Intersection(b);
                Assert.Equal(2, common.Width);
                Assert.Equal(2, common.RowStart);
                // Only cells in the shared window change: a[2, 2] becomes 1 + 2 = 3, a[0, 0] keeps
                // 1, and the no-data cell at [3, 3] stays no-data.
                a.Add(b, common);
                Assert.Equal(3.0, a[2, 2]);
                Assert.Equal(1.0, a[0, 0]);
                Assert.True(DoubleWindow2D.IsNoDataVal(a[3, 3]));
                // a[2, 3] is 3 after the add, so the product with b's 2 gives 6; halving it then
                // gives 3.
                a.Times(b, common);
                Assert.Equal(6.0, a[2, 3]);
                a.TimesEquals(0.5);
                Assert.Equal(3.0, a[2, 3]);
                // The expected 1/3 shows that the scalar is divided by each cell, not the other
                // way round.
                a.EqualsDiv(1.0);
                Assert.Equal(1.0 / 3.0, a[2, 3], 12);
                // With no window given, two matrices whose windows differ are rejected.
                Assert.Throws<ArgumentException>(() => a.Subtract(b));
            }
        }

        [Fact]
        public void CopyAllTakesWindowAndValuesIntoAnIntMatrix()
        {
            using (var d = Filled(1, 2, 3, 2, 4.4))
            using (var i = new IntMatrix2D(d.RowStart, d.ColStart, d.Width, d.Height))
            {
                d[2, 4] = DoubleWindow2D.NoDataVal;
                // The window carries over along with the values; 4.4 comes back as 4, and a double
                // no-data cell becomes the int no-data value.
                i.CopyAll(d);
                Assert.Equal(4, i[1, 2]);
                Assert.True(IntWindow2D.IsNoDataVal(i[2, 4]));
                Assert.Equal(3, i.Width);
            }
        }

        [Fact]
        public void WindowsCompareByContainment()
        {
            using (var outer = new Window2D(0, 0, 10, 10))
            using (var inner = new Window2D(2, 2, 3, 3))
            {
                // <= means that the left window lies inside the right one, so the test is not
                // symmetric.
                Assert.True(inner <= outer);
                Assert.False(outer <= inner);
                Assert.Equal(new Window2D(2, 2, 3, 3), inner);
                Assert.Equal("2, 2, 3, 3", inner.ToString());
            }
        }

        [Fact]
        public void FrameBufferAlignsRowsUnlessAskedNotTo()
        {
            using (var window = new Window2D(0, 0, 10, 4))
            using (var frames = new FrameBuffer())
            {
                // With the default alignment the 10-column rows are padded to 12 in the allocated
                // window; the last argument is the frame count.
                frames.Reallocate(ElementRes.Resolution8, window, 2);
                Assert.Equal(12, frames.AllocatedWindow.Width);
                // FrameAlign.None keeps the allocation at the window's own width of 10.
                frames.Reallocate(ElementRes.Resolution12, window, FrameAlign.None, 2);
                Assert.Equal(10, frames.AllocatedWindow.Width);
                Assert.Equal(10, frames.Width);
                // Indexing is [frame, row, column]; 4000 fits only because the frames now hold
                // 12-bit elements.
                frames[0, 1, 1] = 4000;
                // Copies frame 0 into frame 1, so the value written above shows up in frame 1.
                frames.Fill(1, frames, 0);
                Assert.Equal(4000, frames[1, 1, 1]);
            }
        }

        [Fact]
        public void EquationSolverInvertsAndMatrixMathMultipliesAVector()
        {
            using (var solver = new EquationSolver())
            using (var m = new DoubleMatrix2D(2, 2))
            using (var inverse = new DoubleMatrix2D())
            {
                // The determinant is 4*6 - 7*2 = 10, so the inverse is [[0.6, -0.7], [-0.2, 0.4]].
                m[0, 0] = 4; m[0, 1] = 7; m[1, 0] = 2; m[1, 1] = 6;
                Assert.True(solver.Invert(m, inverse));
                Assert.Equal(0.6, inverse[0, 0], 12);
                Assert.Equal(-0.7, inverse[0, 1], 12);
                var result = new double[2];
                // inverse * (4, 2) = (2.4 - 1.4, -0.8 + 0.8) = (1, 0).
                MatrixMath.Multiply(inverse, new[] { 4.0, 2.0 }, result);
                Assert.Equal(1.0, result[0], 12);
                Assert.Equal(0.0, result[1], 12);
                // The second row is now twice the first, so the determinant is 56 - 56 = 0 and
                // Invert reports failure.
                m[1, 0] = 8; m[1, 1] = 14;
                Assert.False(solver.Invert(m, inverse));
                // A 3-element vector does not match the matrix's 2 columns.
                Assert.Throws<RankException>(() => MatrixMath.Multiply(m, new double[3], result));
            }
        }
    }
}
