/*
 * Runs a native astigmatism calculation: both Calculate overloads pass the window's internal
 * object to Module1.gaw, then throw the exception from Module1.cuw whenever Module1.dod flags the
 * status read back through eit.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
	/// <summary>
	/// Calculates the astigmatism
	/// </summary>
	public partial class Astigmatism : IDisposable
  {
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.Astigmatism* astigmatism = null;

    /// <summary>
    /// This controls how new points are added to the RSMatrix
    /// </summary>
	public unsafe Radius.CenterBehaviorType CenterBehavior
    {
      // Casts by numeric value between this enum and Core.Calculation.Radius.CenterBehaviorType,
      // the same pair Power uses, so member values must stay aligned across both.
      get { return (Radius.CenterBehaviorType)Module1.eiq(this.astigmatism); }
      set { Module1.eip(this.astigmatism, (Core.Calculation.Radius.CenterBehaviorType)value); }
    }

    /// <summary>
    /// This runs the astigmatism calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void Calculate(IntWindow2D matrix)
    {
      Module1.gaw(this.astigmatism, matrix.GetInternalWin());
      // There is no doThrow option here, so any flagged status ends the call with an exception.
      if (Module1.dod(Module1.eit(this.astigmatism)))
      {
        throw Module1.cuw(Module1.eit(this.astigmatism));
      }
    }

    /// <summary>
    /// This runs the astigmatism calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void Calculate(DoubleWindow2D matrix)
    {
      Module1.gaw(this.astigmatism, matrix.GetInternalWin());
      if (Module1.dod(Module1.eit(this.astigmatism)))
      {
        throw Module1.cuw(Module1.eit(this.astigmatism));
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
