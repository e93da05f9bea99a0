using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Ellalin.Metrology.Motion.Interfaces;

namespace Ellalin.Metrology.Motion {
  /// <summary>
  /// Provides a read-only collection of axes.
  /// </summary>
  /// <NameSpace>Ellalin.Metrology.Motion</NameSpace>
  /// <Project>Ellalin.Metrology.Motion</Project>
  public class ReadOnlyAxisCollection : ReadOnlyCollection<IAxis> {

    #region Constructors/Destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReadOnlyAxisCollection"/> class.
    /// </summary>
    /// <remarks>
    /// This constructor is explicit in its requirements so that it cannot be
    /// used to inappropriately assign a ReadAxes collection to WritableAxes.
    /// </remarks>
    /// <Param name="collection">
    /// The <see cref="IList{IAxis}"/> containing the axes to include.
    /// </Param>
    public ReadOnlyAxisCollection(IList<IAxis> collection) : base(collection) { }

    #endregion

    #region Indexers

    /// <summary>
    /// Returns the axis that has the specified label.
    /// </summary>
    /// <Param name="axisLabel">
    /// The axis label.
    /// </Param>
    /// <Returns>
    /// The axis that has the specified label.
    /// </Returns>
    /// <DocCloneSource>Axes.IReadAxes</DocCloneSource>
    public IAxis this[string axisLabel] {
      get {
        foreach (IAxis axis in Items) {
          if (axis.Label == axisLabel) {
            return axis;
          }
        }
        throw new ArgumentException(MotionResources.GetString("Ellalin.Metrology.Motion.Strings", "Motion.IAxisNotInCollection"), "axisLabel");
      }
    }

    #endregion
  }
}
