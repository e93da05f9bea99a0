/*
 * The lifetime half of PeakValueComparerDescending: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakValueComparerDescending
    {
        /// <summary>
        /// Allocates the full native PeakValueComparerDescending size rather than the PeakComparer
        /// size, because the private constructor views the same block as both types.
        /// </summary>
        public PeakValueComparerDescending() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.PeakValueComparerDescending)))
        {
        }

        private PeakValueComparerDescending(void* native) : base((Ellalin.Metrology.Analysis.Core.PeakComparer*)native)
        {
            // This aliases the block the base class holds as a PeakComparer pointer; nothing new
            // is allocated.
            valueComparer = (Ellalin.Metrology.Analysis.Core.PeakValueComparerDescending*)native;
        }
    }
}
