/*
 * Event data that carries a frame count, fixed at construction and read back unchanged through the
 * read-only Frames property.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    public class GrabFramesEventArgs : EventArgs
    {
        private int frames;

        public GrabFramesEventArgs(int frames)
        {
            this.frames = frames;
        }

        public int Frames
        {
            get { return frames; }
        }
    }
}
