/*
 * The release half of PeakFinder: Dispose(bool) deletes the native object the derived wrapper handed
 * to the base constructor and clears the pointer, so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakFinder
    {
        ~PeakFinder()
        {
            Dispose(false);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            void* native = basePeakFinder;
            basePeakFinder = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }
    }
}
