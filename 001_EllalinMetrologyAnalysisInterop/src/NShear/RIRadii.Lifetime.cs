/*
 * The lifetime half of RIRadii: the constructor allocates the native object.
 */
using Ellalin.Metrology.Analysis.Core.NShear;

namespace Ellalin.Metrology.Analysis.Interop.NShear
{
    public unsafe partial class RIRadii
    {
        public RIRadii() : this(Module1.@new((ulong)sizeof(RiRadii)))
        {
        }

        private RIRadii(void* native) : base((Ellalin.Metrology.Analysis.Core.FunctionOfXY*)native)
        {
            riradii = (RiRadii*)native;
        }
    }
}
