/*
 * The release half of ArrayFitBase: the public Dispose and the finalizer both free the native
 * fitter once and clear the pointer.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class ArrayFitBase
    {
        private void DisposableDispose()
        {
            DisposableDestructor();
        }

        private void DisposableDestructor()
        {
            void* native = baseFitter;
            baseFitter = null;
            if (native != null) Module1.delete(native);
        }
    }
}
