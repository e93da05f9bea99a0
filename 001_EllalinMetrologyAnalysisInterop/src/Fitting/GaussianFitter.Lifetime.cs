/*
 * The lifetime half of GaussianFitter: the constructor allocates the native object.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class GaussianFitter
    {
        public GaussianFitter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter)))
        {
        }

        /// <summary>
        /// Unlike the geometric fitters, this base is NonLinearFitter, so the block is passed as
        /// that type at an unchanged address.
        /// </summary>
        private GaussianFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.Fitting.NonLinearFitter*)native)
        {
            // fitter and the base pointer refer to one allocation.
            fitter = (Ellalin.Metrology.Analysis.Core.Fitting.GaussianFitter*)native;
        }
    }
}
