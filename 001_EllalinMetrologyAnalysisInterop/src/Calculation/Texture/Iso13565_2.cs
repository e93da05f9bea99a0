/*
 * Declares the native ISO 13565-2 calculation handle, its status check, and ResultsType.
 * ResultsType is a managed holder for eight UnitNumber results: Rk, Rpk, Rvk, their two
 * thresholds, Mr1, Mr2 and the Rk midpoint. Every field starts null, and Dispose disposes
 * whichever UnitNumbers have been placed in them and then clears each field.
 */
using System;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
  /// <summary>
  /// A wrapper around ANALYSIS_ ISO13565_2
  /// </summary>
  public partial class Iso13565_2 : IDisposable
  {
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.Texture.Iso13565_2* afc = null;

    /// <summary>
    /// Local error string
    /// </summary>
    private unsafe void CheckError()
    {
      // Throws the exception built by cuw whenever dod flags the status read through ejs; a normal
      // return means nothing was flagged.
      if (Module1.dod(Module1.ejs(this.afc)))
      {
        throw Module1.cuw(Module1.ejs(this.afc));
      }
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      // Runs after Dispose(true) on the partial class so the runtime does not finalize it as well.
      GC.SuppressFinalize(this);
    }

    #region Inner Types

    /// <summary>
    /// The output of an ISO13565 calculation
    /// </summary>
    public class ResultsType : IDisposable
    {
      /// <summary>
      /// Rk. Core Roughness Depth
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
      public UnitNumber Rk;
      /// <summary>
      /// Rpk. Reduced Peak Height
      /// </summary>
      public UnitNumber Rpk;
      /// <summary>
      /// Rvk. Reduced Valley Depth
      /// </summary>
      public UnitNumber Rvk;

      /// <summary>
      /// Threshold between Rk and Rpk
      /// </summary>
      public UnitNumber RpkThreshold;
      /// <summary>
      /// Threshold between Rk and Rvk
      /// </summary>
      public UnitNumber RvkThreshold;

      /// <summary>
      /// Mr1, percent
      /// </summary>
      public UnitNumber Mr1;
      /// <summary>
      /// Mr2, percent
      /// </summary>
      public UnitNumber Mr2;

      /// <summary>
      /// RK Midpoint
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
      public UnitNumber RkMidpoint;

      /// <summary>
      /// A Destructor.
      /// </summary>
      private void DisposeValues()
      {
        // Each field is disposed only if it is set and is then cleared, so calling DisposeValues
        // twice, or on a partly filled result, does nothing extra.
        if (this.Mr1 != null) { (this.Mr1 as IDisposable).Dispose(); }
        this.Mr1 = null;
        if (this.Mr2 != null) { (this.Mr2 as IDisposable).Dispose(); }
        this.Mr2 = null;
        if (this.Rk != null) { (this.Rk as IDisposable).Dispose(); }
        this.Rk = null;
        if (this.RkMidpoint != null) { (this.RkMidpoint as IDisposable).Dispose(); }
        this.RkMidpoint = null;
        if (this.Rpk != null) { (this.Rpk as IDisposable).Dispose(); }
        this.Rpk = null;
        if (this.RpkThreshold != null) { (this.RpkThreshold as IDisposable).Dispose(); }
        this.RpkThreshold = null;
        if (this.Rvk != null) { (this.Rvk as IDisposable).Dispose(); }
        this.Rvk = null;
        if (this.RvkThreshold != null) { (this.RvkThreshold as IDisposable).Dispose(); }
        this.RvkThreshold = null;
      }

      /// <summary>
      /// Debug tool
      /// </summary>
      /// <returns>formatted string</returns>
      public override string ToString()
      {
        // string.Format writes unset null fields as empty strings, so a result with no fields
        // filled prints as seven comma-space separators and nothing else.
        return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", this.Rk, this.RkMidpoint, this.Rpk, this.RpkThreshold, this.Rvk, this.RvkThreshold, this.Mr1, this.Mr2);
      }

      /// <summary>
      /// As of right now, does nothing
      /// </summary>
      public ResultsType() {}

      /// <summary>
      /// A Destructor
      /// </summary>
      /// <param name="disposing">Response to the dispose</param>
      protected virtual void Dispose(bool disposing)
      {
        // Only the disposing path releases the UnitNumber fields; with false nothing is touched,
        // since those are managed objects that may already have been finalized.
        if (disposing)
        {
          this.DisposeValues();
          return;
        }
      }

      /// <summary>
      /// Dispose
      /// </summary>
      public void Dispose()
      {
        this.Dispose(true);
        // Prevents a later finalizer pass once the fields have been released.
        GC.SuppressFinalize(this);
      }
    }
    #endregion

  }
}
