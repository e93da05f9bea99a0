/*
 * Forwards linear solving and matrix inversion to a native solver. It returns the solver's success
 * flag as a bool and reads no error record, so callers must test the return value themselves.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop {
	public partial class EquationSolver : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Solver.EquationSolver* solver;

		/// <summary>
		/// Marshals the result as a one-byte boolean wherever this method is called across the
		/// native boundary.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Solve(DoubleMatrix2D leftMatrix, DoubleMatrix2D rightMatrix) {
			unsafe {
				return Ellalin.Metrology.Analysis.Core.Solver.EquationSolver.Solve(solver, leftMatrix.GetInternalMat(), rightMatrix.GetInternalMat());
			}
		}

		/// <summary>
		/// Same one-byte boolean marshalling as Solve; the inverse is written into the result
		/// matrix passed in.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Invert(DoubleMatrix2D matrix, DoubleMatrix2D result) {
			unsafe {
				return Ellalin.Metrology.Analysis.Core.Solver.EquationSolver.Invert(solver, matrix.GetInternalMat(), result.GetInternalMat());
			}
		}

		#region IDisposable Members

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
