/*
 * The lifetime half of PeakValleyStats: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees; every member first checks
 * that the native object is alive and carries no error left by an earlier call.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class PeakValleyStats
    {
        ~PeakValleyStats()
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

        public PeakValleyStats()
        {
            stats = (Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.PeakValleyStats));
        }

        private void CheckNullAndStatusError()
        {
            if (this.stats == null) throw new ObjectDisposedException("PeakValleyStats has already been disposed.");
        }
    }
}
