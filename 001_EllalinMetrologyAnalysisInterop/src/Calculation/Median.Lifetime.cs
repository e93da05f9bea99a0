/*
 * The lifetime half of Median: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class Median
    {
        ~Median()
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

        public Median()
        {
            stats = (Ellalin.Metrology.Analysis.Core.Calculation.Median*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.Median));
        }
    }
}
