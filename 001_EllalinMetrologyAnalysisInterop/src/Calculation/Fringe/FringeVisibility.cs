/*
 * Wraps a native fringe-visibility calculation that runs on a FrameBuffer. Calculate passes the
 * buffer's InternalFrameBuffer to Module1.gbb and throws when the status read through ejw is
 * flagged. MinPV reads and writes a setting held on the same native object. Dispose, DestroyCore
 * and FinalizeCore all release that object by calling gba, freeing its memory and nulling the
 * pointer.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Fringe
{
	/// <summary>
	/// A wrapper around ANALYSIS_FRINGE_VISIBILITY
	/// </summary>
	public class FringeVisibility : IDisposable
	{
    #region Hidden parameters
    /// <summary>
    /// The internal object
    /// </summary>
    private unsafe Core.Calculation.Fringe.FringeVisibility* fv = null;

    /// <summary>
    /// Debug method - status string of the calculation
    /// </summary>
    private unsafe void CheckStatus()
    {
      if (Module1.dod(Module1.ejw(this.fv)))
      {
        throw Module1.cuw(Module1.ejw(this.fv));
      }
    }
    #endregion

    /// <summary>
    /// The actual work around heap complexity
    /// </summary>
    private unsafe void FinalizeCore()
    {
      // The null check, together with clearing fv afterwards, means running this after DestroyCore
      // or Dispose(true) frees nothing twice.
      Core.Calculation.Fringe.FringeVisibility* coreFv = this.fv;
      if (coreFv != null)
      {
        Module1.gba(coreFv);
        Module1.delete(coreFv);
      }
      this.fv = (Core.Calculation.Fringe.FringeVisibility*)0;
      
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The actual work around heap complexity
    /// </summary>
    private unsafe void DestroyCore()
    {
      Core.Calculation.Fringe.FringeVisibility* coreFv = this.fv;
      if (coreFv != null)
      {
        Module1.gba(coreFv);
        Module1.delete(coreFv);
      }
      this.fv = (Core.Calculation.Fringe.FringeVisibility*)0;
    }

    #region Methods
    /// <summary>
    /// Executes the analysis with current settings
    /// </summary>
    /// <param name="frameBuffer">The frame buffer</param>
    public unsafe void Calculate(FrameBuffer frameBuffer)
    {
      Module1.gbb(this.fv, frameBuffer.InternalFrameBuffer);
      // Any status that dod flags throws; there is no doThrow variant for this calculation.
      if (Module1.dod(Module1.ejw(this.fv)))
      {
        throw Module1.cuw(Module1.ejw(this.fv));
      }
    }
    #endregion

    #region Details

    /// <summary>
    /// The minimum PV
    /// </summary>
    public unsafe UInt32 MinPV
    {
      // MinPV is stored only on the native object; the getter and setter go straight through with
      // no managed copy.
      get { return Module1.ejv(this.fv); }
      set { Module1.gbd(this.fv, value); }
    }

    #endregion

    /// <summary>
    /// Destructor
    /// </summary>
    /// <param name="disposing">Are we disposing?</param>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected unsafe virtual void Dispose(bool disposing)
    {
      // Disposing releases inline and finalizing calls FinalizeCore; both run gba before freeing
      // the memory.
      if (disposing)
      {
        Core.Calculation.Fringe.FringeVisibility* coreFv = this.fv;
        if (coreFv != null)
        {
          Module1.gba(coreFv);
          Module1.delete(coreFv);
        }
        this.fv = (Core.Calculation.Fringe.FringeVisibility*)0;
        
      }
      else
      {
        this.FinalizeCore();
      }
    }
  }
}
