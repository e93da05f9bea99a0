/*
 * The lifetime half of RemoveRotationallyInvariantSurface: Dispose(bool) frees it once and clears
 * the pointer; the constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class RemoveRotationallyInvariantSurface
    {
        ~RemoveRotationallyInvariantSurface()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = instance;
            instance = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public RemoveRotationallyInvariantSurface()
        {
            instance = (Core.RemoveRotationallyInvariantSurface*)Module1.@new((ulong)sizeof(Core.RemoveRotationallyInvariantSurface));
        }
    }
}
