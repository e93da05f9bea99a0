/*
 * The lifetime half of StlWriter: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class StlWriter
    {
        ~StlWriter()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = writer;
            writer = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public StlWriter()
        {
            writer = (global::Ellalin.Metrology.Analysis.Core.Storage.StlWriter*)Module1.@new((ulong)sizeof(global::Ellalin.Metrology.Analysis.Core.Storage.StlWriter));
        }
    }
}
