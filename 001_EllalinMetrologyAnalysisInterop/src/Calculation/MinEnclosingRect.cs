/*
 * Finds the minimum enclosing rectangle of a region in an integer or double window through
 * Module1.fvt, throwing the Module1.cuw exception when dod flags the status read through ejq.
 * Side1, Side2, Angle, MajorMean and MinorMean pass their native values through Module1.dos before
 * returning. CenterX and CenterY return the native value as it is, and ToString repeats the same
 * split.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
	/// <summary>
	/// Calculates the minimum rectangle that encloses a given region
	/// </summary>
	public partial class MinEnclosingRect : IDisposable
  {
    #region Internal Parameters
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.MinEnclosingRect* rectangle = null;
    
    /// <summary>
    /// Converts the stats to a string for ease of debugging
    /// </summary>
    /// <returns>Side1, Side2, Angle, CenterX, CenterY, MajorMean, MinorMean</returns>
    public unsafe override string ToString()
    {
      // Keep these arguments in step with the property getters: dos is applied to every value
      // except the two centre coordinates, in the same order as the documented return list.
      return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}",
      Module1.dos(Module1.ejj(this.rectangle)),
      Module1.dos(Module1.ejk(this.rectangle)),
      Module1.dos(Module1.ejl(this.rectangle)),
      Module1.ejm(this.rectangle), Module1.ejn(this.rectangle),
      Module1.dos(Module1.ejo(this.rectangle)),
      Module1.dos(Module1.ejp(this.rectangle)));
    }
    #endregion

    /// <summary>
    /// Side 1
    /// </summary>
    public unsafe double Side1 { get { return Module1.dos(Module1.ejj(this.rectangle)); } }

    /// <summary>
    /// Side 2
    /// </summary>
    public unsafe double Side2 { get { return Module1.dos(Module1.ejk(this.rectangle)); } }

    /// <summary>
    /// Angle
    /// </summary>
    public unsafe double Angle { get { return Module1.dos(Module1.ejl(this.rectangle)); } }

    /// <summary>
    /// x center
    /// </summary>
    public unsafe double CenterX { get { return Module1.ejm(this.rectangle); } }

    /// <summary>
    /// y center
    /// </summary>
    public unsafe double CenterY { get { return Module1.ejn(this.rectangle); } }

    /// <summary>
    /// The major axis mean, which is the larger of the two axes designated by valley and peak indexes.
    /// </summary>
    public unsafe double MajorMean { get { return Module1.dos(Module1.ejo(this.rectangle)); } }

    /// <summary>
    /// The minor axis mean, which is the smaller of the two axes designated by valley and peak indexes.
    /// </summary>
    public unsafe double MinorMean { get { return Module1.dos(Module1.ejp(this.rectangle)); } }

    /// <summary>
    /// This calculates the minimum enclosing rectangle
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void CalculateMinEnclosingRect(IntWindow2D matrix)
    {
      Module1.fvt(this.rectangle, matrix.GetInternalWin());
      // Every flagged status throws, and there is no doThrow overload for this calculation, so a
      // normal return means dod reported false.
      if (Module1.dod(Module1.ejq(this.rectangle)))
      {
        throw Module1.cuw(Module1.ejq(this.rectangle));
      }
    }
    /// <summary>
    /// This calculates the minimum enclosing rectangle
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void CalculateMinEnclosingRect(DoubleWindow2D matrix)
    {
      // Same flow as the IntWindow2D overload; only the window type, and so the fvt overload
      // chosen, differs.
      Module1.fvt(this.rectangle, matrix.GetInternalWin());
      if (Module1.dod(Module1.ejq(this.rectangle)))
      {
        throw Module1.cuw(Module1.ejq(this.rectangle));
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      // Suppresses finalization once Dispose(true) has run, so the runtime does not repeat the
      // cleanup.
      GC.SuppressFinalize(this);
    }
  }
}
