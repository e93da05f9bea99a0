/*
 * Holds TrcGroup objects and finds them by objective position, where a group's position is the
 * ObjectivePosition of its first point. Add, Remove, Insert, Contains(TrcGroup) and the indexer go
 * through the base List, while the copy constructor fills InnerList directly. Each position search
 * walks the groups in list order, skips groups whose Points is empty and stops at the first match,
 * so when two groups start at the same position only the earlier one is ever found.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class ObjectiveGroupTrcCollection : CollectionBaseWithEvents
    {
        #region Constructors

        public ObjectiveGroupTrcCollection()
        {
            // Empty.
        }

        /// <summary>
        /// Both collections share the same TrcGroup instances afterwards. Items go into InnerList
        /// directly, so Add's null and duplicate checks are not applied.
        /// </summary>
        public ObjectiveGroupTrcCollection(ObjectiveGroupTrcCollection sourceCollection)
            : this()
        {
            foreach (TrcGroup item in sourceCollection)
                this.InnerList.Add(item);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rejects null and any group List.Contains already finds, and returns the index at which
        /// the group was appended.
        /// </summary>
        public int Add(TrcGroup value)
        {
            if (object.Equals(null, value))
                throw new ArgumentNullException("value");
            else
            {
                if (this.Contains(value))
                    throw new ArgumentException("Collection already contains the element.", "value");

                int index = this.List.Add(value);

                return index;
            }
        }

        public void Remove(TrcGroup value)
        {
            if (this.Contains(value))
            {
                this.List.Remove(value);
            }
        }

        public void Insert(int index, TrcGroup value)
        {
            this.List.Insert(index, value);
        }

        public bool Contains(TrcGroup value)
        {
            return this.List.Contains(value);
        }

        public bool Contains(ObjectivePosition position)
        {
            foreach (TrcGroup group in this)
            {
                if (group.Points.Count > 0)
                {
                    if (group.Points[0].ObjectivePosition == position)
                        return true;
                }
            }

            return false;
        }

        public int IndexOf(TrcGroup value)
        {
            return this.List.IndexOf(value);
        }

        public int IndexOf(ObjectivePosition position)
        {
            foreach (TrcGroup group in this)
            {
                if (group.Points.Count > 0)
                {
                    if (group.Points[0].ObjectivePosition == position)
                        return this.IndexOf(group);
                }
            }

            return -1;
        }

        public TrcGroup GetGroupByObjectivePosition(ObjectivePosition position)
        {
            foreach (TrcGroup group in this)
            {
                if (group.Points.Count > 0)
                {
                    if (group.Points[0].ObjectivePosition == position)
                        return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares the first point's PositionId ignoring case, so "obj1" finds a group whose
        /// position id is "OBJ1".
        /// </summary>
        public TrcGroup GetGroupByObjectivePositionId(string positionId)
        {
            foreach (TrcGroup group in this)
            {
                if (group.Points.Count > 0)
                {
                    if (string.Compare(group.Points[0].ObjectivePosition.PositionId, positionId, true) == 0)
                        return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Appends through destination.Add, so a group already in destination throws
        /// ArgumentException and leaves the groups copied before it in place.
        /// </summary>
        public void CopyTo(ObjectiveGroupTrcCollection destination)
        {
            if (object.Equals(null, destination))
                throw new ArgumentNullException("destination");

            foreach (TrcGroup o in this.List)
                destination.Add(o);
        }

        /// <summary>
        /// Inserts the groups as one block in source order starting at index: destination [A, B],
        /// this [X, Y] and index 1 give [A, X, Y, B]. For a non-empty destination, index must lie
        /// between 0 and destination.Count.
        /// </summary>
        public void CopyTo(ObjectiveGroupTrcCollection destination, int index)
        {
            if (destination == null)
            {
                throw new System.ArgumentNullException("destination", "destination is null");
            }
            if ((index < 0) || ((destination.Count != 0) &&
                (index > destination.Count)))
            {
                throw new System.ArgumentOutOfRangeException("index",
                    index, " index is not a valid index in the source");
            }
            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i]);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only; an element that is not a TrcGroup comes back as null through the as cast.
        /// </summary>
        public TrcGroup this[int index]
        {
            get
            {
                return this.List[index] as TrcGroup;
            }
        }

        #endregion
    }
}
