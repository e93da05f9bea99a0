/*
 * Wraps a native best-fit power calculation. Calculate hands an IntWindow2D or DoubleWindow2D to
 * Module1.fvx, reads the status object back through Module1.eii, and throws the exception built by
 * Module1.cuw when that status is flagged. Results are not copied into managed fields: PowerValue,
 * PowerX, PowerY and ToString query the native object on every read, so they show whatever state
 * it currently holds. The native pointer is the only state, and Dispose passes release to
 * Dispose(bool) and then suppresses finalization.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
    using Core_Radius = Ellalin.Metrology.Analysis.Core.Calculation.Radius;

	/// <summary>
	/// Calculates the best fit spherical power
	/// </summary>
	public partial class Power : IDisposable
  {
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.Power* power = null;

    /// <summary>
    /// This controls how new points are added to the RSMatrix
    /// </summary>
    public unsafe Radius.CenterBehaviorType CenterBehavior
    {
      // Both accessors cast by numeric value between the managed enum and the Core one, so the two
      // CenterBehaviorType enums must keep matching member values.
      get { return (Radius.CenterBehaviorType)Module1.eie(this.power); }
      set { Module1.eid(this.power, (Core_Radius.CenterBehaviorType)value); }
    }
    
    /// <summary>
    /// Power Value (aka 1 / Radius)
    /// </summary>
    public unsafe double PowerValue { get { return Module1.eif(this.power); } }
    /// <summary>
    /// The X coordinate of the vertex of the polynomial (centered at 0 radius)
    /// </summary>
    public unsafe double PowerX { get { return Module1.eig(this.power); } }
    /// <summary>
    /// The Y coordinate of the vertex of the polynomial (centered at 0 radius)
    /// </summary>
    public unsafe double PowerY { get { return Module1.eih(this.power); } }

    /// <summary>
    /// This runs our cool fast power calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="doThrow">Do we want to throw if there is a warning</param>
    /// <remarks>Warnings do not throw</remarks>
    public unsafe void Calculate(IntWindow2D matrix, bool doThrow)
    {
      Module1.fvx(this.power, matrix.GetInternalWin());
      // With doThrow true, any status that dod flags throws. With false, only a status that exq
      // also flags throws; any other status goes to dnt and the call returns normally.
      if (Module1.dod(Module1.eii(this.power)))
      {
        if (doThrow)
        {
          throw Module1.cuw(Module1.eii(this.power));
        }
        else if (Module1.exq(Module1.eii(this.power)))
        {
          throw Module1.cuw(Module1.eii(this.power));
        }
        else
        {
          Module1.dnt(Module1.eii(this.power));
          return;
        }
      }
    }
    /// <summary>
    /// This runs our cool fast power calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void Calculate(IntWindow2D matrix)
    {
      // Unlike the doThrow overloads, every status that dod flags throws here, and there is no dnt
      // path.
      Module1.fvx(this.power, matrix.GetInternalWin());
      if (Module1.dod(Module1.eii(this.power)))
      {
        throw Module1.cuw(Module1.eii(this.power));
      }
    }
    /// <summary>
    /// This runs our cool fast power calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="doThrow">Do we want to throw if there is a warning</param>
    /// <remarks>Warnings do not throw</remarks>
    public unsafe void Calculate(DoubleWindow2D matrix, bool doThrow)
    {
      // Same status handling as the IntWindow2D overload: doThrow forces a throw, otherwise exq
      // decides between throwing and dnt.
      Module1.fvx(this.power, matrix.GetInternalWin());
      if (Module1.dod(Module1.eii(this.power)))
      {
        if (doThrow)
        {
          throw Module1.cuw(Module1.eii(this.power));
        }
        else if (Module1.exq(Module1.eii(this.power)))
        {
          throw Module1.cuw(Module1.eii(this.power));
        }
        else
        {
          Module1.dnt(Module1.eii(this.power));
          return;
        }
      }
    }
    /// <summary>
    /// This runs our cool fast power calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void Calculate(DoubleWindow2D matrix)
    {
      Module1.fvx(this.power, matrix.GetInternalWin());
      if (Module1.dod(Module1.eii(this.power)))
      {
        throw Module1.cuw(Module1.eii(this.power));
      }
    }
    /// <summary>
    /// Converts the stats to a string for ease of debugging
    /// </summary>
    /// <returns>PowerValue, PowerX, PowerY</returns>
    public unsafe override string ToString()
    {
      return string.Format("{0}, {1}, {2}", Module1.eif(this.power), Module1.eig(this.power), Module1.eih(this.power));
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      // Called after Dispose(true) so the runtime does not also queue this object for
      // finalization.
      GC.SuppressFinalize(this);
    }
  }
}
