/*
 * The lifetime half of VolumeStats: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class VolumeStats
    {
        ~VolumeStats()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = stats;
            stats = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public VolumeStats()
        {
            stats = (Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.VolumeStats));
        }
    }
}
