/*
 * Holds a native LU object. CheckError raises its recorded error as a CoreException. Dispose runs
 * Dispose(true) and suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Solver {
	public partial class LU : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Solver.LU *lu;

		// CORE: AnalysisMath::Solver::LU::CheckError()
		unsafe private void CheckError() {
			if (CoreErrorInfo.IsErrorOccurred(lu->error)) {
				throw new CoreException(lu->error);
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
