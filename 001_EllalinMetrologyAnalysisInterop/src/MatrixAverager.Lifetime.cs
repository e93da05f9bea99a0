/*
 * The lifetime half of MatrixAverager: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixAverager
    {
        ~MatrixAverager()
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

        public MatrixAverager()
        {
            averager = (Core.MatrixAverager*)Module1.@new((ulong)sizeof(Core.MatrixAverager));
        }
    }
}
