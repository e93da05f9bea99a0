/*
 * Renders one frame of a camera frame buffer into an 8-bit indexed bitmap through a native
 * converter. It also exposes the converter's scaling parameters, its saturation colour and an
 * intensity transfer between frame buffers. CreateBitmap8 sizes a bitmap from the frame buffer,
 * locks it and has SetImageData8 write one byte per pixel. It then installs a palette that is gray
 * for indices 0 to 254, with the saturation colour at 255. The scaling members share one
 * ImageScalingParameters object created lazily from the converter, and every native call is
 * followed by reading the converter's last error and throwing it as an exception.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class FrameBufferImageConverter : IDisposable
    {
        /// <summary>
        /// Native converter passed to every call. Its GetLastError holds the outcome of the most
        /// recent native operation.
        /// </summary>
        private Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter* converter;
        private ImageScalingParameters parameters;
        /// <summary>
        /// Writes the frame at index of frameBuffer into data as bytes, with rows stride bytes
        /// apart. The frame buffer goes to native code as its internal frame buffer together with
        /// the index.
        /// </summary>
        public void SetImageData8(FrameBuffer frameBuffer, int index, IntPtr data, int stride)
        {
            Ellalin.Metrology.Analysis.Core.interop.SetImageData8(converter, frameBuffer.InternalFrameBuffer, index, data.ToPointer(), stride);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        /// <summary>
        /// The bitmap always has the frame buffer's full width and height, and index picks which
        /// frame fills it.
        /// </summary>
        public Bitmap CreateBitmap8(FrameBuffer frameBuffer, int index)
        {
            int width = frameBuffer.Width;
            int height = frameBuffer.Height;
            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            IntPtr scan0;
            System.Drawing.Rectangle rect = new Rectangle();
            rect.X = 0;
            rect.Y = 0;
            rect.Width = width;
            rect.Height = height;
            // Same lock, native write and unlock-in-finally sequence as the matrix converter, with
            // rows Stride bytes apart.
            var bData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            bool written = false;
            try
            {
                scan0 = bData.Scan0;
                SetImageData8(frameBuffer, index, scan0, bData.Stride);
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
            // The loop stops once i passes 254. Indices 0 to 254 become grays from black to
            // (254,254,254), and i is left at 255 for the saturation entry.
            do
            {
                colors.Entries[i] = Color.FromArgb(i, i, i);
                ++i;
            }
            while (!(i > 254));
            // The saturation colour comes from the cached parameters, which are created here if no
            // scaling member has run yet.
            if (parameters == null)
            {
                parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
            }
            // Index 255 holds the saturation colour rather than white, so pixels with byte value
            // 255 are drawn in that colour.
            colors.Entries[i] = parameters.SaturationColor;
            bmp.Palette = colors;
            return bmp;
        }
        public ImageScalingParameters ScalingParameters
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters;
            }
        }
        public ImageScalingParameters.ImageScaleMode ScaleMode 
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.ScaleMode;
            }
            set
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                parameters.ScaleMode = value;
            }
        }
        public void SetContrastStretchPercentValues(double high, double low)
        {
            if (parameters == null)
            {
                parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
            }
            parameters.SetPercentValues(high, low);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        public double ContrastStretchPercentHigh
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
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
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.PercentLow;
            }
        }
        /// <summary>
        /// Fixed bounds are taken as 16-bit values and widened to uint for the parameters object.
        /// </summary>
        public void SetContrastStretchFixedValues(UInt16 high, UInt16 low)
        {
            if (parameters == null)
            {
                parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
            }
            parameters.SetFixedValues(high, low);
        }
        public UInt16 ContrastStretchFixedHigh
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                // Only the low 16 bits of the stored bound are kept. A stored 70000 reads back as
                // 70000 & 0xFFFF = 4464, while values up to 65535 come back unchanged.
                return (UInt16)((uint)parameters.FixedHigh & 0xFFFFu);
            }
        }
        public UInt16 ContrastStretchFixedLow
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                return (UInt16)((uint)parameters.FixedLow & 0xFFFFu);
            }
        }
        /// <summary>
        /// Shares the cached parameters with CreateBitmap8, so a colour set here fills palette
        /// entry 255 of later bitmaps.
        /// </summary>
        public Color SaturationColor 
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                return parameters.SaturationColor;
            }
            set
            {
                if (parameters == null)
                {
                    parameters = new ImageScalingParameters(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter.interop.GetImageScalingParameters(converter));
                }
                parameters.SaturationColor = value;
            }
        }
        /// <summary>
        /// Passes both frame buffers with their frame indices, the value and the mask to native
        /// code. A null mask becomes a null native pointer, since GetInternalMat cannot be called
        /// on it.
        /// </summary>
        public void TransferIntensityValue(FrameBuffer fbIn, int frameIndex1, FrameBuffer fbOut, int frameIndex2, int value, RegionIdMatrix2D mask)
        {
            if (mask != null)
                Ellalin.Metrology.Analysis.Core.interop.TransferIntensityValue(converter, fbIn.InternalFrameBuffer, frameIndex1, fbOut.InternalFrameBuffer, frameIndex2, value, mask.GetInternalMat());
            else
                Ellalin.Metrology.Analysis.Core.interop.TransferIntensityValue(converter, fbIn.InternalFrameBuffer, frameIndex1, fbOut.InternalFrameBuffer, frameIndex2, value, null);
            if (!converter->GetLastError().Success())
                throw converter->GetLastError().CreateException();
        }
        /// <summary>
        /// Returns the native pointer read once into a local, throwing ObjectDisposedException if
        /// it is null.
        /// </summary>
        public Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter* GetInternalConverter()
        {
            var t = converter;
            if (t == null)
                throw new ObjectDisposedException("FrameBufferImageConverter has already been disposed.");
            return t;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
