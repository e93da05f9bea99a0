namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ellalin.Metrology.Common;

    /// <summary>
    /// Represents an read-only collection of zoom positions.
    /// </summary>
    public class ReadOnlyZoomPositionCollection : ReadOnlyCollection<ZoomPosition>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyZoomPositionCollection"/> class that is a read-only wrapper 
        /// around the specified list.
        /// </summary>
        /// <param name="collection">The list to wrap.</param>
        public ReadOnlyZoomPositionCollection(List<ZoomPosition> collection)
            : base(collection)
        {

        }

        /// <summary>
        /// Gets the zoom position by ID.
        /// </summary>
        /// <param name="positionId">The position id.</param>
        /// <returns>the first position found by the id</returns>
        public ZoomPosition GetZoomPositionById(string positionId)
        {
            foreach (ZoomPosition p in this)
            {
                if (string.Compare(positionId, p.PositionId, true) == 0)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first zoom position whose nominal magnification equals the given one
        /// within a tolerance of 0.01, or null if there is none.
        /// </summary>
        /// <param name="magnification">
        /// The target magnification to find.
        /// </param>
        /// <returns>
        /// A zoom position object that matches the given nominal magnification.
        /// </returns>
        public ZoomPosition GetZoomPositionByNominalMagnification(double magnification)
        {
            foreach (ZoomPosition p in this)
            {
                if (NumberComparer.ValueEquals(magnification, p.NominalMagnification, 0.01))
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Index lookup function.
        /// </summary>
        /// <param name="id">
        /// The ID of the zoom position.
        /// </param>
        /// <returns>
        /// The index of the item with the given ID, or -1 if not found.
        /// </returns>
        public int IndexOf(string id)
        {
            for (int i = 0; i < Count; ++i)
            {
                if (string.Compare(this[i].PositionId, id, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
