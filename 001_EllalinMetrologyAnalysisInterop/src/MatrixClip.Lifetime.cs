/*
 * The lifetime half of MatrixClip: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class MatrixClip
    {
        ~MatrixClip()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = clip;
            clip = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public MatrixClip()
        {
            clip = (Core.Clipper*)Module1.@new((ulong)sizeof(Core.Clipper));
        }
    }
}
