/*
 * Holds a native SVD object. CheckError raises its recorded error as a CoreException after native
 * calls. Dispose runs Dispose(true) and suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Solver {
	// CORE: AnalysisMath::Solver::SVD
	public partial class SVD : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Solver.SVD *svd;

		// CORE: AnalysisMath::Solver::SVD::CheckError()
		unsafe private void CheckError() {
			if (CoreErrorInfo.IsErrorOccurred(svd->error)) {
				throw new CoreException(svd->error);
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
