/*
 * Holds a native QR object. CheckError raises its recorded error as a CoreException. Dispose runs
 * Dispose(true) and suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Solver {
	public partial class QR : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Solver.QR *qr; 

		// CORE: AnalysisMath::Solver::QR::CheckError()
		unsafe private void CheckError() {
			if (CoreErrorInfo.IsErrorOccurred(qr->error)) {
				throw new CoreException(qr->error);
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
