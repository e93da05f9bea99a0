/*
 * The storage half of DoubleMatrix2D: a matrix owns the native storage behind its window. It can be
 * created empty, with a size, with an origin and a size, or as a copy of any window; it resizes,
 * copies and combines element-wise with other windows. Missing data (NoDataVal) stays missing.
 */
using System;
using ZMA = Ellalin.Metrology.Analysis;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class DoubleMatrix2D
    {
        /// <summary>An empty matrix.</summary>
        public DoubleMatrix2D() : this(0, 0, 0, 0) { }

        /// <summary>A width x height matrix starting at row 0, column 0.</summary>
        public DoubleMatrix2D(int width, int height) : this(0, 0, width, height) { }

        /// <summary>A width x height matrix whose window starts at (rowStart, colStart).</summary>
        public DoubleMatrix2D(int rowStart, int colStart, int width, int height)
        {
            matrix = Matrices.NewDouble(rowStart, colStart, width, height);
            SetWindowInternal((ZMA.Core.DoubleWindow2D*)matrix, false);
        }

        /// <summary>A copy of the elements of window.</summary>
        public DoubleMatrix2D(DoubleWindow2D window) : this()
        {
            CopyAll(window);
        }

        /// <summary>A copy of the elements of window.</summary>
        public DoubleMatrix2D(IntWindow2D window) : this()
        {
            CopyAll(window);
        }

        public bool IsSharedMemory { get { return false; } }

        public string SharedName { get { return null; } }

        /// <summary>Gives the matrix width x height elements from row 0, column 0; the contents are not kept.</summary>
        public void Resize(int width, int height)
        {
            Resize(0, 0, width, height);
        }

        /// <summary>Gives the matrix a new window; the contents are not kept.</summary>
        public void Resize(int rowStart, int colStart, int width, int height)
        {
            Matrices.Resize(GetInternalMat(), rowStart, colStart, width, height);
        }

        /// <summary>Takes the window and every element of source.</summary>
        public void CopyAll(DoubleWindow2D source)
        {
            Matrices.CopyAll(GetInternalMat(), source.GetInternalWin());
        }

        /// <summary>Takes the window and every element of source.</summary>
        public void CopyAll(IntWindow2D source)
        {
            Matrices.CopyAll(GetInternalMat(), source.GetInternalWin());
        }

        /// <summary>Adds other element-wise (both windows must be the same).</summary>
        public void Add(DoubleWindow2D other) { Matrices.Combine(GetInternalWin(), other.GetInternalWin(), null, (a, b) => a + b); }

        /// <summary>Adds other element-wise inside region only.</summary>
        public void Add(DoubleWindow2D other, Window2D region) { Matrices.Combine(GetInternalWin(), other.GetInternalWin(), region.GetInternalWindow2D(), (a, b) => a + b); }

        public void Subtract(DoubleWindow2D other) { Matrices.Combine(GetInternalWin(), other.GetInternalWin(), null, (a, b) => a - b); }

        public void Subtract(DoubleWindow2D other, Window2D region) { Matrices.Combine(GetInternalWin(), other.GetInternalWin(), region.GetInternalWindow2D(), (a, b) => a - b); }

        /// <summary>Multiplies by other element-wise.</summary>
        public void Times(DoubleWindow2D other) { Matrices.Combine(GetInternalWin(), other.GetInternalWin(), null, (a, b) => a * b); }

        public void Times(DoubleWindow2D other, Window2D region) { Matrices.Combine(GetInternalWin(), other.GetInternalWin(), region.GetInternalWindow2D(), (a, b) => a * b); }

        /// <summary>Multiplies every valid element by value.</summary>
        public void TimesEquals(double value) { Matrices.Apply(GetInternalWin(), a => a * value); }

        /// <summary>Replaces every valid element a by value / a.</summary>
        public void EqualsDiv(double value) { Matrices.Apply(GetInternalWin(), a => value / a); }

        private void gvt()
        {
            ZMA.Core.DoubleMatrix2D* m = matrix;
            matrix = null;
            Matrices.Free(m);
        }

        private void gvu()
        {
            gvt();
        }
    }
}
