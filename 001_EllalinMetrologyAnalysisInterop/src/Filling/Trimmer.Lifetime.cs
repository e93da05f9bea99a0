/*
 * The lifetime half of Trimmer: Dispose(bool) frees it once and clears the pointer; the constructor
 * allocates the native object, which the release half frees.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class Trimmer
    {
        ~Trimmer()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = trim;
            trim = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Trimmer()
        {
            trim = (Ellalin.Metrology.Analysis.Core.Trimmer*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Trimmer));
        }
    }
}
