/*
 * The lifetime half of CylinderFitter: the constructor allocates the native object.
 */
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core.Fitting;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class CylinderFitter
    {
        /// <summary>
        /// The size comes from the native CylinderFitter, so the block holds its own fields beyond
        /// FitBase.
        /// </summary>
        public CylinderFitter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Fitting.CylinderFitter)))
        {
        }

        private CylinderFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.FitBase*)native)
        {
            // Same address as the base pointer, cast to the derived native type.
            fitter = (Ellalin.Metrology.Analysis.Core.Fitting.CylinderFitter*)native;
        }
    }
}
