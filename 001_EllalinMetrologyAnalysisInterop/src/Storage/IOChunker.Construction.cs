/*
 * The construction half of IOChunker: a wrapper is registered as the one of its native object.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class IOChunker
    {
        private IOChunker(Ellalin.Metrology.Analysis.Core.Storage.IOChunker* core)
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
