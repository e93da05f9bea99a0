/*
 * The lifetime half of ConeFitter: the constructor allocates the native object.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core.Fitting;

namespace Ellalin.Metrology.Analysis.Interop.Fitting
{
    public unsafe partial class ConeFitter
    {
        /// <summary>
        /// Allocates the native ConeFitter's size and hands the raw block to the private
        /// constructor.
        /// </summary>
        public ConeFitter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter)))
        {
        }

        /// <summary>
        /// FitBase gets the same address as a FitBase pointer; fitter below aliases it rather than
        /// owning a second block.
        /// </summary>
        private ConeFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.FitBase*)native)
        {
            fitter = (Ellalin.Metrology.Analysis.Core.Fitting.ConeFitter*)native;
        }
    }
}
