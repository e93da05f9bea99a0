/*
 * The lifetime half of MinimumEnclosingCircleData: the constructor allocates the native object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class MinimumEnclosingCircleData
    {
        /// <summary>
        /// Sizes the allocation by the native CircleFitBase and passes the pointer through the
        /// private constructor to the base.
        /// </summary>
        public MinimumEnclosingCircleData() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase)))
        {
        }

        /// <summary>
        /// Holds no field of its own; CircleFitBase's Dispose(bool) deletes this block once and
        /// clears the pointer.
        /// </summary>
        private MinimumEnclosingCircleData(void* native) : base((Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)native)
        {
        }
    }
}
