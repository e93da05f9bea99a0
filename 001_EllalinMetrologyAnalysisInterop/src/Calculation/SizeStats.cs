/*
 * Computes size and centroid statistics for a shape, either from a labelled region (a
 * RegionIdMatrix2D plus its RegionInfo) or from an integer or double window. Every Calculate
 * passes native pointers to an overload of Module1.fvz and then checks the status read through
 * eji. The doThrow overloads go through CheckError; the others throw on any flagged status. The
 * width, height and centroid getters read straight from the native object with no managed copy.
 * InvertData and RemoveMinForWeightedCentroid are stored on that same object that Calculate uses.
 */
using System;
using System.Linq;

namespace Ellalin.Metrology.Analysis.Interop.Calculation
{
  /// <summary>
  /// Calculates the statistics of a region of interest
  /// </summary>
  public partial class SizeStats : IDisposable
  {
    /// <summary>
    /// The native calculation object
    /// </summary>
    private unsafe Core.Calculation.SizeStats* stats = null;

    /// <summary>
    /// Internal error checker
    /// </summary>
    /// <param name="doThrow">True to thrown an exception (for flow control)</param>
    private unsafe void CheckError(bool doThrow)
    {
      // Status handling shared by the doThrow overloads. A status flagged by dod always throws
      // when doThrow is true. When it is false, the call throws only if exq also flags the status;
      // otherwise dnt receives it and the method returns without error.
      if (Module1.dod(Module1.eji(this.stats)))
      {
        if (doThrow)
        {
          throw Module1.cuw(Module1.eji(this.stats));
        }
        else if (Module1.exq(Module1.eji(this.stats)))
        {
          throw Module1.cuw(Module1.eji(this.stats));
        }
        else
        {
          Module1.dnt(Module1.eji(this.stats));
          return;
        }
      }
    }

    #region Controls

    /// <summary>
    /// Invert the data for these calculations. Does not invert the base data.
    /// </summary>
    /// <remarks>Inversion happens after conversion to a common type.</remarks>
    public unsafe Boolean InvertData
    {
      // The flag is kept on the native object rather than in a managed field, so it persists
      // across Calculate calls until set again.
      get { return Module1.eiv(this.stats); }
      set { Module1.eiu(this.stats, value); }
    }
    #endregion

    #region Getters
    #region Size
    /// <summary>
    /// Average width of the shape across all calculated lines
    /// </summary>
    public unsafe double AvgWidth { get { return Module1.eiw(this.stats); } }
    /// <summary>
    /// Minimum width of the shape across all calculated lines
    /// </summary>
    public unsafe int MinWidth { get { return Module1.eix(this.stats); } }
    /// <summary>
    /// Maximum width of the shape across all calculated lines
    /// </summary>
    public unsafe int MaxWidth { get { return Module1.eiy(this.stats); } }

    /// <summary>
    /// Average height of the shape across all calculated columns
    /// </summary>
    public unsafe double AvgHeight { get { return Module1.eiz(this.stats); } }
    /// <summary>
    /// Minimum height of the shape across all calculated columns
    /// </summary>
    public unsafe int MinHeight { get { return Module1.eja(this.stats); } }
    /// <summary>
    /// Maximum height of the shape across all calculated columns
    /// </summary>
    public unsafe int MaxHeight { get { return Module1.ejb(this.stats); } }
    #endregion

    #region Centroid
    /// <summary>
    /// Horizontal centroid
    /// </summary>
    public unsafe double CentroidX { get { return Module1.ejc(this.stats); } }
    /// <summary>
    /// Vertical centroid
    /// </summary>
    public unsafe double CentroidY { get { return Module1.ejd(this.stats); } }

    /// <summary>
    /// Horizontal weighted centroid
    /// </summary>
    public unsafe double WeightedCentroidX { get { return Module1.eje(this.stats); } }
    /// <summary>
    /// Vertical weighted centroid
    /// </summary>
    public unsafe double WeightedCentroidY { get { return Module1.ejf(this.stats); } }

    /// <summary>
    /// data = max - data otherwise data = data - min" when weighting centroid
    /// </summary>
    public unsafe Boolean RemoveMinForWeightedCentroid
    {
      // Held on the native object like InvertData, so the choice persists across calls; per its
      // summary it matters when weighting the centroid.
      get { return Module1.ejg(this.stats); }
      set { Module1.ejh(this.stats, value); }
    }
    #endregion

    #endregion

    #region Execution
    #region Blob
    /// <summary>
    /// This runs our size calculation from a blob
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="info">Our region of interest data</param>
    /// <param name="doThrow">Do we want to throw if there is a warning</param>
    /// <remarks>Warnings do not throw</remarks>
    public unsafe void Calculate(RegionIdMatrix2D matrix, RegionInfo info, bool doThrow)
    {
      // Both internal pointers are fetched first and passed together to the three-argument fvz
      // overload, which is the only path that takes region info.
      Core.RegionIdMatrix2D* internalMatrix = matrix.GetInternalMat();
      Core.RegionInfo* internalInfo = info.GetInternalInfo();
      Module1.fvz(this.stats, internalMatrix, internalInfo);
      // Status handling goes through CheckError, so with doThrow false a status that exq does not
      // flag is passed to dnt instead of being thrown.
      this.CheckError(doThrow);
    }
    /// <summary>
    /// This runs our size calculation from a blob
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="info">Our region of interest data</param>
    public unsafe void Calculate(RegionIdMatrix2D matrix, RegionInfo info)
    {
      Core.RegionIdMatrix2D* internalMatrix = matrix.GetInternalMat();
      Core.RegionInfo* internalInfo = info.GetInternalInfo();
      Module1.fvz(this.stats, internalMatrix, internalInfo);
      // There is no flag here: any status that dod flags throws, the same as the window overloads
      // without doThrow.
      if (Module1.dod(Module1.eji(this.stats)))
      {
        throw Module1.cuw(Module1.eji(this.stats));
      }
    }
    #endregion

    #region Int32
    /// <summary>
    /// This runs our size calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="doThrow">Do we want to throw if there is a warning</param>
    /// <remarks>Warnings do not throw</remarks>
    public unsafe void Calculate(IntWindow2D matrix, bool doThrow)
    {
      // fvz is overloaded on the window type, so IntWindow2D and DoubleWindow2D reach different
      // native entry points while sharing the same status check.
      Module1.fvz(this.stats, matrix.GetInternalWin());
      this.CheckError(doThrow);
    }
    /// <summary>
    /// This runs our size calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void Calculate(IntWindow2D matrix)
    {
      Module1.fvz(this.stats, matrix.GetInternalWin());
      if (Module1.dod(Module1.eji(this.stats)))
      {
        throw Module1.cuw(Module1.eji(this.stats));
      }
    }
    #endregion

    #region Double
    /// <summary>
    /// This runs our size calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    /// <param name="doThrow">Do we want to throw if there is a warning</param>
    /// <remarks>Warnings do not throw</remarks>
    public unsafe void Calculate(DoubleWindow2D matrix, bool doThrow)
    {
      Module1.fvz(this.stats, matrix.GetInternalWin());
      this.CheckError(doThrow);
    }
    /// <summary>
    /// This runs our size calculation
    /// </summary>
    /// <param name="matrix">The data</param>
    public unsafe void Calculate(DoubleWindow2D matrix)
    {
      Module1.fvz(this.stats, matrix.GetInternalWin());
      if (Module1.dod(Module1.eji(this.stats)))
      {
        throw Module1.cuw(Module1.eji(this.stats));
      }
    }
    #endregion

    #endregion

    /// <summary>
    /// Converts the stats to a string for ease of debugging
    /// </summary>
    /// <returns>AvgWidth, MinWidth, MaxWidth, AvgHeight, MinHeight, MaxHeight, CentroidX, CentroidY, WeightedCentroidX, WeightedCentroidY</returns>
    public unsafe override string ToString()
    {
      // Reads the ten native getters in the documented order; each call goes to the native object,
      // so the string shows its current state.
      return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}", Module1.eiw(this.stats), Module1.eix(this.stats), Module1.eiy(this.stats), Module1.eiz(this.stats), Module1.eja(this.stats), Module1.ejb(this.stats), Module1.ejc(this.stats), Module1.ejd(this.stats), Module1.eje(this.stats), Module1.ejf(this.stats));
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      // Runs after Dispose(true) so the runtime will not also finalize this object.
      GC.SuppressFinalize(this);
    }
  }
}
