/*
 * The lifetime half of HistogramPeakFinder: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class HistogramPeakFinder
    {
        public HistogramPeakFinder() : this(Module1.@new((ulong)sizeof(Core.PeakFinder)))
        {
        }

        private HistogramPeakFinder(void* native) : base((Core.PeakFinder*)native)
        {
        }
    }
}
