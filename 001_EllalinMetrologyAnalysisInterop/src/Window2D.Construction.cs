/*
 * The construction half of Window2D: a window is a rectangle of rows and columns in absolute
 * coordinates held by a native window object. Derived containers hand their own native object to
 * SetInternalWindow2D and keep ownership of it.
 */
using System;
using System.Runtime.Serialization;
using Core = Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class Window2D
    {
        /// <summary>An empty window at the origin.</summary>
        public Window2D() : this(0, 0, 0, 0) { }

        /// <summary>A window of width columns and height rows starting at (rowStart, colStart).</summary>
        public Window2D(int rowStart, int colStart, int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentOutOfRangeException("width", "A window cannot have a negative size.");
            coreWindow = Core.Window2D.New(rowStart, colStart, width, height);
            owner = true;
        }

        /// <summary>A copy of other; with null, a derived container that sets its native window later.</summary>
        public Window2D(Window2D other)
        {
            if (!object.ReferenceEquals(other, null))
            {
                coreWindow = Core.Window2D.New(other.RowStart, other.ColStart, other.Width, other.Height);
                owner = true;
            }
        }

        ~Window2D()
        {
            Dispose(false);
        }

        /// <summary>Makes window the native window of this object; the caller keeps ownership.</summary>
        protected void SetInternalWindow2D(Core.Window2D* window)
        {
            gvq();
            coreWindow = window;
            owner = false;
        }

        public Core.Window2D* GetInternalWindow2D()
        {
            CheckDisposed();
            return coreWindow;
        }

        protected void CheckDisposed()
        {
            if (coreWindow == null) throw new ObjectDisposedException("Window2D has already been disposed.");
        }

        private void CheckError()
        {
            CheckDisposed();
        }

        public int RowStart { get { CheckDisposed(); return Module1.dow(coreWindow); } }
        public int ColStart { get { CheckDisposed(); return Module1.dox(coreWindow); } }
        public int Width { get { CheckDisposed(); return Module1.dpb(coreWindow); } }
        public int Height { get { CheckDisposed(); return Module1.dpa(coreWindow); } }

        /// <summary>This window as a new window object.</summary>
        public Window2D Window()
        {
            return new Window2D(RowStart, ColStart, Width, Height);
        }

        /// <summary>The part both windows cover.</summary>
        public Window2D Intersection(Window2D other)
        {
            Core.Window2D w = Core.Window2D.Intersect(*GetInternalWindow2D(), *other.GetInternalWindow2D());
            return new Window2D(w.Y0, w.X0, w.Width, w.Height);
        }

        public static bool operator >=(Window2D win1, Window2D win2) { return win2 <= win1; }

        public static bool operator >(Window2D win1, Window2D win2) { return win2 < win1; }

        public override int GetHashCode()
        {
            return coreWindow == null ? 0 : (RowStart * 31 + ColStart) * 31 + Width * 17 + Height;
        }

        protected void DeserializeData(SerializationInfo info)
        {
            coreWindow = Core.Window2D.New(info.GetInt32("Y0"), info.GetInt32("X0"), info.GetInt32("Width"), info.GetInt32("Height"));
            owner = true;
        }

        /// <summary>Frees the native window when this object owns it.</summary>
        private void gvq()
        {
            Core.Window2D* w = coreWindow;
            coreWindow = null;
            if (w != null && owner) Module1.delete(w);
            owner = false;
        }
    }
}
