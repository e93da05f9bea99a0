/*
 * The lifetime half of MatrixSubSampler: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixSubSampler
    {
        ~MatrixSubSampler()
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

        public MatrixSubSampler()
        {
            sampler = (Core.MatrixSubSampler*)Module1.@new((ulong)sizeof(Core.MatrixSubSampler));
        }
    }
}
