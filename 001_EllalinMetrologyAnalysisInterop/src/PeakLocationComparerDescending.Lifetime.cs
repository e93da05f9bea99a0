/*
 * The lifetime half of PeakLocationComparerDescending: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakLocationComparerDescending
    {
        public PeakLocationComparerDescending() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.PeakComparer)))
        {
        }

        private PeakLocationComparerDescending(void* native) : base((Ellalin.Metrology.Analysis.Core.PeakComparer*)native)
        {
        }
    }
}
