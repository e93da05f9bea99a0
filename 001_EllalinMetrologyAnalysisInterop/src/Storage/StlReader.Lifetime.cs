/*
 * The lifetime half of StlReader: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Storage
{
    public unsafe partial class StlReader
    {
        ~StlReader()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = reader;
            reader = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public StlReader()
        {
            reader = (global::Ellalin.Metrology.Analysis.Core.Storage.StlReader*)Module1.@new((ulong)sizeof(global::Ellalin.Metrology.Analysis.Core.Storage.StlReader));
        }
    }
}
