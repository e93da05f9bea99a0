/*
 * The lifetime half of PeakValueFilter: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakValueFilter
    {
        public PeakValueFilter() : this(Module1.@new((ulong)sizeof(Core.PeakFilter)))
        {
        }

        private PeakValueFilter(void* native) : base((Core.PeakFilter*)native)
        {
        }
    }
}
