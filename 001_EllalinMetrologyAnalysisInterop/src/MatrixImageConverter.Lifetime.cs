/*
 * The lifetime half of MatrixImageConverter: Dispose(bool) frees it once and clears the pointer;
 * the constructor allocates the native object, which the release half frees.
 */
using System;
using System.Drawing;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixImageConverter
    {
        ~MatrixImageConverter()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = converter;
            converter = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public MatrixImageConverter()
        {
            converter = (Ellalin.Metrology.Analysis.Core.MatrixImageConverter*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.MatrixImageConverter));
        }
    }
}
