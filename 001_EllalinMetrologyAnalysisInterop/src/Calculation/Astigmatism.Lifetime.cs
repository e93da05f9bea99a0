/*
 * The lifetime half of Astigmatism: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class Astigmatism
    {
        ~Astigmatism()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = astigmatism;
            astigmatism = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Astigmatism()
        {
            astigmatism = (Core.Calculation.Astigmatism*)Module1.@new((ulong)sizeof(Core.Calculation.Astigmatism));
        }
    }
}
