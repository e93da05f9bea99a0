/*
 * The lifetime half of ArrayIntegral: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Integration
{
    public unsafe partial class ArrayIntegral
    {
        ~ArrayIntegral()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = arrayIntegral;
            arrayIntegral = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public ArrayIntegral()
        {
            arrayIntegral = (Ellalin.Metrology.Analysis.Core.Integration.ArrayIntegral*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Integration.ArrayIntegral));
        }
    }
}
