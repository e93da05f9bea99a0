/*
 * The lifetime half of MatrixSinCosAverager: Dispose(bool) frees it once and clears the pointer;
 * the constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixSinCosAverager
    {
        ~MatrixSinCosAverager()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = averager;
            averager = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public MatrixSinCosAverager()
        {
            averager = (Core.MatrixSinCosAverager*)Module1.@new((ulong)sizeof(Core.MatrixSinCosAverager));
        }
    }
}
