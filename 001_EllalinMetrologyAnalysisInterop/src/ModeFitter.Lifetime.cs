/*
 * The lifetime half of ModeFitter: the constructor allocates the native object.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ModeFitter
    {
        public ModeFitter() : this(Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.ModeFitter)))
        {
        }

        private ModeFitter(void* native) : base((Ellalin.Metrology.Analysis.Core.FitBase*)native)
        {
            fitter = (Ellalin.Metrology.Analysis.Core.ModeFitter*)native;
        }
    }
}
