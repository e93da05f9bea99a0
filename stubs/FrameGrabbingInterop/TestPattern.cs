// Part of the stand-in for the frame grabber's native acquisition DLL (FrameGrabbing.Interop):
// what a grab delivers. The camera image is replaced by a fixed test pattern, a diagonal ramp
// wrapping at the pixel resolution, written where the frame overlaps the buffer's window.
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.FrameGrabbing.Interop
{
    internal static class TestPattern
    {
        public static int Value(int row, int col, ElementRes resolution)
        {
            return (row + col) % (1 << (int)resolution);
        }

        public static void Fill(FrameBuffer frameBuffer, ElementRes resolution, int width, int height, int frameBufferIndex)
        {
            if (frameBuffer.Width == 0 || frameBuffer.Height == 0)
            {
                frameBuffer.Reallocate(resolution, new Window2D(0, 0, width, height), frameBufferIndex + 1);
            }
            int rowEnd = System.Math.Min(height, frameBuffer.RowStart + frameBuffer.Height);
            int colEnd = System.Math.Min(width, frameBuffer.ColStart + frameBuffer.Width);
            for (int row = System.Math.Max(0, frameBuffer.RowStart); row < rowEnd; row++)
            {
                for (int col = System.Math.Max(0, frameBuffer.ColStart); col < colEnd; col++)
                {
                    frameBuffer[frameBufferIndex, row, col] = Value(row, col, resolution);
                }
            }
        }
    }
}
