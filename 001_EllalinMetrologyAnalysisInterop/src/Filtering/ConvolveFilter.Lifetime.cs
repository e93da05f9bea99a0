/*
 * The lifetime half of ConvolveFilter: the constructor allocates the native convolution filter.
 */
using System;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class ConvolveFilter
    {
        /// <summary>
        /// Allocates a block of the native ConvolveFilter's size and forwards the pointer; the
        /// defaults are written in the private constructor.
        /// </summary>
        public ConvolveFilter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Filtering.ConvolveFilter)))
        {
        }

        private ConvolveFilter(void* native) : base((Ellalin.Metrology.Analysis.Core.Filtering.FilterBase*)native)
        {
            filter = (Ellalin.Metrology.Analysis.Core.Filtering.ConvolveFilter*)native;
            // Runs on the raw pointer the base already holds, before any kernel field is written.
            Ellalin.Metrology.Analysis.Core.StandIn.Native.SetState(native, new Ellalin.Metrology.Analysis.Core.StandIn.ConvolveKind());
            // A 3 x 3 rectangular average until the caller sets the kernel.
            filter->KernelWidth = 3;
            filter->KernelHeight = 3;
            // The managed FilterMethod and KernelShapeType values are cast to the native enums by
            // number, so both enums must keep matching values.
            filter->RadialFilterType = (Ellalin.Metrology.Analysis.Core.Filtering.ConvolveFilter.FilterMethod)FilterMethod.Average;
            filter->KernelShape = (Ellalin.Metrology.Analysis.Core.Filtering.ConvolveFilter.KernelShapeType)KernelShapeType.Rectangle;
        }
    }
}
