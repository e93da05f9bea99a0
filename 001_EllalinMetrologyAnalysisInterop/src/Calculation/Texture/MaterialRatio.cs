/*
 * Wraps a native material-ratio calculation and the curve object it is given. GetMaterialRatio
 * hands an integer window, a double window or a DoubleArray to Module1.fxm, together with the
 * caller's MaterialRatioCurve, the inverse flag and the bin count, then throws if the status from
 * ejr is flagged. MaterialRatioCurve owns a 16-byte native block that its constructor creates and
 * Dispose releases, and other calculations reach that block through GetInternal. The caller keeps
 * the curve alive and disposes it separately from the MaterialRatio it is passed to.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
  /// <summary>
  /// A wrapper around ANALYSIS_ ISO25178_2_MR
  /// </summary>
  public partial class MaterialRatio : IDisposable
  {
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.Texture.MaterialRatio* afc = null;

    /// <summary>
    /// Local error string
    /// </summary>
    private unsafe void CheckError()
    {
      if (Module1.dod(Module1.ejr(this.afc)))
      {
        throw Module1.cuw(Module1.ejr(this.afc));
      }
    }

    #region MaterialRatios

    #region Int32
    /// <summary>
    /// Executes the cmaIso analysis
    /// </summary>
    /// <param name="data">The data</param>
    /// <param name="mr">The area material ratio to return</param>
    /// <param name="bins">Must be greater than 1, a number between 10 and 30 will produce decent results</param>
    public unsafe void GetMaterialRatio(IntWindow2D data, MaterialRatioCurve mr, bool inverse, Int32 bins)
    {
      // bins is not checked in managed code and goes to fxm unchanged, so the caller must keep it
      // above 1 as documented.
      Module1.fxm(this.afc, data.GetInternalWin(), mr.GetInternal(), inverse, bins);
      if (Module1.dod(Module1.ejr(this.afc)))
      {
        throw Module1.cuw(Module1.ejr(this.afc));
      }
    }
    #endregion
    #region Double
    /// <summary>
    /// Executes the cmaIso analysis
    /// </summary>
    /// <param name="data">The data</param>
    /// <param name="mr">The area material ratio to return</param>
    /// <param name="bins">Must be greater than 1, a number between 10 and 30 will produce decent results</param>
    public unsafe void GetMaterialRatio(DoubleWindow2D data, MaterialRatioCurve mr, bool inverse, Int32 bins)
    {
      Module1.fxm(this.afc, data.GetInternalWin(), mr.GetInternal(), inverse, bins);
      if (Module1.dod(Module1.ejr(this.afc)))
      {
        throw Module1.cuw(Module1.ejr(this.afc));
      }
    }
    /// <summary>
    /// Executes the cmaIso analysis
    /// </summary>
    /// <param name="data">The data</param>
    /// <param name="mr">The area material ratio to return</param>
    /// <param name="bins">Must be greater than 1, a number between 10 and 30 will produce decent results</param>
    public unsafe void GetMaterialRatio(DoubleArray data, MaterialRatioCurve mr, bool inverse, Int32 bins)
    {
      // DoubleArray exposes GetInternal rather than GetInternalWin, which selects a third fxm
      // overload.
      Module1.fxm(this.afc, data.GetInternal(), mr.GetInternal(), inverse, bins);
      if (Module1.dod(Module1.ejr(this.afc)))
      {
        throw Module1.cuw(Module1.ejr(this.afc));
      }
    }
    #endregion
    #endregion

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// This is a wrapper around ANALYSIS ISO25178_2_GENERIC_ISO25178_2_MR_CURVE
    /// </summary>
    public class MaterialRatioCurve : IDisposable
    {
      /// <summary>
      /// The native curve object
      /// </summary>
      private unsafe Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* coreObj = null;

      /// <summary>
      /// Gets the curve
      /// </summary>
      public unsafe Point3DArray GetCurve()
      {
        // Reads the first eight bytes of the native curve as a long and passes that value to the
        // Point3DArray constructor; each call creates a new Point3DArray.
        long curve = *(long*)this.coreObj;
        return new Point3DArray(curve);
      }

      /// <summary>
      /// This constructor initializes the curve
      /// </summary>
      public unsafe MaterialRatioCurve()
      {
        // Allocates the 16-byte block and then runs fxn on it. If fxn throws, constructed stays
        // false and the finally block frees the block before the exception leaves the constructor.
        Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* allocated = (Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve*)Module1.@new(16ul);
        bool constructed = false;
        Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* created;
        try
        {
          if (allocated != null)
          {
            created = Module1.fxn(allocated);
          }
          else
          {
            // A null allocation leaves coreObj null rather than throwing here.
            created = (Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve*)0;
          }
          constructed = true;
        }
        finally
        {
          if (!constructed)
          {
            Module1.delete(allocated);
          }
        }
        this.coreObj = created;
      }

      /// <summary>
      /// Disposes
      /// </summary>
      private unsafe void DestroyCore()
      {
        // Release runs fxo on the native curve and then frees its memory; nulling the pointer
        // makes a second call do nothing.
        Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* curve = this.coreObj;
        if (curve != null)
        {
          Module1.fxo(curve);
          Module1.delete(curve);
        }
        this.coreObj = (Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve*)0;
      }

      /// <summary>
      /// Exposes internal for passing to other DLLs
      /// </summary>
      /// <returns>internal object</returns>
      public unsafe Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* GetInternal() { return this.coreObj; }

      /// <summary>
      /// Disposes
      /// </summary>
      private unsafe void FinalizeCore()
      {
        Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* curve = this.coreObj;
        if (curve != null)
        {
          Module1.fxo(curve);
          Module1.delete(curve);
        }
        this.coreObj = (Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve*)0;
      }

      /// <summary>
      /// This destructor destroys all the data it has allocated
      /// </summary>
      /// <param name="disposing">Are we disposing?</param>
      [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected unsafe virtual void Dispose(bool disposing)
      {
        // Both branches release the native curve the same way: true does it inline, false goes
        // through FinalizeCore. Either way coreObj ends up null, so GetInternal returns null
        // afterward.
        if (disposing)
        {
          Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve* curve = this.coreObj;
          if (curve != null)
          {
            Module1.fxo(curve);
            Module1.delete(curve);
          }
          this.coreObj = (Core.Calculation.Texture.MaterialRatio.MaterialRatioCurve*)0;
        }
        else
        {
          this.FinalizeCore();
        }
      }

      /// <summary>
      /// Dispose
      /// </summary>
      public void Dispose()
      {
        this.Dispose(true);
        // Stops the runtime from finalizing the curve again after its native block has been freed.
        GC.SuppressFinalize(this);
      }
    }

  }
}
