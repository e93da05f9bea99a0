using System;
using System.Collections.Generic;

namespace Ellalin.Metrology.Hardware.Automation
{
    /// <summary>
    /// Read-only list of the filter positions of a filter controller.
    /// </summary>
    public class ReadOnlyFilterPositionCollection : System.Collections.ObjectModel.ReadOnlyCollection<FilterPosition>
    {
        public ReadOnlyFilterPositionCollection(List<FilterPosition> collection) : base(collection)
        {
        }

        public int IndexOf(string id)
        {
            for (int i = 0; i < Count; i++)
            {
                // allow for case-insensitive comparison
                if (String.Compare(this[i].PositionId, id, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
