/*
 * The lifetime half of Derivative: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

namespace Ellalin.Metrology.Analysis.Interop.Differentiation
{
    public unsafe partial class Derivative
    {
        ~Derivative()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = filter;
            filter = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public Derivative()
        {
            filter = (Ellalin.Metrology.Analysis.Core.Differentiation.Derivative*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Differentiation.Derivative));
        }
    }
}
