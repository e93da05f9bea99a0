/*
 * The lifetime half of PeakMinimumStats: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakMinimumStats
    {
        public PeakMinimumStats() : this(Module1.@new((ulong)sizeof(Core.PeakStats)))
        {
        }

        private PeakMinimumStats(void* native) : base((Core.PeakStats*)native)
        {
        }
    }
}
