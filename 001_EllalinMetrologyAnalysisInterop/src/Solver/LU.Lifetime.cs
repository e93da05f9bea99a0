/*
 * The lifetime half of LU: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Solver
{
    public unsafe partial class LU
    {
        ~LU()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = lu;
            lu = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public LU()
        {
            lu = (Ellalin.Metrology.Analysis.Core.Solver.LU*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Solver.LU));
        }
    }
}
