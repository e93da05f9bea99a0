/*
 * Renders integer or double data grids into GDI+ bitmaps. It hands locked bitmap memory to a
 * native converter, which writes pixel values scaled by its image scaling parameters. The
 * SetImageData8/32 overloads write into memory the caller supplies, and CreateBitmap8/32 allocate
 * a bitmap, lock it, call those overloads and, for 8-bit output, install a grayscale palette. The
 * native side keeps errors on the converter instead of returning them, so each native call is
 * followed by reading the converter's last error and throwing it as a managed exception. The
 * scaling members share one lazily created ImageScalingParameters object built from the converter,
 * so every property reads and writes the same cached object.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixImageConverter : IDisposable
    {
        /// <summary>
        /// Native converter passed to every native call, whose GetLastError is read after each one.
        /// The methods treat a null value as disposed and throw ObjectDisposedException before any
        /// native code runs.
        /// </summary>
        private Ellalin.Metrology.Analysis.Core.MatrixImageConverter* converter;
        /// <summary>
        /// Cached scaling parameters. The first scaling member to run creates them, and all later
        /// ones reuse this object.
        /// </summary>
        private ImageScalingParameters parameters;
        /// <summary>
        /// Writes one byte per pixel for the area described by window into data, with rows stride
        /// bytes apart. data is passed on as a raw pointer, so it must stay valid and writable for
        /// the whole call.
        /// </summary>
        public void SetImageData8(IntWindow2D matrix, Window2D window, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (window == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            // The matrix's own window must compare <= to the requested window under Window2D's
            // operator. Otherwise the call is refused before any memory is written, and the
            // message shows both windows.
            if (!(matrix.Window() <= window))
                throw new InvalidOperationException(string.Format("Window must be >= window of matrix window Window: {0}  Matrix Window {1}", window, matrix.Window()));
            // Native failure is only visible through the converter's stored error, so the check
            // below is what turns it into a managed exception.
            Ellalin.Metrology.Analysis.Core.interop.SetImageData8(converter, matrix.GetInternalWin(), window.GetInternalWindow2D(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        /// <summary>
        /// Without a window the matrix's whole window is written, so no window comparison is made.
        /// </summary>
        public void SetImageData8(IntWindow2D matrix, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            Ellalin.Metrology.Analysis.Core.interop.SetImageData8(converter, matrix.GetInternalWin(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        /// <summary>
        /// Same checks and flow as the integer overload, for a grid of doubles.
        /// </summary>
        public void SetImageData8(DoubleWindow2D matrix, Window2D window, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (window == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            if (!(matrix.Window() <= window))
                throw new InvalidOperationException(string.Format("Window must be >= window of matrix window Window: {0}  Matrix Window {1}", window, matrix.Window()));
            Ellalin.Metrology.Analysis.Core.interop.SetImageData8(converter, matrix.GetInternalWin(), window.GetInternalWindow2D(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        public void SetImageData8(DoubleWindow2D matrix, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            Ellalin.Metrology.Analysis.Core.interop.SetImageData8(converter, matrix.GetInternalWin(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        /// <summary>
        /// Writes 32-bit pixels, the layout CreateBitmap32 requests as Format32bppPArgb. Otherwise
        /// the checks and error handling match SetImageData8.
        /// </summary>
        public void SetImageData32(IntWindow2D matrix, Window2D window, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (window == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            if (!(matrix.Window() <= window))
                throw new InvalidOperationException(string.Format("Window must be >= window of matrix window Window: {0}  Matrix Window {1}", window, matrix.Window()));
            Ellalin.Metrology.Analysis.Core.interop.SetImageData32(converter, matrix.GetInternalWin(), window.GetInternalWindow2D(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        public void SetImageData32(IntWindow2D matrix, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            Ellalin.Metrology.Analysis.Core.interop.SetImageData32(converter, matrix.GetInternalWin(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        public void SetImageData32(DoubleWindow2D matrix, Window2D window, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (window == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            if (!(matrix.Window() <= window))
                throw new InvalidOperationException(string.Format("Window must be >= window of matrix window Window: {0}  Matrix Window {1}", window, matrix.Window()));
            Ellalin.Metrology.Analysis.Core.interop.SetImageData32(converter, matrix.GetInternalWin(), window.GetInternalWindow2D(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        public void SetImageData32(DoubleWindow2D matrix, IntPtr data, int stride)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            Ellalin.Metrology.Analysis.Core.interop.SetImageData32(converter, matrix.GetInternalWin(), data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        /// <summary>
        /// Builds an 8-bit indexed bitmap the size of window, fills it natively and gives it a
        /// grayscale palette. The caller owns the returned Bitmap and must dispose it.
        /// </summary>
        public Bitmap CreateBitmap8(IntWindow2D matrix, Window2D window)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (window == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            if (!(matrix.Window() <= window))
                throw new InvalidOperationException(string.Format("Window must be >= window of matrix window Window: {0}  Matrix Window {1}", window, matrix.Window()));
            int width = window.Width;
            int height = window.Height;
            // In Format8bppIndexed each pixel byte is a palette index, so the palette set below
            // decides which colour each native byte value shows as.
            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            IntPtr scan0;
            IntPtr destination;
            System.Drawing.Rectangle rect = new Rectangle();
            rect.X = 0;
            rect.Y = 0;
            rect.Width = width;
            rect.Height = height;
            // LockBits exposes the pixel buffer through Scan0 and Stride. GDI+ pads each row to a
            // multiple of four bytes, so a width of 10 gives a stride of 12, and the native writer
            // must step by Stride rather than by width.
            var bData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            bool written = false;
            try
            {
                // If matrix and window compare equal, as through the CreateBitmap8(matrix)
                // overload, the window-free overload is used. Any other window goes through the
                // overload that checks it against the matrix.
                if (matrix != window)
                {
                    destination = bData.Scan0;
                    SetImageData8(matrix, window, destination, bData.Stride);
                }
                else
                {
                    scan0 = bData.Scan0;
                    SetImageData8(matrix, scan0, bData.Stride);
                }
                if (!converter->GetLastError().Success())
                    throw converter->GetLastError().CreateException();
                written = true;
            }
            finally
            {
                // Unlocking in finally hands the buffer back to GDI+ even when the native write
                // throws, so the bitmap is not left locked.
                bmp.UnlockBits(bData);
                if (!written)
                    bmp.Dispose();
            }
            // Palette returns a copy, so the entries are edited on that copy and assigned back
            // below. Without the assignment the bitmap keeps its default palette.
            var colors = bmp.Palette;
            int i = 0;
            // The do-while runs i from 0 through 255 and stops once i reaches 256. Each index maps
            // to the gray with equal red, green and blue, so byte 0 shows black, 128 shows
            // (128,128,128) and 255 shows white.
            do
            {
                colors.Entries[i] = Color.FromArgb(i, i, i);
                ++i;
            }
            while (!(i > 255));
            bmp.Palette = colors;
            return bmp;
        }
        /// <summary>
        /// Uses the matrix as its own window, which sizes the bitmap to the whole matrix and
        /// selects the window-free write path.
        /// </summary>
        public Bitmap CreateBitmap8(IntWindow2D matrix)
        {
            return CreateBitmap8(matrix, matrix);
        }
        /// <summary>
        /// Double-grid version with the same bitmap sizing, locking, unlocking and palette steps.
        /// </summary>
        public Bitmap CreateBitmap8(DoubleWindow2D matrix, Window2D window)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (window == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            if (!(matrix.Window() <= window))
                throw new InvalidOperationException(string.Format("Window must be >= window of matrix window Window: {0}  Matrix Window {1}", window, matrix.Window()));
            int width = window.Width;
            int height = window.Height;
            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            IntPtr scan0;
            IntPtr destination;
            System.Drawing.Rectangle rect = new Rectangle();
            rect.X = 0;
            rect.Y = 0;
            rect.Width = width;
            rect.Height = height;
            var bData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            bool written = false;
            try
            {
                if (matrix != window)
                {
                    destination = bData.Scan0;
                    SetImageData8(matrix, window, destination, bData.Stride);
                }
                else
                {
                    scan0 = bData.Scan0;
                    SetImageData8(matrix, scan0, bData.Stride);
                }
                if (!converter->GetLastError().Success())
                    throw converter->GetLastError().CreateException();
                written = true;
            }
            finally
            {
                bmp.UnlockBits(bData);
                if (!written)
                    bmp.Dispose();
            }
            var colors = bmp.Palette;
            int i = 0;
            do
            {
                colors.Entries[i] = Color.FromArgb(i, i, i);
                ++i;
            }
            while (!(i > 255));
            bmp.Palette = colors;
            return bmp;
        }
        public Bitmap CreateBitmap8(DoubleWindow2D matrix)
        {
            return CreateBitmap8(matrix, matrix);
        }
        /// <summary>
        /// Builds a 32-bit bitmap for a double grid. No palette is set because each pixel carries
        /// its own colour.
        /// </summary>
        public Bitmap CreateBitmap32(DoubleWindow2D matrix, Window2D window)
        {
            if (matrix == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (window == null)
                throw new ObjectDisposedException("matrix has already been disposed.");
            if (converter == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            if (!(matrix.Window() <= window))
                throw new InvalidOperationException(string.Format("Window must be >= window of matrix window Window: {0}  Matrix Window {1}", window, matrix.Window()));
            int width = window.Width;
            int height = window.Height;
            // Format32bppPArgb stores colour premultiplied by alpha at four bytes per pixel, so a
            // width of 10 gives a stride of 40.
            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            IntPtr scan0;
            System.Drawing.Rectangle rect = new Rectangle();
            rect.X = 0;
            rect.Y = 0;
            rect.Width = width;
            rect.Height = height;
            var bData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            bool written = false;
            try
            {
                scan0 = bData.Scan0;
                // Unlike CreateBitmap8, this always takes the windowed overload, even when window
                // is the matrix itself.
                SetImageData32(matrix, window, scan0, bData.Stride);
                if (!converter->GetLastError().Success())
                    throw converter->GetLastError().CreateException();
                written = true;
            }
            finally
            {
                bmp.UnlockBits(bData);
                if (!written)
                    bmp.Dispose();
            }
            return bmp;
        }
        public Bitmap CreateBitmap32(DoubleWindow2D matrix)
        {
            return CreateBitmap32(matrix, matrix);
        }
        /// <summary>
        /// Returns the shared scaling parameters object, building it from the converter's native
        /// parameters the first time any scaling member is used.
        /// </summary>
        public ImageScalingParameters ScalingParameters
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters;
            }
        }
        /// <summary>
        /// Reads and writes both go through the cached parameters, so a mode set here is what
        /// ScalingParameters.ScaleMode reports.
        /// </summary>
        public ImageScalingParameters.ImageScaleMode ScaleMode 
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.ScaleMode;
            }
            set
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
                }
                parameters.ScaleMode = value;
            }
        }
        /// <summary>
        /// Passes the high and low percentages to the cached parameters, then reads the converter's
        /// error state and throws if it reports a failure.
        /// </summary>
        public void SetContrastStretchPercentValues(double high, double low)
        {
            if (parameters == null)
            {
                parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
            }
            parameters.SetPercentValues(high, low);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        /// <summary>
        /// These getters only read the cached parameters. Whichever scaling member runs first
        /// creates that cache.
        /// </summary>
        public double ContrastStretchPercentHigh
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.PercentHigh;
            }
        }
        public double ContrastStretchPercentLow
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.PercentLow;
            }
        }
        /// <summary>
        /// Stores fixed high and low bounds as doubles on the cached parameters.
        /// </summary>
        public void SetContrastStretchFixedValues(double high, double low)
        {
            if (parameters == null)
            {
                parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
            }
            parameters.SetFixedValues(high, low);
        }
        public double ContrastStretchFixedHigh
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.FixedHigh;
            }
        }
        public double ContrastStretchFixedLow
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.MatrixImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.FixedLow;
            }
        }
        /// <summary>
        /// Hands out the raw native pointer for code that calls native routines directly. Reading
        /// the field once into a local means the null check and the returned value come from the
        /// same read.
        /// </summary>
        public Ellalin.Metrology.Analysis.Core.MatrixImageConverter* GetInternalConverter()
        {
            var t = converter;
            if (t == null)
                throw new ObjectDisposedException("MatrixImageConverter has already been disposed.");
            return t;
        }
        /// <summary>
        /// GC.SuppressFinalize after Dispose(true) takes the object off the finalization queue, so
        /// no finalizer runs for an object already disposed explicitly.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
