/*
 * Holds a native rectangular integral object. CheckError raises the error recorded on it as a
 * CoreException, and callers run it after each native call. Dispose runs Dispose(true) and then
 * suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Integration {
	// CORE: AnalysisMath::RectangularIntegral
	public partial class RectangularIntegral : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Integration.RectangularIntegral *integration;

		// CORE: AnalysisMath::RectangularIntegral::CheckError()
		unsafe private void CheckError() {
			if (CoreErrorInfo.IsErrorOccurred(integration->error)) {
				throw new CoreException(integration->error);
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
