/*
 * The lifetime half of SplineFilter: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class SplineFilter
    {
        public SplineFilter() : this(Module1.@new((ulong)sizeof(Core.Filtering.SplineFilter)))
        {
        }

        private SplineFilter(void* native) : base((Ellalin.Metrology.Analysis.Core.Filtering.FilterBase*)native)
        {
            coreFilter = (Core.Filtering.SplineFilter*)native;
        }
    }
}
