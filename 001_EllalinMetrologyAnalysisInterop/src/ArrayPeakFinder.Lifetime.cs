/*
 * The lifetime half of ArrayPeakFinder: the constructor allocates the native object.
 */


namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ArrayPeakFinder
    {
        public ArrayPeakFinder() : this(Module1.@new((ulong)sizeof(Core.PeakFinder)))
        {
        }

        private ArrayPeakFinder(void* native) : base((Core.PeakFinder*)native)
        {
        }
    }
}
