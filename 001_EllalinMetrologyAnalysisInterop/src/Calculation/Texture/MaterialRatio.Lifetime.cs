/*
 * The lifetime half of MaterialRatio: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    public unsafe partial class MaterialRatio
    {
        ~MaterialRatio()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = afc;
            afc = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public MaterialRatio()
        {
            afc = (Core.Calculation.Texture.MaterialRatio*)Module1.@new((ulong)sizeof(Core.Calculation.Texture.MaterialRatio));
        }
    }
}
