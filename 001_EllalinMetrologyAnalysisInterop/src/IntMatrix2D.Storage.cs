/*
 * The storage half of IntMatrix2D: a matrix owns the native storage behind its window. It can be
 * created empty, with a size, with an origin and a size, or as a copy of any window; it resizes,
 * copies and combines element-wise with other windows. Missing data (NoDataVal) stays missing.
 */
using System;
using ZMA = Ellalin.Metrology.Analysis;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class IntMatrix2D
    {
        /// <summary>An empty matrix.</summary>
        public IntMatrix2D() : this(0, 0, 0, 0) { }

        /// <summary>A width x height matrix starting at row 0, column 0.</summary>
        public IntMatrix2D(int width, int height) : this(0, 0, width, height) { }

        /// <summary>A width x height matrix whose window starts at (rowStart, colStart).</summary>
        public IntMatrix2D(int rowStart, int colStart, int width, int height)
        {
            matrix = Matrices.NewInt(rowStart, colStart, width, height);
            SetWindowInternal((ZMA.Core.IntWindow2D*)matrix, false);
        }

        /// <summary>A copy of the elements of window.</summary>
        public IntMatrix2D(DoubleWindow2D window) : this()
        {
            CopyAll(window);
        }

        /// <summary>A copy of the elements of window.</summary>
        public IntMatrix2D(IntWindow2D window) : this()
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

        private void gvx()
        {
            ZMA.Core.IntMatrix2D* m = matrix;
            matrix = null;
            Matrices.Free(m);
        }

        private void gvy()
        {
            gvx();
        }
    }
}
