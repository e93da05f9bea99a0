/*
 * The lifetime half of PeakValley: the constructor allocates the native object, which the release
 * half frees; both paths free the native calculation object once.
 */
using System;
using Ellalin.Metrology.Analysis.Core.Calculation;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class PeakValley
    {
        public PeakValley()
        {
            stats = (Ellalin.Metrology.Analysis.Core.Calculation.PeakValley*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.PeakValley));
        }

        private void Dispose_staticsInternal()
        {
            Dispose_externals_internal();
        }

        private void Dispose_externals_internal()
        {
            void* native = this.stats;
            this.stats = null;
            if (native != null) Module1.delete(native);
        }
    }
}
