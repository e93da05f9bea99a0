/*
 * Declares a managed holder for the Sbi, Sci and Svi results, plus a status check for a native
 * Birmingham14Leftovers object that is passed in on each call rather than kept in a field.
 * ResultsType keeps its values in internal fields that start at 0, so only code in this assembly
 * can set them, and callers see 0 until it does.
 */
using System;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Analysis.Interop.Calculation.Texture
{
  /// <summary>
  /// A wrapper around this module's odd set of functions
  /// </summary>
  public class Birmingham14Leftovers : IDisposable
  {
    /// <summary>
    /// Internal error checker
    /// </summary>
    /// <param name="params">The native calculation object</param>
    private unsafe void CheckError(Ellalin.Metrology.Analysis.Core.Calculation.Texture.Birmingham14Leftovers* @params)
    {
      // Throws the exception from cuw when dod flags the status that eju reads from the given
      // native object.
      if (Module1.dod(Module1.eju(@params)))
      {
        throw Module1.cuw(Module1.eju(@params));
      }
    }

    #region Inner Types
    /// <summary>
    /// The boundary for SbiIsoCalc, SbiSciSviIsoCalc and SbiSciSviIsoCalc
    /// </summary>
    public class ResultsType
    {
      internal Double mySbi = 0;
      /// <summary>
      /// Returns the Sbi
      /// </summary>
      public Double Sbi
      {
        get { return this.mySbi; }
      }

      internal Double mySci = 0;
      /// <summary>
      /// Returns the Sci
      /// </summary>
      public Double Sci
      {
        get { return this.mySci; }
      }

      internal Double mySvi = 0;
      /// <summary>
      /// Returns the Svi
      /// </summary>
      public Double Svi
      {
        get { return this.mySvi; }
      }
    }
    #endregion

    /// <summary>
    /// Destructor
    /// </summary>
    /// <param name="disposing">Are we disposing?</param>
    protected virtual void Dispose(bool disposing)
    {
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
