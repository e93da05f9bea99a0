/*
 * The lifetime half of ArrayConvolveFilter: the constructor allocates the native object.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class ArrayConvolveFilter
    {
        public ArrayConvolveFilter() : this(Module1.@new((ulong)sizeof(Analysis.Core.Filtering.ArrayConvolveFilter)))
        {
        }

        private ArrayConvolveFilter(void* native) : base((Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase*)native)
        {
            filter = (Analysis.Core.Filtering.ArrayConvolveFilter*)native;
        }
    }
}
