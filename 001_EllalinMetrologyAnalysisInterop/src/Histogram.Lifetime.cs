/*
 * The lifetime half of Histogram: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Interop.Filtering;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class Histogram
    {
        ~Histogram()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = histogram;
            histogram = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Histogram()
        {
            histogram = (Core.Histogram*)Module1.@new((ulong)sizeof(Core.Histogram));
        }
    }
}
