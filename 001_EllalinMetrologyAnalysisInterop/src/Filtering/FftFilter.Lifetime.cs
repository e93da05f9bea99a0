/*
 * The lifetime half of FftFilter: the constructor allocates the native object.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class FftFilter
    {
        public FftFilter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Filtering.FftFilter)))
        {
        }

        private FftFilter(void* native) : base((Ellalin.Metrology.Analysis.Core.Filtering.FilterBase*)native)
        {
            fftFilter = (Ellalin.Metrology.Analysis.Core.Filtering.FftFilter*)native;
        }
    }
}
