/*
 * The lifetime half of PolyFitterVari: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class PolyFitterVari
    {
        /// <summary>
        /// One allocation of the native PolyFitterVari's size serves both the FitBase base and the
        /// typed field set below.
        /// </summary>
        public PolyFitterVari() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari)))
        {
        }

        private PolyFitterVari(void* native) : base((Ellalin.Metrology.Analysis.Core.FitBase*)native)
        {
            // Only the typed pointer is stored; this constructor sets no fit options.
            fitter = (Ellalin.Metrology.Analysis.Core.Fitting.PolyFitterVari*)native;
        }
    }
}
