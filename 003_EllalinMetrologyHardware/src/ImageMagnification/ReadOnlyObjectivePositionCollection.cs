using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    /// <summary>
    /// A read only collection of Objective position.
    /// </summary>
    public class ReadOnlyObjectivePositionCollection : ReadOnlyCollection<ObjectivePosition>
    {
        /// <summary>
        /// Constructs an objective position collection
        /// </summary>
        /// <param name="collection">The internal objective position list.</param>
        public ReadOnlyObjectivePositionCollection(List<ObjectivePosition> collection)
            : base(collection)
        {
        }


        /// <summary>
        /// Gets an objective position by position Id.
        /// </summary>
        /// <param name="positionId">The position id.</param>
        /// <returns>Returns the objective position or null if not found.</returns>
        public ObjectivePosition GetObjectivePositionById(string positionId)
        {
            // Do a linear sequential search...
            foreach (ObjectivePosition position in this)
            {
                if (String.Compare(positionId, position.PositionId, true) == 0)
                    return position;
            }

            return null;
        }

        /// <summary>
        /// Gets the index for the objective position specified by id.
        /// </summary>
        /// <param name="id">The objective position id.</param>
        /// <returns>The index the specified id.  Returns -1 if not found.</returns>
        public int IndexOf(string id)
        {
            for (int i = 0; i < Count; ++i)
            {
                if (String.Compare(this[i].PositionId, id, true) == 0)
                    return i;
            }

            return -1;
        }
    }
}
