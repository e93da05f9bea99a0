/*
 * The lifetime half of SphereFitter: the constructor allocates the native object.
 */
using System;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core.Fitting;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class SphereFitter
    {
        /// <summary>
        /// Allocates the native SphereFitter's size and passes it to the private constructor.
        /// </summary>
        public SphereFitter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter)))
        {
        }

        /// <summary>
        /// FitBase must lie at the start of the native SphereFitter, since the cast keeps the
        /// address.
        /// </summary>
        private SphereFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.FitBase*)native)
        {
            fitter = (Ellalin.Metrology.Analysis.Core.Fitting.SphereFitter*)native;
        }
    }
}
