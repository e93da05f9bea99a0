/*
 * The release half of ArrayExtrapolatorBase: an owned native extrapolator is freed once; one
 * that was only wrapped is left to its owner.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ArrayExtrapolatorBase
    {
        private void Destroy()
        {
            FinalizeNative();
        }

        private void FinalizeNative()
        {
            void* native = baseExtrapolator;
            baseExtrapolator = null;
            if (native != null && owner) Module1.delete(native);
        }
    }
}
