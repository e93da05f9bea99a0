/*
 * The lifetime half of MinEnclosingRect: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class MinEnclosingRect
    {
        ~MinEnclosingRect()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = rectangle;
            rectangle = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public MinEnclosingRect()
        {
            rectangle = (Core.Calculation.MinEnclosingRect*)Module1.@new((ulong)sizeof(Core.Calculation.MinEnclosingRect));
        }
    }
}
