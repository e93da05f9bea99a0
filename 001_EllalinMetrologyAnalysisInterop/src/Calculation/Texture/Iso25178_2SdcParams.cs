/*
 * Derives volume and Sxp texture parameters from a material-ratio curve already produced by
 * MaterialRatio.GetMaterialRatio. Each result type (CaliperedVolumesType, InspectedVolumesType and
 * SxpType) allocates its own native block in its constructor from the caliper or inspector
 * material-ratio percentages. The matching Calculate method passes the native calculation object,
 * the curve's pointer and the result's pointer to Module1, then throws if the status read through
 * ejt is flagged. Results are read afterwards through Vvv, Vv or Sxp, each of which wraps the
 * first eight bytes of the native block in a new UnitNumber. The caller owns the curve and every
 * result object and must keep them undisposed until the calculation returns.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
  /// <summary>
  /// A wrapper around ANALYSIS_ ISO25178_2_STD_PARAMS
  /// </summary>
  public partial class Iso25178_2SdcParams : IDisposable
  {
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.Texture.Iso25178_2SdcParams* @params = null;

    /// <summary>
    /// Local error string
    /// </summary>
    private unsafe void CheckError()
    {
      // Same status check that the three Calculate methods perform inline: any status that dod
      // flags becomes the exception cuw builds.
      if (Module1.dod(Module1.ejt(this.@params)))
      {
        throw Module1.cuw(Module1.ejt(this.@params));
      }
    }
    #region Inner Types

    /// <summary>
    /// Results of Vvv, uLow and uHigh calculations
    /// </summary>
    /// <remarks>
    /// Handles memory management so I write proper code.
    /// </remarks>
    public class CaliperedVolumesType : IDisposable
    {
      /// <summary>
      /// The native result object
      /// </summary>
      private unsafe Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* vols = null;

      /// <summary>
      /// Default for ISO parameter calculations
      /// </summary>
      public static double IsoDefaultLowCaliper;
      /// <summary>
      /// Default for ISO parameter calculations
      /// </summary>
      public static double IsoDefaultHighCaliper;

      /// <summary>
      /// Actual value
      /// </summary>
      public unsafe UnitNumber Vvv
      {
        get
        {
          // The first eight bytes of the native result are read as a long and wrapped in a new
          // UnitNumber on every get, so each read yields a separate object.
          long value = *(long*)this.vols;
          return new UnitNumber(value);
        }
      }

      /// <summary>
      /// Creates a result set
      /// </summary>
      /// <param name="lowCaliperMR">Direct MR%</param>
      /// <param name="highCaliperMR">Direct MR%</param>
      public unsafe CaliperedVolumesType(double lowCaliperMR, double highCaliperMR)
      {
        // 48 bytes are allocated for this result type, against 24 for InspectedVolumesType and
        // SxpType; the size must match the native type that gan constructs in that block.
        Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* allocated = (Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType*)Module1.@new(48ul);
        bool constructed = false;
        Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* created;
        try
        {
          if (allocated != null)
          {
            // Both percentages go straight to gan without checks. The static IsoDefault fields are
            // not applied here, so callers who want those values must pass them explicitly.
            created = Module1.gan(allocated, lowCaliperMR, highCaliperMR);
          }
          else
          {
            // If the allocation comes back null, vols is left null instead of throwing.
            created = (Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType*)0;
          }
          // constructed becomes true only after gan returns. If gan throws, the finally block
          // frees the raw allocation and the exception leaves the constructor with vols still
          // null.
          constructed = true;
        }
        finally
        {
          if (!constructed)
          {
            Module1.delete(allocated);
          }
        }
        // vols is assigned only here, so a failed gan call leaves the object with no native block.
        this.vols = created;
      }

      /// <summary>
      /// Wrapper for internal delete
      /// </summary>
      private unsafe void DestroyCore()
      {
        // gao runs on the native result before its memory is freed, and vols is nulled so repeated
        // calls find nothing to release.
        Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* coreVols = this.vols;
        if (coreVols != null)
        {
          Module1.gao(coreVols);
          Module1.delete(coreVols);
        }
        this.vols = (Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType*)0;
      }

      /// <summary>
      /// This function exposes the internal parameter for passing objects to other DLLs
      /// </summary>
      /// <returns>internal object</returns>
      public unsafe Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* GetInternal() { return this.vols; }

      /// <summary>
      /// Wrapper for internal delete
      /// </summary>
      private unsafe void FinalizeCore()
      {
        Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* coreVols = this.vols;
        if (coreVols != null)
        {
          Module1.gao(coreVols);
          Module1.delete(coreVols);
        }
        this.vols = (Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType*)0;
      }

      /// <summary>
      /// Destructor
      /// </summary>
      /// <param name="disposing">Are we disposing</param>
      [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected unsafe virtual void Dispose(bool disposing)
      {
        // Both paths release identically: disposing does the work inline, and finalizing goes
        // through FinalizeCore. Afterwards GetInternal returns null.
        if (disposing)
        {
          Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType* coreVols = this.vols;
          if (coreVols != null)
          {
            Module1.gao(coreVols);
            Module1.delete(coreVols);
          }
          this.vols = (Core.Calculation.Texture.Iso25178_2SdcParams.CaliperedVolumesType*)0;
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
        // Once the block is released, finalization is suppressed so the native block is not freed
        // twice.
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Finalizer
      /// </summary>
      ~CaliperedVolumesType()
      {
        this.Dispose(false);
      }
    }

    /// <summary>
    /// Results of Vv calculations
    /// </summary>
    /// <remarks>
    /// Handles memory management so I write proper code.
    /// </remarks>
    public class InspectedVolumesType : IDisposable
    {
      /// <summary>
      /// The native result object
      /// </summary>
      private unsafe Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* vols = null;

      /// <summary>
      /// Actual value
      /// </summary>
      public unsafe UnitNumber Vv
      {
        get
        {
          // Reads the first eight bytes as a long for a fresh UnitNumber, as Vvv does for the
          // calipered result.
          long value = *(long*)this.vols;
          return new UnitNumber(value);
        }
      }

      /// <summary>
      /// Creates a result set
      /// </summary>
      /// <param name="inspectorMR">Direct MR%</param>
      public unsafe InspectedVolumesType(double inspectorMR)
      {
        // 24 bytes are allocated, and gap builds the inspected result in that block from the
        // single inspector percentage.
        Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* allocated = (Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType*)Module1.@new(24ul);
        bool constructed = false;
        Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* created;
        try
        {
          if (allocated != null)
          {
            created = Module1.gap(allocated, inspectorMR);
          }
          else
          {
            created = (Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType*)0;
          }
          // If gap throws, constructed is still false and the finally block returns the 24 bytes
          // before the exception propagates.
          constructed = true;
        }
        finally
        {
          if (!constructed)
          {
            Module1.delete(allocated);
          }
        }
        this.vols = created;
      }

      /// <summary>
      /// Wrapper for internal delete
      /// </summary>
      private unsafe void DestroyCore()
      {
        // gaq runs before the block is freed; nulling vols keeps later Dispose or finalizer passes
        // from releasing it again.
        Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* coreVols = this.vols;
        if (coreVols != null)
        {
          Module1.gaq(coreVols);
          Module1.delete(coreVols);
        }
        this.vols = (Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType*)0;
      }

      /// <summary>
      /// This function exposes the internal parameter for passing objects to other DLLs
      /// </summary>
      /// <returns>internal object</returns>
      public unsafe Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* GetInternal() { return this.vols; }

      /// <summary>
      /// Wrapper for internal delete
      /// </summary>
      private unsafe void FinalizeCore()
      {
        // Called from Dispose(false); it repeats the gaq-then-delete steps of DestroyCore and the
        // disposing branch.
        Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* coreVols = this.vols;
        if (coreVols != null)
        {
          Module1.gaq(coreVols);
          Module1.delete(coreVols);
        }
        this.vols = (Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType*)0;
      }

      /// <summary>
      /// Destructor
      /// </summary>
      /// <param name="disposing">Are we disposing</param>
      [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected unsafe virtual void Dispose(bool disposing)
      {
        // Disposing and finalizing release the same way, through inline code or through
        // FinalizeCore.
        if (disposing)
        {
          Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType* coreVols = this.vols;
          if (coreVols != null)
          {
            Module1.gaq(coreVols);
            Module1.delete(coreVols);
          }
          this.vols = (Core.Calculation.Texture.Iso25178_2SdcParams.InspectedVolumesType*)0;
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
        // Suppresses finalization so the freed block is not released a second time.
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Finalizer
      /// </summary>
      ~InspectedVolumesType()
      {
        this.Dispose(false);
      }
    }

    /// <summary>
    /// Results of Sxp calculations
    /// </summary>
    /// <remarks>
    /// Handles memory management so I write proper code.
    /// </remarks>
    public class SxpType : IDisposable
    {
      /// <summary>
      /// The native result object
      /// </summary>
      private unsafe Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* vals = null;

      /// <summary>
      /// Default for ISO parameter calculations
      /// </summary>
      public static double IsoDefaultLowCaliper;
      /// <summary>
      /// Default for ISO parameter calculations
      /// </summary>
      public static double IsoDefaultHighCaliper;

      /// <summary>
      /// Actual value
      /// </summary>
      public unsafe UnitNumber Sxp
      {
        get
        {
          // Same eight-byte read as Vvv and Vv, wrapped in a new UnitNumber on each call.
          long value = *(long*)this.vals;
          return new UnitNumber(value);
        }
      }

      /// <summary>
      /// Creates a result set
      /// </summary>
      /// <param name="lowCaliperMR">Direct MR%</param>
      /// <param name="highCaliperMR">Direct MR%</param>
      public unsafe SxpType(double lowCaliperMR, double highCaliperMR)
      {
        // Allocates 24 bytes and has gar build the Sxp result from the two caliper percentages.
        // The static caliper fields above are separate from CaliperedVolumesType's, so setting one
        // pair leaves the other unchanged.
        Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* allocated = (Core.Calculation.Texture.Iso25178_2SdcParams.SxpType*)Module1.@new(24ul);
        bool constructed = false;
        Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* created;
        try
        {
          if (allocated != null)
          {
            created = Module1.gar(allocated, lowCaliperMR, highCaliperMR);
          }
          else
          {
            created = (Core.Calculation.Texture.Iso25178_2SdcParams.SxpType*)0;
          }
          // Reached only when gar returns; if gar throws, this stays false and the finally block
          // frees the allocation.
          constructed = true;
        }
        finally
        {
          if (!constructed)
          {
            Module1.delete(allocated);
          }
        }
        this.vals = created;
      }

      /// <summary>
      /// Wrapper for internal delete
      /// </summary>
      private unsafe void DestroyCore()
      {
        // gas runs before the memory is freed, then vals is nulled so a second call does nothing.
        Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* coreVals = this.vals;
        if (coreVals != null)
        {
          Module1.gas(coreVals);
          Module1.delete(coreVals);
        }
        this.vals = (Core.Calculation.Texture.Iso25178_2SdcParams.SxpType*)0;
      }

      /// <summary>
      /// This function exposes the internal parameter for passing objects to other DLLs
      /// </summary>
      /// <returns>internal object</returns>
      public unsafe Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* GetInternal() { return this.vals; }

      /// <summary>
      /// Wrapper for internal delete
      /// </summary>
      private unsafe void FinalizeCore()
      {
        // Called from Dispose(false), with the same gas-then-delete steps as the disposing branch.
        Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* coreVals = this.vals;
        if (coreVals != null)
        {
          Module1.gas(coreVals);
          Module1.delete(coreVals);
        }
        this.vals = (Core.Calculation.Texture.Iso25178_2SdcParams.SxpType*)0;
      }

      /// <summary>
      /// Destructor
      /// </summary>
      /// <param name="disposing">Are we disposing</param>
      [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected unsafe virtual void Dispose(bool disposing)
      {
        // Both branches end with vals null; the finalizer path goes through FinalizeCore.
        if (disposing)
        {
          Core.Calculation.Texture.Iso25178_2SdcParams.SxpType* coreVals = this.vals;
          if (coreVals != null)
          {
            Module1.gas(coreVals);
            Module1.delete(coreVals);
          }
          this.vals = (Core.Calculation.Texture.Iso25178_2SdcParams.SxpType*)0;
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
        // Prevents the runtime from finalizing an object whose native block is already gone.
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Finalizer
      /// </summary>
      ~SxpType()
      {
        this.Dispose(false);
      }
    }
    #endregion

    /// <summary>
    /// Calculates the three volume params using curveSdc
    /// </summary>
    /// <param name="Sdc">The curveSdc that came out of a ISO25178_2 calculation</param>
    /// <param name="volumes">The return object</param>
    public unsafe void CalculateCaliperedVolumes(MaterialRatio.MaterialRatioCurve Sdc, CaliperedVolumesType volumes)
    {
      // Sdc and volumes must still be undisposed: after Dispose their GetInternal returns null,
      // and that null pointer would be passed to gak.
      Module1.gak(this.@params, Sdc.GetInternal(), volumes.GetInternal());
      if (Module1.dod(Module1.ejt(this.@params)))
      {
        throw Module1.cuw(Module1.ejt(this.@params));
      }
    }

    /// <summary>
    /// Calculates the one inspector volume param using curveSdc
    /// </summary>
    /// <param name="Sdc">The curveSdc that came out of a ISO25178_2 calculation</param>
    /// <param name="volumes">The return object</param>
    public unsafe void CalculateInspectedVolumes(MaterialRatio.MaterialRatioCurve Sdc, InspectedVolumesType volumes)
    {
      // Same flow with gal and an InspectedVolumesType; the Vv value is read from volumes
      // afterwards.
      Module1.gal(this.@params, Sdc.GetInternal(), volumes.GetInternal());
      if (Module1.dod(Module1.ejt(this.@params)))
      {
        throw Module1.cuw(Module1.ejt(this.@params));
      }
    }

    /// <summary>
    /// Calculates the Sxp param using curveSdc
    /// </summary>
    /// <param name="Sdc">The curveSdc that came out of a ISO25178_2 calculation</param>
    /// <param name="Sxp">The return object</param>
    public unsafe void CalculateSxp(MaterialRatio.MaterialRatioCurve Sdc, SxpType Sxp)
    {
      // Same flow with gam. The Sxp parameter here is the result object, and the value is read
      // through its Sxp property afterwards.
      Module1.gam(this.@params, Sdc.GetInternal(), Sxp.GetInternal());
      if (Module1.dod(Module1.ejt(this.@params)))
      {
        throw Module1.cuw(Module1.ejt(this.@params));
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      // Runs after Dispose(true) so the runtime does not also finalize this object.
      GC.SuppressFinalize(this);
    }
  }
}
