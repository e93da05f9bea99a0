/*
 * The lifetime half of SlopeHistogram: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class SlopeHistogram
    {
        ~SlopeHistogram()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = slopeHist;
            slopeHist = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public SlopeHistogram()
        {
            slopeHist = (Core.SlopeHistogram*)Module1.@new((ulong)sizeof(Core.SlopeHistogram));
        }
    }
}
