/*
 * The lifetime half of CountValid: Dispose(bool) frees it once and clears the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    public unsafe partial class CountValid
    {
        ~CountValid()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = cv;
            cv = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }
    }
}
