/*
 * The lifetime half of Iso25178_2SdcParams: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    public unsafe partial class Iso25178_2SdcParams
    {
        ~Iso25178_2SdcParams()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = @params;
            @params = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Iso25178_2SdcParams()
        {
            @params = (Core.Calculation.Texture.Iso25178_2SdcParams*)Module1.@new((ulong)sizeof(Core.Calculation.Texture.Iso25178_2SdcParams));
        }
    }
}
