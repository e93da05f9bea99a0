/*
 * The release half of FitBase: both branches of Dispose(bool) free the native fitter the derived
 * wrapper handed to the constructor once and clear the pointer, so a second call does nothing.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class FitBase
    {
        private void releaseManagedResources()
        {
            releaseUnmanagedResources();
        }

        private void releaseUnmanagedResources()
        {
            void* native = baseFitter;
            baseFitter = null;
            if (native != null) Module1.delete(native);
        }
    }
}
