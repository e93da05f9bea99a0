/*
 * The lifetime half of WatershedSegmentation: Dispose(bool) frees it once and clears the pointer;
 * the constructor allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation.WaterSegmentation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.WaterSegmentation
{
    public unsafe partial class WatershedSegmentation
    {
        ~WatershedSegmentation()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = ws;
            ws = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public WatershedSegmentation()
        {
            ws = (Core.Calculation.WaterSegmentation.WatershedSegmentation*)Module1.@new((ulong)sizeof(Core.Calculation.WaterSegmentation.WatershedSegmentation));
        }
    }
}
