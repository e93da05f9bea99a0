/*
 * The lifetime half of GradientDensity: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class GradientDensity
    {
        ~GradientDensity()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = gd;
            gd = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public GradientDensity()
        {
            gd = (Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity));
        }
    }
}
