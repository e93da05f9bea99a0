/*
 * The lifetime half of SpikeClipper: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class SpikeClipper
    {
        ~SpikeClipper()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = clip;
            clip = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public SpikeClipper()
        {
            clip = (Core.SpikeClipper*)Module1.@new((ulong)sizeof(Core.SpikeClipper));
        }
    }
}
