/*
 * The fit half of Tilt: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees; the tilt fit runs in the native
 * analysis core; the status it leaves is checked like every other calculation, warnings only
 * throwing when doThrow is set.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class Tilt
    {
        ~Tilt()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = tilt;
            tilt = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Tilt()
        {
            tilt = (Core.Calculation.Tilt*)Module1.@new((ulong)sizeof(Core.Calculation.Tilt));
        }

        public void Calculate(IntWindow2D matrix, bool doThrow) { Calculate(matrix, null, doThrow); }

        public void Calculate(DoubleWindow2D matrix, bool doThrow) { Calculate(matrix, null, doThrow); }

        public void Calculate(IntWindow2D matrix, PolyFitter fitter, bool doThrow) { Run(matrix.GetInternalWin(), doThrow); }

        public void Calculate(DoubleWindow2D matrix, PolyFitter fitter, bool doThrow) { Run(matrix.GetInternalWin(), doThrow); }

        private void Run(void* matrix, bool doThrow)
        {
            if (this.tilt == null) throw new ObjectDisposedException("Tilt has already been disposed.");
            Ellalin.Metrology.Analysis.Core.StandIn.Native.NotPresent(this.tilt);
            Ellalin.Metrology.Analysis.Core.Status* status = Ellalin.Metrology.Analysis.Core.StandIn.Native.StatusOf(this.tilt);
            if (Module1.dod(status) && (doThrow || Module1.exq(status))) throw Module1.cuw(status);
            Module1.dnt(status);
        }
    }
}
