/*
 * The lifetime half of FrameBufferSubSampler: Dispose(bool) frees it once and clears the pointer;
 * the constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class FrameBufferSubSampler
    {
        ~FrameBufferSubSampler()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = sampler;
            sampler = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public FrameBufferSubSampler()
        {
            sampler = (Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.FrameBufferSubSampler));
        }
    }
}
