/*
 * The lifetime half of Sag: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class Sag
    {
        ~Sag()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = sag;
            sag = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Sag()
        {
            sag = (Ellalin.Metrology.Analysis.Core.Calculation.Sag*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.Sag));
        }
    }
}
