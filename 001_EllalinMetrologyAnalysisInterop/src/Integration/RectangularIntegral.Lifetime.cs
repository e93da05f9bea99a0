/*
 * The lifetime half of RectangularIntegral: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Integration
{
    public unsafe partial class RectangularIntegral
    {
        ~RectangularIntegral()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = integration;
            integration = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public RectangularIntegral()
        {
            integration = (Ellalin.Metrology.Analysis.Core.Integration.RectangularIntegral*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Integration.RectangularIntegral));
        }
    }
}
