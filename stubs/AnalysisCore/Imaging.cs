// Stands in for the native image converters and the box convolution of the analysis core
// (Ellalin.Metrology.Analysis.Core.interop.SetImageData8/32, MatrixImageConverter, FrameBufferImageConverter,
// Filtering.interop.Filter on a ConvolveFilter): data scaled linearly from its lowest to its highest valid value
// onto 0..255 gray; missing data becomes 0 (8-bit) or transparent (32-bit). ImageScalingParameters keeps the
// saturation colour of palette entry 255, white until one is set.
using System;
using System.Collections.Generic;
using System.Linq;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    /// <summary>Marks a native filter object as a convolution filter.</summary>
    public sealed class ConvolveKind { }

    /// <summary>State of native image scaling parameters: the saturation colour as a COLORREF (0x00BBGGRR).</summary>
    public sealed class ScalingState { public uint SaturationColor = 0xFFFFFF; }

    public static unsafe class Imaging
    {
        /// <summary>Writes values (row-major, width x height, NaN = missing) as gray pixels into data.</summary>
        public static void Write(double[] values, int width, int height, byte* data, int stride, bool argb)
        {
            var valid = values.Where(v => !double.IsNaN(v)).ToList();
            double lo = valid.Count > 0 ? valid.Min() : 0.0, hi = valid.Count > 0 ? valid.Max() : 0.0;
            double scale = hi > lo ? 255.0 / (hi - lo) : 0.0;
            for (int r = 0; r < height; r++)
            {
                byte* row = data + (long)r * stride;
                for (int c = 0; c < width; c++)
                {
                    double v = values[r * width + c];
                    byte g = double.IsNaN(v) ? (byte)0 : (byte)Math.Round((v - lo) * scale);
                    if (argb)
                    {
                        uint* p = (uint*)row + c;
                        *p = double.IsNaN(v) ? 0u : 0xFF000000u | ((uint)g << 16) | ((uint)g << 8) | g;
                    }
                    else row[c] = g;
                }
            }
        }

        public static double[] Values(DoubleWindow2D* m, Window2D w)
        {
            var v = new double[w.Width * w.Height];
            for (int r = 0; r < w.Height; r++)
                for (int c = 0; c < w.Width; c++)
                {
                    int row = w.Y0 + r, col = w.X0 + c;
                    double x = m->Win.Contains(row, col) ? *m->At(row, col) : double.NaN;
                    v[r * w.Width + c] = x >= double.MaxValue ? double.NaN : x;
                }
            return v;
        }

        public static double[] Values(IntWindow2D* m, Window2D w)
        {
            var v = new double[w.Width * w.Height];
            for (int r = 0; r < w.Height; r++)
                for (int c = 0; c < w.Width; c++)
                {
                    int row = w.Y0 + r, col = w.X0 + c;
                    v[r * w.Width + c] = m->Win.Contains(row, col) && *m->At(row, col) < Matrices.IntNoData ? *m->At(row, col) : double.NaN;
                }
            return v;
        }

        /// <summary>Box (average) filter of width x height in place; with avgBad missing points get the average of their valid neighbours.</summary>
        public static void Box(DoubleWindow2D* m, int width, int height, bool avgBad)
        {
            if (width < 1 || height < 1) throw new ArgumentOutOfRangeException("width", "The kernel must be at least 1 x 1.");
            Window2D w = m->Win;
            var src = new double[w.Width * w.Height];
            for (int r = 0; r < w.Height; r++)
                for (int c = 0; c < w.Width; c++) src[r * w.Width + c] = *m->At(w.Y0 + r, w.X0 + c);
            int hr = height / 2, hc = width / 2;
            for (int r = 0; r < w.Height; r++)
                for (int c = 0; c < w.Width; c++)
                {
                    double centre = src[r * w.Width + c];
                    if (centre >= double.MaxValue && !avgBad) continue;
                    double sum = 0; int n = 0;
                    for (int kr = r - hr; kr < r - hr + height; kr++)
                        for (int kc = c - hc; kc < c - hc + width; kc++)
                        {
                            if (kr < 0 || kc < 0 || kr >= w.Height || kc >= w.Width) continue;
                            double v = src[kr * w.Width + kc];
                            if (v >= double.MaxValue) continue;
                            sum += v; n++;
                        }
                    *m->At(w.Y0 + r, w.X0 + c) = n > 0 ? sum / n : double.MaxValue;
                }
        }
    }
}

namespace Ellalin.Metrology.Analysis.Core
{
    public unsafe partial struct interop
    {
        static void Guard(void* owner, Action action)
        {
            Native.Clear(Native.StatusOf(owner));
            try { action(); }
            catch (Exception e) { Native.SetError(owner, 22, e.Message); }
        }

        public static void SetImageData8(MatrixImageConverter* c, IntWindow2D* m, Window2D* w, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, *w), w->Width, w->Height, (byte*)data, stride, false)); }
        public static void SetImageData8(MatrixImageConverter* c, IntWindow2D* m, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, m->Win), m->Win.Width, m->Win.Height, (byte*)data, stride, false)); }
        public static void SetImageData8(MatrixImageConverter* c, DoubleWindow2D* m, Window2D* w, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, *w), w->Width, w->Height, (byte*)data, stride, false)); }
        public static void SetImageData8(MatrixImageConverter* c, DoubleWindow2D* m, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, m->Win), m->Win.Width, m->Win.Height, (byte*)data, stride, false)); }
        public static void SetImageData32(MatrixImageConverter* c, IntWindow2D* m, Window2D* w, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, *w), w->Width, w->Height, (byte*)data, stride, true)); }
        public static void SetImageData32(MatrixImageConverter* c, IntWindow2D* m, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, m->Win), m->Win.Width, m->Win.Height, (byte*)data, stride, true)); }
        public static void SetImageData32(MatrixImageConverter* c, DoubleWindow2D* m, Window2D* w, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, *w), w->Width, w->Height, (byte*)data, stride, true)); }
        public static void SetImageData32(MatrixImageConverter* c, DoubleWindow2D* m, void* data, int stride) { Guard(c, () => Imaging.Write(Imaging.Values(m, m->Win), m->Win.Width, m->Win.Height, (byte*)data, stride, true)); }

        /// <summary>Writes frame index of a frame buffer as 8-bit gray.</summary>
        public static void SetImageData8(FrameBufferImageConverter* c, FrameBuffer* fb, int index, void* data, int stride)
        {
            Guard(c, () =>
            {
                if (index < 0 || index >= fb->Frames) throw new ArgumentOutOfRangeException("index", "The frame buffer does not hold frame " + index + ".");
                Window2D w = fb->Win;
                var v = new double[w.Width * w.Height];
                for (int r = 0; r < w.Height; r++)
                    for (int col = 0; col < w.Width; col++) v[r * w.Width + col] = fb->Get(index, w.Y0 + r, w.X0 + col);
                Imaging.Write(v, w.Width, w.Height, (byte*)data, stride, false);
            });
        }
    }

    public unsafe partial struct MatrixImageConverter
    {
        public Status GetLastError() { fixed (MatrixImageConverter* self = &this) return *Native.StatusOf(self); }
    }

    public unsafe partial struct FrameBufferImageConverter
    {
        public Status GetLastError() { fixed (FrameBufferImageConverter* self = &this) return *Native.StatusOf(self); }
    }

    namespace Filtering
    {
        public unsafe partial struct FilterBase
        {
            public Status GetLastError() { fixed (FilterBase* self = &this) return *Native.StatusOf(self); }
        }

        public unsafe partial struct interop
        {
            /// <summary>Runs a filter over a matrix in place; the stand-in core holds the box (average, rectangle) convolution.</summary>
            public static void Filter(FilterBase* f, DoubleWindow2D* m)
            {
                Native.Clear(Native.StatusOf(f));
                if (!Native.HasState<ConvolveKind>(f)) { Native.NotPresent(f); return; }
                var c = (ConvolveFilter*)f;
                if ((int)c->RadialFilterType != 1 || c->KernelShape != 0) { Native.NotPresent(f); return; }
                try { Imaging.Box(m, c->KernelWidth, c->KernelHeight, c->AvgBad); }
                catch (Exception e) { Native.SetError(f, 22, e.Message); }
            }

            public static void Filter(FilterBase* f, IntWindow2D* m)
            {
                Native.NotPresent(f);
            }
        }
    }
}
