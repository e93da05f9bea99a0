/*
 * The lifetime half of PeakLocationComparerAscending: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakLocationComparerAscending
    {
        public PeakLocationComparerAscending() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.PeakComparer)))
        {
        }

        private PeakLocationComparerAscending(void* native) : base((Ellalin.Metrology.Analysis.Core.PeakComparer*)native)
        {
        }
    }
}
