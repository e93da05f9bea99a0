/*
 * The lifetime half of ArraySplineFilter: the constructor allocates the native object.
 */
using System;
using Ellalin.Metrology.Analysis.Interop.UnitConverters;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.UnitConverter;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class ArraySplineFilter
    {
        /// <summary>
        /// The allocation is sized from the native ArraySplineFilter, not from the base, so the
        /// derived fields fit in the block.
        /// </summary>
        public ArraySplineFilter() : this(Module1.@new((ulong)sizeof(Analysis.Core.Filtering.ArraySplineFilter)))
        {
        }

        private ArraySplineFilter(void* native) : base((Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase*)native)
        {
            // splineFilter aliases the pointer given to the base, so the block has one owner and
            // is deleted only once.
            splineFilter = (Analysis.Core.Filtering.ArraySplineFilter*)native;
        }
    }
}
