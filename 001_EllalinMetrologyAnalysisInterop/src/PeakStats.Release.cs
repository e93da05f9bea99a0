/*
 * The release half of PeakStats: Dispose(bool) deletes the native object the derived wrapper handed
 * to the base constructor and clears the pointer, so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class PeakStats
    {
        ~PeakStats()
        {
            Dispose(false);
        }

        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            void* native = baseStats;
            baseStats = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }
    }
}
