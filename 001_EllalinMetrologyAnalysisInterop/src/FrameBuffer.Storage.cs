/*
 * The storage half of FrameBuffer: one or more camera frames of 8- or 16-bit pixels held by a
 * native frame buffer. Reallocate sizes it for a window; unless FrameAlign.None is asked for, the
 * rows are padded to a multiple of four pixels, so AllocatedWindow may be wider than the window.
 */
using System;
using Core = Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class FrameBuffer
    {
        /// <summary>An empty buffer.</summary>
        public FrameBuffer() : base(null)
        {
            frameBuffer = (Core.FrameBuffer*)Native.Alloc(sizeof(Core.FrameBuffer));
            SetInternalWindow2D(&frameBuffer->Win);
        }

        public Core.FrameBuffer* InternalFrameBuffer
        {
            get
            {
                if (frameBuffer == null) throw new ObjectDisposedException("FrameBuffer has already been disposed.");
                return frameBuffer;
            }
        }

        public bool IsSharedMemory { get { return false; } }

        public string SharedName { get { return null; } }

        /// <summary>The window actually allocated (padded when aligned).</summary>
        public Window2D AllocatedWindow
        {
            get
            {
                Core.Window2D w = InternalFrameBuffer->Allocated;
                return new Window2D(w.Y0, w.X0, w.Width, w.Height);
            }
        }

        /// <summary>Sizes the buffer for frames frames of window, rows aligned.</summary>
        public void Reallocate(ElementRes resolution, Window2D window, int frames)
        {
            Reallocate(resolution, window, FrameAlign.AlignOut, frames);
        }

        public void Reallocate(ElementRes resolution, Window2D window, FrameAlign align, int frames)
        {
            Matrices.Reallocate(InternalFrameBuffer, (int)resolution, *window.GetInternalWindow2D(), (int)align, frames);
        }

        /// <summary>The pixel of frame at absolute (row, col).</summary>
        public int this[int frame, int row, int col]
        {
            get { CheckPixel(frame, row, col); return InternalFrameBuffer->Get(frame, row, col); }
            set { CheckPixel(frame, row, col); InternalFrameBuffer->Set(frame, row, col, value); }
        }

        void CheckPixel(int frame, int row, int col)
        {
            Core.FrameBuffer* fb = InternalFrameBuffer;
            if (frame < 0 || frame >= fb->Frames || !fb->Win.Contains(row, col)) throw new IndexOutOfRangeException("The pixel lies outside the frame buffer.");
        }

        /// <summary>Copies frame sourceFrame of source into frame of this buffer where their windows overlap.</summary>
        public void Fill(int frame, FrameBuffer source, int sourceFrame)
        {
            Core.FrameBuffer* fb = InternalFrameBuffer;
            Core.FrameBuffer* src = source.InternalFrameBuffer;
            if (frame < 0 || frame >= fb->Frames || sourceFrame < 0 || sourceFrame >= src->Frames) throw new ArgumentOutOfRangeException("frame");
            Core.Window2D w = Core.Window2D.Intersect(fb->Win, src->Win);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) fb->Set(frame, r, c, src->Get(sourceFrame, r, c));
        }

        private void ReleaseUnmanaged()
        {
            Core.FrameBuffer* fb = frameBuffer;
            frameBuffer = null;
            SetInternalWindow2D(null);
            Matrices.Free(fb);
        }
    }
}
