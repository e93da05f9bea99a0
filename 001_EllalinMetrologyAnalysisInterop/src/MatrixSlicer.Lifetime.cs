/*
 * The lifetime half of MatrixSlicer: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Linq;
using Ellalin.Metrology.Analysis.Core;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixSlicer
    {
        ~MatrixSlicer()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = slicer;
            slicer = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public MatrixSlicer()
        {
            slicer = (Core.MatrixSlicer*)Module1.@new((ulong)sizeof(Core.MatrixSlicer));
        }
    }
}
