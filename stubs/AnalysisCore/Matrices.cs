// Stands in for the native 2-D data containers of the analysis core (Ellalin.Metrology.Analysis.Core.Window2D,
// DoubleWindow2D, DoubleMatrix2D, IntWindow2D, IntMatrix2D, FrameBuffer) and the Module1 entry points the
// wrappers call on them (dox/dow/dpb/dpa window origin and size, frh..frk comparisons, fro/ext allocation limit).
// A window is a rectangle in absolute (row, column) coordinates; a matrix owns the storage behind its window.
using System;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Core
{
    public partial struct Window2D
    {
        /// <summary>First column.</summary>
        public int X0;
        /// <summary>First row.</summary>
        public int Y0;
        public int Width;
        public int Height;

        public static unsafe Window2D* New(int row0, int col0, int width, int height)
        {
            Window2D* w = (Window2D*)Native.Alloc(sizeof(Window2D));
            w->Y0 = row0; w->X0 = col0; w->Width = width; w->Height = height;
            return w;
        }

        public bool Contains(int row, int col) { return row >= Y0 && row < Y0 + Height && col >= X0 && col < X0 + Width; }

        public static Window2D Intersect(Window2D a, Window2D b)
        {
            int r0 = Math.Max(a.Y0, b.Y0), c0 = Math.Max(a.X0, b.X0);
            int r1 = Math.Min(a.Y0 + a.Height, b.Y0 + b.Height), c1 = Math.Min(a.X0 + a.Width, b.X0 + b.Width);
            return new Window2D { Y0 = r0, X0 = c0, Width = Math.Max(0, c1 - c0), Height = Math.Max(0, r1 - r0) };
        }
    }

    /// <summary>Window onto double storage: element (r, c) is Data[(r - DataY0) * Stride + (c - DataX0)].</summary>
    public unsafe partial struct DoubleWindow2D
    {
        public Window2D Win;
        public double* Data;
        public int Stride;
        public int DataX0;
        public int DataY0;
        public UnitManager* XUnits;
        public UnitManager* YUnits;
        public UnitManager* ZUnits;

        public double* At(int row, int col) { return Data + (long)(row - DataY0) * Stride + (col - DataX0); }
    }

    public unsafe partial struct DoubleMatrix2D
    {
        public DoubleWindow2D Win;
        public long Capacity;
    }

    /// <summary>Window onto int storage, laid out as DoubleWindow2D.</summary>
    public unsafe partial struct IntWindow2D
    {
        public Window2D Win;
        public int* Data;
        public int Stride;
        public int DataX0;
        public int DataY0;
        public UnitManager* XUnits;
        public UnitManager* YUnits;
        public UnitManager* ZUnits;

        public int* At(int row, int col) { return Data + (long)(row - DataY0) * Stride + (col - DataX0); }
    }

    public unsafe partial struct IntMatrix2D
    {
        public IntWindow2D Win;
        public long Capacity;
    }

    /// <summary>Matrix of region ids: an int matrix.</summary>
    public unsafe partial struct RegionIdMatrix2D
    {
        public IntMatrix2D Mat;
    }

    /// <summary>Camera frame: pixels of 8 bits (Resolution8) or 16 bits (Resolution10 to 16), rows of Stride bytes.</summary>
    public unsafe partial struct FrameBuffer
    {
        public Window2D Win;
        public Window2D Allocated;
        public int Resolution;
        public byte* Data;
        public int Stride;
        public long Capacity;
        public bool Shared;
        public int Frames;

        public long FrameBytes { get { return (long)Stride * Allocated.Height; } }

        public int BytesPerPixel { get { return Resolution > 8 ? 2 : 1; } }

        public bool IsShared() { return Shared; }

        public ulong MaxAllocSize() { return Matrices.MaxAlloc; }

        public int Get(int frame, int row, int col)
        {
            byte* p = Data + frame * FrameBytes + (long)(row - Allocated.Y0) * Stride + (long)(col - Allocated.X0) * BytesPerPixel;
            return BytesPerPixel == 2 ? *(ushort*)p : *p;
        }

        public void Set(int frame, int row, int col, int value)
        {
            byte* p = Data + frame * FrameBytes + (long)(row - Allocated.Y0) * Stride + (long)(col - Allocated.X0) * BytesPerPixel;
            if (BytesPerPixel == 2) *(ushort*)p = (ushort)value; else *p = (byte)value;
        }
    }
}

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    using Ellalin.Metrology.Analysis.Core;

    /// <summary>Storage and element-wise operations of the native matrices.</summary>
    public static unsafe class Matrices
    {
        public const double DoubleNoData = double.MaxValue;
        public const int IntNoData = int.MaxValue - 7;
        public const ulong MaxAlloc = 1UL << 31;

        public static DoubleMatrix2D* NewDouble(int row0, int col0, int width, int height)
        {
            DoubleMatrix2D* m = (DoubleMatrix2D*)Native.Alloc(sizeof(DoubleMatrix2D));
            Resize(m, row0, col0, width, height);
            return m;
        }

        public static IntMatrix2D* NewInt(int row0, int col0, int width, int height)
        {
            IntMatrix2D* m = (IntMatrix2D*)Native.Alloc(sizeof(IntMatrix2D));
            Resize(m, row0, col0, width, height);
            return m;
        }

        static void Check(int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentOutOfRangeException("width", "Matrix sizes must not be negative.");
            if ((ulong)width * (ulong)height * 8UL > MaxAlloc) throw new OutOfMemoryException("Matrix exceeds the allocation limit.");
        }

        /// <summary>Gives the matrix a new window; the contents are not kept.</summary>
        public static void Resize(DoubleMatrix2D* m, int row0, int col0, int width, int height)
        {
            Check(width, height);
            long n = (long)width * height;
            if (n > m->Capacity || m->Win.Data == null)
            {
                if (m->Win.Data != null) Native.Free(m->Win.Data);
                m->Win.Data = (double*)Native.Alloc(Math.Max(1, n) * sizeof(double));
                m->Capacity = n;
            }
            m->Win.Win = new Window2D { Y0 = row0, X0 = col0, Width = width, Height = height };
            m->Win.Stride = width; m->Win.DataX0 = col0; m->Win.DataY0 = row0;
        }

        public static void Resize(IntMatrix2D* m, int row0, int col0, int width, int height)
        {
            Check(width, height);
            long n = (long)width * height;
            if (n > m->Capacity || m->Win.Data == null)
            {
                if (m->Win.Data != null) Native.Free(m->Win.Data);
                m->Win.Data = (int*)Native.Alloc(Math.Max(1, n) * sizeof(int));
                m->Capacity = n;
            }
            m->Win.Win = new Window2D { Y0 = row0, X0 = col0, Width = width, Height = height };
            m->Win.Stride = width; m->Win.DataX0 = col0; m->Win.DataY0 = row0;
        }

        public static void Free(DoubleMatrix2D* m)
        {
            if (m == null) return;
            Native.Free(m->Win.Data);
            Native.Free(m);
        }

        public static void Free(IntMatrix2D* m)
        {
            if (m == null) return;
            Native.Free(m->Win.Data);
            Native.Free(m);
        }

        /// <summary>A window onto the storage of source restricted to win (no copy).</summary>
        public static DoubleWindow2D* SubWindow(DoubleWindow2D* source, Window2D win)
        {
            DoubleWindow2D* w = (DoubleWindow2D*)Native.Alloc(sizeof(DoubleWindow2D));
            *w = *source;
            w->Win = Window2D.Intersect(source->Win, win);
            return w;
        }

        public static IntWindow2D* SubWindow(IntWindow2D* source, Window2D win)
        {
            IntWindow2D* w = (IntWindow2D*)Native.Alloc(sizeof(IntWindow2D));
            *w = *source;
            w->Win = Window2D.Intersect(source->Win, win);
            return w;
        }

        static double ToDouble(int v) { return v >= IntNoData ? DoubleNoData : v; }
        static int ToInt(double v) { return v >= DoubleNoData || double.IsNaN(v) ? IntNoData : (int)Math.Round(v); }

        /// <summary>Resizes target to the window of source and copies every element.</summary>
        public static void CopyAll(DoubleMatrix2D* target, DoubleWindow2D* source)
        {
            Window2D w = source->Win;
            Resize(target, w.Y0, w.X0, w.Width, w.Height);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *target->Win.At(r, c) = *source->At(r, c);
        }

        public static void CopyAll(DoubleMatrix2D* target, IntWindow2D* source)
        {
            Window2D w = source->Win;
            Resize(target, w.Y0, w.X0, w.Width, w.Height);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *target->Win.At(r, c) = ToDouble(*source->At(r, c));
        }

        public static void CopyAll(IntMatrix2D* target, IntWindow2D* source)
        {
            Window2D w = source->Win;
            Resize(target, w.Y0, w.X0, w.Width, w.Height);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *target->Win.At(r, c) = *source->At(r, c);
        }

        public static void CopyAll(IntMatrix2D* target, DoubleWindow2D* source)
        {
            Window2D w = source->Win;
            Resize(target, w.Y0, w.X0, w.Width, w.Height);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *target->Win.At(r, c) = ToInt(*source->At(r, c));
        }

        /// <summary>Element-wise operation of target with other over region (target's window when region is null).</summary>
        public static void Combine(DoubleWindow2D* target, DoubleWindow2D* other, Window2D* region, Func<double, double, double> op)
        {
            Window2D w = region == null ? target->Win : Window2D.Intersect(target->Win, *region);
            if (region == null && (other->Win.Width != w.Width || other->Win.Height != w.Height || other->Win.X0 != w.X0 || other->Win.Y0 != w.Y0))
                throw new ArgumentException("The matrices do not have the same window.");
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++)
                {
                    if (!other->Win.Contains(r, c)) continue;
                    double a = *target->At(r, c), b = *other->At(r, c);
                    *target->At(r, c) = a >= DoubleNoData || b >= DoubleNoData ? DoubleNoData : op(a, b);
                }
        }

        public static void Apply(DoubleWindow2D* target, Func<double, double> op)
        {
            Window2D w = target->Win;
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++)
                {
                    double a = *target->At(r, c);
                    if (a < DoubleNoData) *target->At(r, c) = op(a);
                }
        }

        public static void Fill(DoubleWindow2D* target, double value)
        {
            Window2D w = target->Win;
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *target->At(r, c) = value;
        }

        public static void Fill(IntWindow2D* target, int value)
        {
            Window2D w = target->Win;
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *target->At(r, c) = value;
        }

        /// <summary>Allocates frame storage for win. Aligned allocations round the width up to a multiple of 4 pixels.</summary>
        public static void Reallocate(FrameBuffer* fb, int resolution, Window2D win, int align, int frames)
        {
            if (frames < 1) throw new ArgumentOutOfRangeException("frames", "A frame buffer holds at least one frame.");
            Check(win.Width, win.Height);
            Window2D alloc = win;
            if (align != 0) alloc.Width = (win.Width + 3) / 4 * 4;
            fb->Resolution = resolution;
            int stride = alloc.Width * fb->BytesPerPixel;
            long n = (long)stride * alloc.Height * frames;
            if (n > fb->Capacity || fb->Data == null)
            {
                if (fb->Data != null) Native.Free(fb->Data);
                fb->Data = (byte*)Native.Alloc(Math.Max(1, n));
                fb->Capacity = n;
            }
            fb->Win = win;
            fb->Allocated = alloc;
            fb->Stride = stride;
            fb->Frames = frames;
        }

        public static void Free(FrameBuffer* fb)
        {
            if (fb == null) return;
            Native.Free(fb->Data);
            Native.Free(fb);
        }
    }
}

internal unsafe partial class Module1
{
    /// <summary>First column of a window.</summary>
    internal static int dox(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->X0; }
    /// <summary>First row of a window.</summary>
    internal static int dow(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->Y0; }
    /// <summary>Width of a window.</summary>
    internal static int dpb(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->Width; }
    /// <summary>Height of a window.</summary>
    internal static int dpa(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->Height; }

    static long Key(Ellalin.Metrology.Analysis.Core.Window2D* w) { return ((long)w->Y0 << 32) + w->X0; }

    /// <summary>Windows equal: same origin and size.</summary>
    internal static bool frh(Ellalin.Metrology.Analysis.Core.Window2D* a, Ellalin.Metrology.Analysis.Core.Window2D* b)
    {
        return a->X0 == b->X0 && a->Y0 == b->Y0 && a->Width == b->Width && a->Height == b->Height;
    }
    internal static bool fri(Ellalin.Metrology.Analysis.Core.Window2D* a, Ellalin.Metrology.Analysis.Core.Window2D* b) { return !frh(a, b); }
    /// <summary>a lies inside b.</summary>
    internal static bool frj(Ellalin.Metrology.Analysis.Core.Window2D* a, Ellalin.Metrology.Analysis.Core.Window2D* b)
    {
        return a->X0 >= b->X0 && a->Y0 >= b->Y0 && a->X0 + a->Width <= b->X0 + b->Width && a->Y0 + a->Height <= b->Y0 + b->Height;
    }
    /// <summary>a lies inside b and is smaller.</summary>
    internal static bool frk(Ellalin.Metrology.Analysis.Core.Window2D* a, Ellalin.Metrology.Analysis.Core.Window2D* b) { return frj(a, b) && !frh(a, b); }
    /// <summary>Allocation limit of a double matrix.</summary>
    internal static ulong fro(Ellalin.Metrology.Analysis.Core.DoubleMatrix2D* m) { return Ellalin.Metrology.Analysis.Core.StandIn.Matrices.MaxAlloc / 8; }
    /// <summary>Allocation limit of an int matrix.</summary>
    internal static ulong ext(Ellalin.Metrology.Analysis.Core.IntMatrix2D* m) { return Ellalin.Metrology.Analysis.Core.StandIn.Matrices.MaxAlloc / 4; }
}

namespace Ellalin.Metrology.Analysis.Interop
{
    internal static unsafe partial class NativeMethods
    {
        internal static int RegionIdMatrix2D_getX0(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->X0; }
        internal static int RegionIdMatrix2D_getY0(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->Y0; }
        internal static int RegionIdMatrix2D_getWidth(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->Width; }
        internal static int RegionIdMatrix2D_getHeight(Ellalin.Metrology.Analysis.Core.Window2D* w) { return w->Height; }
        internal static ulong RegionIdMatrix2D_getMaxRegionMatrixAllocSize(Ellalin.Metrology.Analysis.Core.RegionIdMatrix2D* m) { return Ellalin.Metrology.Analysis.Core.StandIn.Matrices.MaxAlloc / 4; }
    }
}
