/*
 * Carries a copied frame's buffer, its buffer index and its read type to event handlers. All three
 * are fixed at construction and can only be read.
 */
using System;

using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Hardware.FrameGrabbing {
    public class FrameCopiedEventArgs : EventArgs {
        private FrameBuffer fb;
        private int fbIndex;
        private ReadType readType;

        /// <summary>
        /// Only gives readType its Undefined default; the public constructor chains here and then
        /// overwrites every field.
        /// </summary>
        private FrameCopiedEventArgs() {
            this.readType = ReadType.Undefined;
        }

        public FrameCopiedEventArgs(FrameBuffer frameBuffer, int frameBufferIndex, ReadType readType)
            : this() {
            this.fb = frameBuffer;
            this.fbIndex = frameBufferIndex;
            this.readType = readType;
        }

        public FrameBuffer FrameBuffer {
            get {
                return fb;
            }
        }

        public int FrameBufferIndex {
            get {
                return fbIndex;
            }
        }

        public ReadType ReadType {
            get {
                return this.readType;
            }
        }
    }
}
