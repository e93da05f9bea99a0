/*
 * The lifetime half of Histogram2D: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Linq;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class Histogram2D
    {
        ~Histogram2D()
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

        public Histogram2D()
        {
            histogram = (Core.Histogram2D*)Module1.@new((ulong)sizeof(Core.Histogram2D));
        }
    }
}
