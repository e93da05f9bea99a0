/*
 * The construction half of NameGenerator: a wrapper is registered as the one of its native object.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class NameGenerator
    {
        private NameGenerator(Ellalin.Metrology.Analysis.Core.Storage.NameGenerator* core)
        {
            this.core = core;
            Register(core);
        }

        private void FinalizeCore()
        {
            core = null;
        }
    }
}
