/*
 * Wraps a native gradient density object. SetParameters fixes the angle and slope bin counts and
 * the slope range, Calculate fills an integer result window from a double data window, and the
 * getters read the stored parameters back. Only Calculate reads the native error record;
 * SetParameters and the getters return without any check.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation {
	// CORE: AnalysisMath::GradientDensity
	public partial class GradientDensity : IDisposable {
		// inner cpp object
		unsafe private Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity* gd;

		// CORE: AnalysisMath::GradientDensity::Calculate(DoubleMatrix2D, IntMatrix2D, UnitManager)
		public void Calculate(DoubleWindow2D data, IntWindow2D result) {
			unsafe {
				// A native failure surfaces here as a CoreException, before the method returns.
				Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity.Calculate(gd, data.GetInternalWin(), result.GetInternalWin());
				if (CoreErrorInfo.IsErrorOccurred(gd->error)) {
					throw new CoreException(gd->error);
				}
			}
		}

		// CORE: AnalysisMath::GradientDensity::SetParameters
		public void SetParameters(int nAngleBins, int nSlopeBins, UnitNumber minSlope, UnitNumber maxSlope) {
			unsafe {
				// No error check follows this call, so bad bin counts or slope bounds are not
				// reported at this point. The next Calculate is where the native error record is
				// read.
				Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity.SetParameters(gd, nAngleBins, nSlopeBins, minSlope.GetInternal(), maxSlope.GetInternal());
			}
		}

		// CORE: AnalysisMath::GradientDensity::GetNAngleBins
		public int GetNAngleBins() {
			unsafe {
				return Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity.GetNAngleBins(gd);
			}
		}

		// CORE: AnalysisMath::GradientDensity::GetNSlopeBins
		public int GetNSlopeBins() {
			unsafe {
				return Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity.GetNSlopeBins(gd);
			}
		}

		// CORE: AnalysisMath::GradientDensity::GetMinSlope
		public UnitNumber GetMinSlope() {
			unsafe {
				// Each call builds a new UnitNumber around the native value, so two calls never
				// return the same object.
				return new UnitNumber(
					Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity.GetMinSlope(gd)
				);
			}
		}

		// CORE: AnalysisMath::GradientDensity::GetMaxSlope
		public UnitNumber GetMaxSlope() {
			unsafe {
				return new UnitNumber(
					Ellalin.Metrology.Analysis.Core.Calculation.GradientDensity.GetMaxSlope(gd)
				);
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
