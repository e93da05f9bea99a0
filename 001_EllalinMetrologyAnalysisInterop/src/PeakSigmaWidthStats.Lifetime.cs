/*
 * The lifetime half of PeakSigmaWidthStats: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakSigmaWidthStats
    {
        public PeakSigmaWidthStats() : this(Module1.@new((ulong)sizeof(Core.PeakStats)))
        {
        }

        private PeakSigmaWidthStats(void* native) : base((Core.PeakStats*)native)
        {
        }
    }
}
