/*
 * The lifetime half of JMatrix: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using Ellalin.Metrology.Analysis.Core;
using Ellalin.Metrology.Analysis.Core.Fourier;

namespace Ellalin.Metrology.Analysis.Interop.Fourier
{
    public unsafe partial class JMatrix
    {
        ~JMatrix()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = jMatrix;
            jMatrix = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public JMatrix()
        {
            jMatrix = (Core.Fourier.JMatrix*)Module1.@new((ulong)sizeof(Core.Fourier.JMatrix));
        }
    }
}
