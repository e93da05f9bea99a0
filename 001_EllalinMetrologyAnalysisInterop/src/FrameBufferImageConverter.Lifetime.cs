/*
 * The lifetime half of FrameBufferImageConverter: Dispose(bool) frees it once and clears the
 * pointer; the constructor allocates the native object, which the release half frees.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class FrameBufferImageConverter
    {
        ~FrameBufferImageConverter()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = converter;
            converter = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public FrameBufferImageConverter()
        {
            converter = (Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.FrameBufferImageConverter));
        }
    }
}
