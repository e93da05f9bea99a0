/*
 * The lifetime half of SRz: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Core.Calculation.Texture;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    public unsafe partial class SRz
    {
        ~SRz()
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

        public SRz()
        {
            stats = (Core.Calculation.Texture.SRz*)Module1.@new((ulong)sizeof(Core.Calculation.Texture.SRz));
        }
    }
}
