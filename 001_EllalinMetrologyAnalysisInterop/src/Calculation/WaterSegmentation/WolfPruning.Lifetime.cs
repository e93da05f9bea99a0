/*
 * The lifetime half of WolfPruning: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
    public unsafe partial class WolfPruning
    {
        ~WolfPruning()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = wp;
            wp = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public WolfPruning()
        {
            wp = (Core.Calculation.WaterSegmentation.WolfPruning*)Module1.@new((ulong)sizeof(Core.Calculation.WaterSegmentation.WolfPruning));
        }
    }
}
