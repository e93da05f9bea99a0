/*
 * The lifetime half of Radius: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class Radius
    {
        ~Radius()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = radius;
            radius = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Radius()
        {
            radius = (Ellalin.Metrology.Analysis.Core.Calculation.Radius*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.Radius));
        }
    }
}
