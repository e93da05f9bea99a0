/*
 * Holds a native array integral object. CheckError turns that object's error record into a
 * CoreException and is meant to run after each native call. Dispose runs Dispose(true) and
 * suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Integration {
	public partial class ArrayIntegral : IDisposable {
		// inner cpp object
		unsafe Ellalin.Metrology.Analysis.Core.Integration.ArrayIntegral *arrayIntegral;

		// CORE: AnalysisMath::ArrayIntegral::CheckError()
		unsafe private void CheckError() {
			if (CoreErrorInfo.IsErrorOccurred(arrayIntegral->error)) {
				throw new CoreException(arrayIntegral->error);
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
