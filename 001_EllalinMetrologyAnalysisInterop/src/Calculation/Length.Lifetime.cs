/*
 * The lifetime half of Length: Dispose(bool) frees it once and clears the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class Length
    {
        ~Length()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = length;
            length = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }
    }
}
