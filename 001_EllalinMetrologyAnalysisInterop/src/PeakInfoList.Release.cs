/*
 * The release half of PeakInfoList: the native list is freed once.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakInfoList
    {
        private void CleanupNative()
        {
            void* native = piarray;
            piarray = null;
            if (native != null) Module1.delete(native);
        }
    }
}
