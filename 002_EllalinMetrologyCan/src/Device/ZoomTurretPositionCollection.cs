using System;

using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Can.Device
{
    public class ZoomTurretPositionCollection : CollectionWithEvents<ZoomTurretPosition>
    {
        #region Construction

        public ZoomTurretPositionCollection() : base()
        {
        }

        public ZoomTurretPositionCollection(ZoomTurretPositionCollection sourceCollection)
            : this()
        {
            foreach (ZoomTurretPosition tp in sourceCollection)
            {
                Add(tp);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true if the Collection contains a Tube Position with the
        /// specified tubeId, otherwise false.
        /// </summary>
        /// <param name="tubeId"></param>
        /// <returns></returns>
        public bool Contains(int tubeId)
        {
            foreach (ZoomTurretPosition position in this)
            {
                if (position.TubeId.Equals(tubeId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the TubePosition with the specified tubeId if a match is
        /// found, otherwise this function returns null.
        /// </summary>
        /// <param name="tubeId"></param>
        /// <returns></returns>
        public ZoomTurretPosition GetModeById(int tubeId)
        {
            foreach (ZoomTurretPosition position in this)
            {
                if (position.TubeId.Equals(tubeId))
                {
                    return position;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the index in the Collection for the ZoomWheel screw position with
        /// the specified tubeId, if found, otherwise returns -1.
        /// </summary>
        /// <param name="tubeId"></param>
        /// <returns></returns>
        public int IndexOf(int tubeId)
        {
            foreach (ZoomTurretPosition position in this)
            {
                if (position.TubeId.Equals(tubeId))
                {
                    return IndexOf(position);
                }
            }
            return -1;
        }

        /// <summary>
        /// Copies the contents of this collection into the destination
        /// Collection.
        /// </summary>
        /// <param name="destination">Collection which will receive copied elements.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void CopyTo(ZoomTurretPositionCollection destination)
        {
            if (Object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }
            foreach (ZoomTurretPosition item in this)
            {
                destination.Add(item);
            }
        }

        /// <summary>
        /// Copies the contents of this collection into the destination
        /// Collection.
        /// </summary>
        /// <param name="destination">Collection to receive the copied elements.</param>
        /// <param name="index">Index in the destination where this collection's 
        /// elements will be inserted.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void CopyTo(ZoomTurretPositionCollection destination, int index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "Destination is null.");
            }
            if (index < 0 || (destination.Count != 0 && index > destination.Count))
            {
                throw new ArgumentOutOfRangeException("index", index, " Index is not "
                    + "a valid index in the source");
            }
            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i]);
            }
        }

        #endregion

        #region Private Methods

        protected override void InsertItem(int index, ZoomTurretPosition item)
        {
            if (Object.Equals(null, item))
            {
                throw new ArgumentNullException("item");
            }
            if (this.Contains(item))
            {
                throw new ArgumentException("Collection already contains the element.", "item");
            }
            base.InsertItem(index, item);
        }

        #endregion
    }
}
