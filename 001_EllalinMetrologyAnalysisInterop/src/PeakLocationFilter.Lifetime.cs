/*
 * The lifetime half of PeakLocationFilter: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakLocationFilter
    {
        public PeakLocationFilter() : this(Module1.@new((ulong)sizeof(Core.PeakFilter)))
        {
        }

        private PeakLocationFilter(void* native) : base((Core.PeakFilter*)native)
        {
        }
    }
}
