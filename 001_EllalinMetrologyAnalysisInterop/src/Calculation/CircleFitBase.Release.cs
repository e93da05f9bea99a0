/*
 * The release half of CircleFitBase: Dispose(bool) deletes the native object the derived wrapper handed
 * to the base constructor and clears the pointer, so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public partial class CircleFitBase
    {
        ~CircleFitBase()
        {
            Dispose(false);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            void* native = baseFitter;
            baseFitter = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }
    }
}
