/*
 * The lifetime half of MinimumEnclosingCircleRegion: the constructor allocates the native object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class MinimumEnclosingCircleRegion
    {
        /// <summary>
        /// Asks Module1.@new for a block the size of the native CircleFitBase and hands it to the
        /// private constructor below.
        /// </summary>
        public MinimumEnclosingCircleRegion() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase)))
        {
        }

        /// <summary>
        /// Passes the block to the base unchanged; freeing is left to CircleFitBase's
        /// Dispose(bool), which deletes it once.
        /// </summary>
        private MinimumEnclosingCircleRegion(void* native) : base((Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)native)
        {
        }
    }
}
