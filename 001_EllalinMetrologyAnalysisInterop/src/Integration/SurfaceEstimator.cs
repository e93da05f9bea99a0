/*
 * Holds a native surface estimator. CheckError reads the error record on that object and throws a
 * CoreException when one is set. Dispose runs Dispose(true) and suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Integration {
	// CORE: AnalysisMath::SurfaceEstimate
	public partial class SurfaceEstimator : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Integration.SurfaceEstimator *estimator;

		// CORE: AnalysisMath::SurfaceEstimate::CheckError()
		unsafe void CheckError() {
			if (CoreErrorInfo.IsErrorOccurred(estimator->error)) {
				throw new CoreException(estimator->error);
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
