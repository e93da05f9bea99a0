/*
 * Gives the partial Tilt class short Calculate overloads for integer and double windows, with or
 * without a PolyFitter. Each forwards to a wider overload with true as its last argument, matching
 * the "throwing warnings" summaries, so callers who want the other mode call the wider overload
 * directly. Dispose passes release to Dispose(bool) and then suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
	/// <summary>
	/// Analyzes a given IntWindow2D and returns the X and Y tilt
	/// </summary>
	public partial class Tilt : IDisposable
  {
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.Tilt* tilt = null;

    /// <summary>
    /// Executes the analysis, throwing warnings
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="fitter">The fitter</param>
    public void Calculate(IntWindow2D matrix, PolyFitter fitter) { this.Calculate(matrix, fitter, true); }
    /// <summary>
    /// Executes the analysis, throwing warnings
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="fitter">The fitter</param>
    public void Calculate(DoubleWindow2D matrix, PolyFitter fitter) { this.Calculate(matrix, fitter, true); }

    /// <summary>
    /// Executes the analysis using the default fitter, throwing warnings
    /// </summary>
    /// <param name="matrix">The data</param>
    public void Calculate(IntWindow2D matrix) { this.Calculate(matrix, true); }
    /// <summary>
    /// Executes the analysis using the default fitter, throwing warnings
    /// </summary>
    /// <param name="matrix">The data</param>
    public void Calculate(DoubleWindow2D matrix) { this.Calculate(matrix, true); }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      // Called only after Dispose(true) has run, so the runtime does not finalize this object as
      // well.
      GC.SuppressFinalize(this);
    }
  }
}
