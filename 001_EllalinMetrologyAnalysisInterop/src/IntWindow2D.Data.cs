/*
 * The data half of IntWindow2D: a window onto int storage held by a native window. Elements are
 * addressed by absolute row and column; values at or above NoDataVal mark missing data.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using ZMA = Ellalin.Metrology.Analysis;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class IntWindow2D
    {
        /// <summary>Makes window the native data window of this object; owner tells whether this object frees it.</summary>
        protected void SetWindowInternal(ZMA.Core.IntWindow2D* window, [MarshalAs(UnmanagedType.U1)] bool owner)
        {
            gvw();
            this.matWindow = window;
            this.owner = owner;
            this.SetInternalWindow2D((ZMA.Core.Window2D*)window);
            xUnitMan = window == null || window->XUnits == null ? null : new UnitManager(window->XUnits);
            yUnitMan = window == null || window->YUnits == null ? null : new UnitManager(window->YUnits);
            zUnitMan = window == null || window->ZUnits == null ? null : new UnitManager(window->ZUnits);
        }

        /// <summary>A window onto the data of source restricted to window (the data is shared, not copied).</summary>
        public IntWindow2D(IntWindow2D source, Window2D window) : this()
        {
            SetWindowInternal(Matrices.SubWindow(source.GetInternalWin(), *window.GetInternalWindow2D()), true);
        }

        /// <summary>The element at absolute (row, col).</summary>
        public int this[int row, int col]
        {
            get
            {
                ZMA.Core.IntWindow2D* w = GetInternalWin();
                if (!w->Win.Contains(row, col)) throw new IndexOutOfRangeException(string.Format("({0}, {1}) lies outside the window {2}.", row, col, this));
                return *w->At(row, col);
            }
            set
            {
                ZMA.Core.IntWindow2D* w = GetInternalWin();
                if (!w->Win.Contains(row, col)) throw new IndexOutOfRangeException(string.Format("({0}, {1}) lies outside the window {2}.", row, col, this));
                *w->At(row, col) = value;
            }
        }

        /// <summary>The window's elements as [row, col] from its origin.</summary>
        public int[,] Raw
        {
            get
            {
                ZMA.Core.IntWindow2D* w = GetInternalWin();
                var raw = new int[w->Win.Height, w->Win.Width];
                for (int r = 0; r < w->Win.Height; r++)
                    for (int c = 0; c < w->Win.Width; c++) raw[r, c] = *w->At(w->Win.Y0 + r, w->Win.X0 + c);
                return raw;
            }
            set
            {
                ZMA.Core.IntWindow2D* w = GetInternalWin();
                if (value.GetLength(0) != w->Win.Height || value.GetLength(1) != w->Win.Width) throw new ArgumentException("The array does not have the size of the window.");
                for (int r = 0; r < w->Win.Height; r++)
                    for (int c = 0; c < w->Win.Width; c++) *w->At(w->Win.Y0 + r, w->Win.X0 + c) = value[r, c];
            }
        }

        /// <summary>Sets every element of the window to value.</summary>
        public void Fill(int value)
        {
            Matrices.Fill(GetInternalWin(), value);
        }

        /// <summary>Frees the native window when this object owns it.</summary>
        private void gvw()
        {
            ZMA.Core.IntWindow2D* w = matWindow;
            matWindow = null;
            if (w != null && owner) Module1.delete(w);
        }
    }
}
