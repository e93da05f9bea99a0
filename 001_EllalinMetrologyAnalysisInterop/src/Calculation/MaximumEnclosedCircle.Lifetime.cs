/*
 * The lifetime half of MaximumEnclosedCircle: the constructor allocates the native object.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Core.Calculation;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class MaximumEnclosedCircle
    {
        /// <summary>
        /// Allocates a block the size of the native CircleFitBase and passes it on. The class
        /// stores no typed pointer of its own, so the base's pointer is its only handle.
        /// </summary>
        public MaximumEnclosedCircle() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase)))
        {
        }

        private MaximumEnclosedCircle(void* native) : base((Ellalin.Metrology.Analysis.Core.Calculation.CircleFitBase*)native)
        {
        }
    }
}
