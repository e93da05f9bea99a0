/*
 * The lifetime half of MatrixOperator: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixOperator
    {
        ~MatrixOperator()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = op;
            op = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public MatrixOperator()
        {
            op = (Core.MatrixOperator*)Module1.@new((ulong)sizeof(Core.MatrixOperator));
        }
    }
}
