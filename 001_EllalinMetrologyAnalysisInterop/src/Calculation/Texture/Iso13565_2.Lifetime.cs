/*
 * The lifetime half of Iso13565_2: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    public unsafe partial class Iso13565_2
    {
        ~Iso13565_2()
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

        public Iso13565_2()
        {
            afc = (Core.Calculation.Texture.Iso13565_2*)Module1.@new((ulong)sizeof(Core.Calculation.Texture.Iso13565_2));
        }
    }
}
