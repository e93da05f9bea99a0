/*
 * The lifetime half of ArrayFftFilter: the constructor allocates the native object.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Analysis.Interop.Spectrometry;
using Ellalin.Metrology.Analysis.Interop.Filtering;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Regions;
using Ellalin.Metrology.Analysis.Core.Filtering;
using Ellalin.Metrology.Analysis.Core.UnitConverter;
using Ellalin.Metrology.Analysis.Core.Spectrometry;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class ArrayFftFilter
    {
        /// <summary>
        /// Allocates a block the size of the native ArrayFftFilter through Module1.@new and hands
        /// the raw pointer to the private constructor below.
        /// </summary>
        public ArrayFftFilter() : this(Module1.@new((ulong)sizeof(Analysis.Core.Filtering.ArrayFftFilter)))
        {
        }

        /// <summary>
        /// The cast to the base pointer type keeps the same address, so the native layout must
        /// start with ArrayFilterBase.
        /// </summary>
        private ArrayFftFilter(void* native) : base((Ellalin.Metrology.Analysis.Core.Filtering.ArrayFilterBase*)native)
        {
            fftFilter = (Analysis.Core.Filtering.ArrayFftFilter*)native;
        }
    }
}
