/*
 * The lifetime half of SizeStats: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Linq;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class SizeStats
    {
        ~SizeStats()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = stats;
            stats = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public SizeStats()
        {
            stats = (Core.Calculation.SizeStats*)Module1.@new((ulong)sizeof(Core.Calculation.SizeStats));
        }
    }
}
