/*
 * The lifetime half of RadCrv: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class RadCrv
    {
        ~RadCrv()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = radcrv;
            radcrv = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public RadCrv()
        {
            radcrv = (Ellalin.Metrology.Analysis.Core.Calculation.RadCrv*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.RadCrv));
        }
    }
}
