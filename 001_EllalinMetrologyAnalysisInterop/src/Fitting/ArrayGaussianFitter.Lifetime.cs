/*
 * The lifetime half of ArrayGaussianFitter: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class ArrayGaussianFitter
    {
        public ArrayGaussianFitter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter)))
        {
        }

        /// <summary>
        /// The base takes the block as an ArrayNonLinearFitter, so the native ArrayGaussianFitter
        /// must begin with that type for the shared address to work.
        /// </summary>
        private ArrayGaussianFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.Fitting.ArrayNonLinearFitter*)native)
        {
            // Typed view for this class; it aliases the base's pointer.
            fitter = (Ellalin.Metrology.Analysis.Core.Fitting.ArrayGaussianFitter*)native;
        }
    }
}
