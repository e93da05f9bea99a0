/*
 * The fit type half of PolyFitter: the constructor allocates the native object; the polynomial
 * surface fitted and generated (piston, plane, sphere or cylinder).
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PolyFitter
    {
        public PolyFitter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.PolyFitter)))
        {
        }

        private PolyFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.FitBase*)native)
        {
            fitter = (Ellalin.Metrology.Analysis.Core.PolyFitter*)native;
            Ellalin.Metrology.Analysis.Core.StandIn.Native.State<Ellalin.Metrology.Analysis.Core.StandIn.FitState>(native).Polynomial = true;
        }

        /// <summary>The surface fitted by FitPoints/FitMatrix and produced by GeneratePoints/GenerateMatrix.</summary>
        public SurfType FitType
        {
            get
            {
                if (fitter == null) throw new ObjectDisposedException("Polyfitter has already been disposed.");
                return (SurfType)Ellalin.Metrology.Analysis.Core.Functions.PolyFit_GetSurfType(fitter);
            }
            set
            {
                if (fitter == null) throw new ObjectDisposedException("Polyfitter has already been disposed.");
                Ellalin.Metrology.Analysis.Core.Functions.PolyFit_SetSurfType(fitter, (int)value);
            }
        }
    }
}
