/*
 * The lifetime half of DataFiller: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Filling
{
    public unsafe partial class DataFiller
    {
        ~DataFiller()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = datafill;
            datafill = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public DataFiller()
        {
            datafill = (Ellalin.Metrology.Analysis.Core.Filling.DataFiller*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Filling.DataFiller));
        }
    }
}
