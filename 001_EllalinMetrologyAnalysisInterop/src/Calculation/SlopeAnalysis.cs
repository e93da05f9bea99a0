/*
 * Wraps a native slope object. Every setting and calculation is forwarded to it, and after each
 * call that can fail the code reads the error record kept on that object and raises it as a
 * CoreException. The evaluation length is the one setting held only on the managed side, and
 * CalculatePixelEvalLength turns it into an odd pixel window size. Each Calculate method runs the
 * native slope step first and the matching statistics step second. Because the throw comes in
 * between, the statistics step runs only when the native call reported no error.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation {
	// CORE: AnalysisMath::Slope
	public partial class SlopeAnalysis : IDisposable {
		// inner cpp object
		unsafe private Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis* slopes;
		// evaluation length
		double evaluationLength;

		// CORE: AnalysisMath_Slope_cpp::CalculatePixelEvalLength
		private	unsafe int CalculatePixelEvalLength(UnitManager unitManager, Window2D win, int* higherLen)  {
			*higherLen = 0;

			// evaluation length is not greater than 1 pixel
			if (evaluationLength <= 1) {
				return 0;
			}

			// evaluation length is not less than matrix dimension
			if ((evaluationLength >= win.Width) || (evaluationLength >= win.Height)) {
				return 0;
			}

			// evaluation length is valid
			double realDim = evaluationLength;
			// Adding 0.1 before truncating lets values just under a whole number round up: 4.95
			// gives 5, while 4.85 gives 4.
			int resultDim = (int)(realDim + 0.1);
			// Even counts drop by one so the window has a centre pixel: 6.0 gives 5, while 1.5
			// truncates to 1, which is already odd.
			if (resultDim % 2 == 0) {
				resultDim -= 1;
			}

			*higherLen = resultDim;
			// A length more than 0.1 away from the odd count gets the next odd size as its higher
			// length: 6.0 returns 5 with higherLen 7, 1.5 returns 1 with higherLen 3, and 5.0
			// returns 5 with higherLen 5.
			if (Math.Abs(realDim - resultDim) > 0.1) {
				*higherLen += 2;
			}
			return resultDim;
		}

		/// <summary>
		/// Both directions cast between this enum and the native one, so the two must keep matching
		/// numeric values. Only the setter reads the error record.
		/// </summary>
		public DerivativeAlgorithm Algorithm { 
			get { 
				unsafe {
					return (DerivativeAlgorithm)Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.GetAlgorithm(slopes);
				}
			} 
			set {
				unsafe {
					Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.SetAlgorithm(slopes, (Ellalin.Metrology.Analysis.Core.Calculation.DerivativeAlgorithm)value);
					if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
						throw new CoreException(slopes->error);
					}
				}
			} 
		}

		// CORE: AnalysisMath::Slope::SubSampleMatrixBy
		public int SubSampleMatrixBy { 
			// The managed side does no range check, so any rejection of a value comes back only
			// through the error record read after the set.
			get { 
				unsafe {
					return Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.GetSubSampleMatrixBy(slopes);
				}
			} 
			set {
				unsafe {
					Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.SetSubSampleMatrixBy(slopes, value);
					if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
						throw new CoreException(slopes->error);
					}
				}
			} 
		}

		// CORE: AnalysisMath::Slope::EvaluationLength
		public double EvaluationLength { 
			get { 
				return evaluationLength;
			} 
			set {
				// A length of exactly 1 is accepted here, yet CalculatePixelEvalLength treats 1
				// and below as no window and returns 0.
				if (value < 1) {
					throw new ArgumentOutOfRangeException("value", "Evaluation length can't be less than 1 pixel");
				}
				evaluationLength = value;
			} 
		}

		// CORE: AnalysisMath::Slope::CalculateX(IntWindow2D, IntMatrix2D, UnitManager)
		public void CalculateX(IntWindow2D matrix) {
			// Calculate Slope-X
			unsafe {
				// The error check comes straight after the native call, so a failure throws before
				// CalculateXStats runs.
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateX(slopes, matrix.GetInternalWin());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateXStats(new DoubleMatrix2D(matrix));
		}

		// CORE: AnalysisMath::Slope::CalculateX(DoubleWindow2D, DoubleMatrix2D, UnitManager)
		public void CalculateX(DoubleWindow2D matrix) {
			// Calculate Slope-X
			unsafe {
				// Same flow as the integer overload, with the double window passed straight to the
				// native routine.
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateX(slopes, matrix.GetInternalWin());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateXStats(new DoubleMatrix2D(matrix));
		}

		// CORE: AnalysisMath::Slope::CalculateY(IntWindow2D, IntMatrix2D, UnitManager)
		public void CalculateY(IntWindow2D matrix) {
			// Calculate Slope-Y
			unsafe {
				// Y follows the same order as X: native step, error check, then CalculateYStats.
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateY(slopes, matrix.GetInternalWin());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateYStats(new DoubleMatrix2D(matrix));
		}

		// CORE: AnalysisMath::Slope::CalculateY(DoubleWindow2D, DoubleMatrix2D, UnitManager)
		public void CalculateY(DoubleWindow2D matrix) {
			// Calculate Slope-Y
			unsafe {
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateY(slopes, matrix.GetInternalWin());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateYStats(new DoubleMatrix2D(matrix));
		}

		// CORE: AnalysisMath::Slope::CalculateMag(IntWindow2D, IntMatrix2D, UnitManager)
		public void CalculateMag(IntWindow2D matrix) {
			// Calculate Slope-Mag
			unsafe {
				// Magnitude follows the same order: native step, error check, then
				// CalculateMagStats.
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateMag(slopes, matrix.GetInternalWin());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateMagStats(new DoubleMatrix2D(matrix));
		}

		// CORE: AnalysisMath::Slope::CalculateMag(DoubleWindow2D, DoubleMatrix2D, UnitManager)
		public void CalculateMag(DoubleWindow2D matrix) {
			// Calculate Slope-Mag
			unsafe {
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateMag(slopes, matrix.GetInternalWin());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateMagStats(new DoubleMatrix2D(matrix));
		}

		// CORE: AnalysisMath::Slope::CalculateSubSample(IntMatrix2D)
		public void CalculateSubSample(IntMatrix2D matrix) {
			// Calculate Slope-SubSample
			unsafe {
				// The only managed work after the native call is the error check; no statistics
				// step follows.
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateSubSample(slopes, matrix.GetInternalMat());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// NOTE: subsample data not being used anywhere!
		}

		// CORE: AnalysisMath::Slope::CalculateSubSample(DoubleMatrix2D)
		public void CalculateSubSample(DoubleMatrix2D matrix) {
			// Calculate Slope-SubSample
			unsafe {
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.CalculateSubSample(slopes, matrix.GetInternalMat());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// NOTE: subsample data not being used anywhere!
		}

		// CORE: AnalysisMath::Slope::Calculate(IntMatrix2D, IntMatrix2D, IntMatrix2D, IntMatrix2D, UnitManager)
		public void Calculate(IntWindow2D matrix, IntMatrix2D xSlope, IntMatrix2D ySlope, IntMatrix2D magSlope) {
			// Calculate Slopes
			unsafe {
				// The native call takes the input window and the three output matrices in one
				// call, and a single error check covers all of them.
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.Calculate(slopes, matrix.GetInternalWin(), xSlope.GetInternalMat(), ySlope.GetInternalMat(), magSlope.GetInternalMat());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateXStats(new DoubleMatrix2D(xSlope));
			// Statistics run in the order X, Y, then magnitude, so an exception in one stops the
			// later ones from running.
			CalculateYStats(new DoubleMatrix2D(ySlope));
			CalculateMagStats(new DoubleMatrix2D(magSlope));
		}

		// CORE: AnalysisMath::Slope::Calculate(DoubleMatrix2D, DoubleMatrix2D, DoubleMatrix2D, DoubleMatrix2D, UnitManager)
		public void Calculate(DoubleWindow2D matrix, DoubleMatrix2D xSlope, DoubleMatrix2D ySlope, DoubleMatrix2D magSlope) {
			// Calculate Slopes
			unsafe {
				Ellalin.Metrology.Analysis.Core.Calculation.SlopeAnalysis.Calculate(slopes, matrix.GetInternalWin(), xSlope.GetInternalMat(), ySlope.GetInternalMat(), magSlope.GetInternalMat());
				if (CoreErrorInfo.IsErrorOccurred(slopes->error)) {
					throw new CoreException(slopes->error);
				}
			}

			// Calculate statistics, PV, Avg, etc
			CalculateXStats(new DoubleMatrix2D(xSlope));
			CalculateYStats(new DoubleMatrix2D(ySlope));
			CalculateMagStats(new DoubleMatrix2D(magSlope));
		}

		/// <summary>
		/// One peak-valley record and one sum record for each of X, Y and magnitude, exposed as
		/// public fields.
		/// </summary>
		public PeakValleyStats PvStatsX;
		public PeakValleyStats PvStatsY;
		public PeakValleyStats PvStatsMag;
		public SumStats SumStatsX;
		public SumStats SumStatsY;
		public SumStats SumStatsMag;

		#region IDisposable Members

		/// <summary>
		/// Runs Dispose(true) and then suppresses finalization, so the finalizer does not run again
		/// for this object.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
