/*
 * Holds a native complex SVD object. CheckError reads its error record and throws a CoreException
 * when one is set. Dispose runs Dispose(true) and suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Solver {
	// CORE: AnalysisMath::Solver::ComplexSVD
	public partial class ComplexSVD : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Solver.ComplexSVD *svd;

		// CORE: AnalysisMath::Solver::ComplexSVD::CheckError()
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
