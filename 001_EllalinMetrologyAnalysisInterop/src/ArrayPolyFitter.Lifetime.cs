/*
 * The lifetime half of ArrayPolyFitter: the constructor allocates the native object.
 */
using System;
using System.Runtime.ExceptionServices;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Fitting;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ArrayPolyFitter
    {
        /// <summary>
        /// Asks Module1.@new for a block the size of the native ArrayPolyFitter and hands that
        /// single pointer to the private constructor.
        /// </summary>
        public ArrayPolyFitter() : this(Module1.@new((ulong)sizeof(Core.ArrayPolyFitter)))
        {
        }

        private ArrayPolyFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.ArrayFitBase*)native)
        {
            // Same address as the one given to the base, which ArrayFitBase's release code deletes
            // once and clears.
            fitter = (Core.ArrayPolyFitter*)native;
        }
    }
}
