/*
 * The lifetime half of ConvolveKernelFilter: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class ConvolveKernelFilter
    {
        /// <summary>
        /// Allocates a block of the native ConvolveKernelFilter's size and passes it on; unlike
        /// ConvolveFilter, this constructor writes no kernel defaults.
        /// </summary>
        public ConvolveKernelFilter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Filtering.ConvolveKernelFilter)))
        {
        }

        private ConvolveKernelFilter(void* native) : base((Ellalin.Metrology.Analysis.Core.Filtering.FilterBase*)native)
        {
            // Cast to the derived type at the same address the base received.
            filter = (Ellalin.Metrology.Analysis.Core.Filtering.ConvolveKernelFilter*)native;
        }
    }
}
