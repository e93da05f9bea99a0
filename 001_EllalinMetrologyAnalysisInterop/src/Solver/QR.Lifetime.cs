/*
 * The lifetime half of QR: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Solver
{
    public unsafe partial class QR
    {
        ~QR()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = qr;
            qr = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public QR()
        {
            qr = (Ellalin.Metrology.Analysis.Core.Solver.QR*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Solver.QR));
        }
    }
}
