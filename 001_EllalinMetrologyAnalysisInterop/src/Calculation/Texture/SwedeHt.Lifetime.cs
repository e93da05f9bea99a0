/*
 * The lifetime half of SwedeHt: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Core.Calculation.Texture;
using System.Diagnostics.CodeAnalysis;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
    public unsafe partial class SwedeHt
    {
        ~SwedeHt()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = swedeht;
            swedeht = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public SwedeHt()
        {
            swedeht = (Core.Calculation.Texture.SwedeHt*)Module1.@new((ulong)sizeof(Core.Calculation.Texture.SwedeHt));
        }
    }
}
