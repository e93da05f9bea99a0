/*
 * The lifetime half of PeakValueComparerAscending: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakValueComparerAscending
    {
        public PeakValueComparerAscending() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.PeakComparer)))
        {
        }

        private PeakValueComparerAscending(void* native) : base((Ellalin.Metrology.Analysis.Core.PeakComparer*)native)
        {
        }
    }
}
