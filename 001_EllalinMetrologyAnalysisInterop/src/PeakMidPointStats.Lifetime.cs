/*
 * The lifetime half of PeakMidPointStats: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakMidPointStats
    {
        public PeakMidPointStats() : this(Module1.@new((ulong)sizeof(Core.PeakStats)))
        {
        }

        private PeakMidPointStats(void* native) : base((Core.PeakStats*)native)
        {
        }
    }
}
