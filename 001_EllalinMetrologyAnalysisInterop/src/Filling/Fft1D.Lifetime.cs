/*
 * The lifetime half of Fft1D: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class Fft1D
    {
        ~Fft1D()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = fft1d;
            fft1d = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Fft1D()
        {
            fft1d = (Ellalin.Metrology.Analysis.Core.Fft1D*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Fft1D));
        }
    }
}
