/*
 * The release half of FilterBase: Dispose(bool) deletes the native object the derived wrapper handed
 * to the base constructor and clears the pointer, so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Filtering
{
    public unsafe partial class FilterBase
    {
        /// <summary>Throws when the native filter has been released.</summary>
        protected void CheckNull()
        {
            if (baseFilter == null) throw new ObjectDisposedException("this", "Filter has already been disposed.");
        }

        ~FilterBase()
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
