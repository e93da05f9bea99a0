/*
 * The release half of PeakFilter: Dispose(bool) deletes the native object the derived wrapper handed
 * to the base constructor and clears the pointer, so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakFilter
    {
        ~PeakFilter()
        {
            Dispose(false);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            void* native = baseFilter;
            baseFilter = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }
    }
}
