/*
 * The lifetime half of ComplexSVD: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Solver
{
    public unsafe partial class ComplexSVD
    {
        ~ComplexSVD()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = svd;
            svd = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public ComplexSVD()
        {
            svd = (Ellalin.Metrology.Analysis.Core.Solver.ComplexSVD*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Solver.ComplexSVD));
        }
    }
}
