/*
 * The lifetime half of EquationSolver: Dispose(bool) frees it once and clears the pointer; the
 * constructor allocates the native object, which the release half frees.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop
{
    public unsafe partial class EquationSolver
    {
        ~EquationSolver()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            void* native = solver;
            solver = null;
            if (native != null)
            {
                Module1.delete(native);
            }
        }

        public EquationSolver()
        {
            solver = (Ellalin.Metrology.Analysis.Core.Solver.EquationSolver*)Module1.@new((ulong)sizeof(Ellalin.Metrology.Analysis.Core.Solver.EquationSolver));
        }
    }
}
