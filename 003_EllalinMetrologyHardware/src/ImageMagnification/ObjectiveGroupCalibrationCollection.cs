/*
 * Holds calibration groups and finds them by the objective position recorded on each group's first
 * point. Add refuses null and already-present groups, while the copy constructor and Insert put
 * groups in without those checks. Every position lookup walks the groups in order through the
 * typed enumerator and skips groups that have no points. The two CopyTo methods push this
 * collection's groups into another collection, either appended through Add or inserted from a
 * given index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ellalin.Can;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{ 
    ///<summary>
    /// A collection the represents a single group of calibration points.
    ///</summary>
    public class ObjectiveGroupCalibrationCollection : CollectionBaseWithEvents, IEnumerable<CalibrationGroup>
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="ObjectiveGroupCalibrationCollection"/>.
        ///</summary>
        public ObjectiveGroupCalibrationCollection()
        {
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="ObjectiveGroupCalibrationCollection"/> with
        /// the calibration collection to copy.
        ///</summary>
        public ObjectiveGroupCalibrationCollection(ObjectiveGroupCalibrationCollection sourceCollection) : this()
        {
            // Groups go straight into InnerList, so Add's null and duplicate checks are not
            // applied here; the copy shares the same CalibrationGroup objects rather than cloning
            // them.
            foreach (CalibrationGroup calibrationGroup in sourceCollection )
            {
                this.InnerList.Add(calibrationGroup);
            }
        }

        public int Add(CalibrationGroup value)
        {
            // Throws ArgumentNullException for null and ArgumentException if this group is already
            // present, so a group appears at most once through this path; returns the index where
            // it was added.
            if (null == value)
                throw new ArgumentNullException("value");
            
            if (this.Contains(value))
                throw new ArgumentException("Collection already contains the element.", "value");

            return List.Add(value);
        }

        public void Remove(CalibrationGroup value)
        {
            // Removing a group that is not present does nothing and raises no error.
            if (this.Contains(value))
                List.Remove(value);
        }

        public void Insert(int index, CalibrationGroup value)
        {
            // Unlike Add, no null or duplicate check is made here.
            List.Insert(index, value);
        }

        public bool Contains(CalibrationGroup value)
        {
            return List.Contains(value); ;
        }

        public bool Contains(ObjectivePosition position)
        {
            foreach (CalibrationGroup calibrationGroup in this)
            {
                // A group is identified only by its first point's ObjectivePosition, so groups
                // with no points never match.
                if (
                    calibrationGroup.Points.Count > 0 &&
                    calibrationGroup.Points[0].ObjectivePosition == position
                    )
                {
                    return true;
                }
            }

            return false;
        }

        public int IndexOf(CalibrationGroup value)
        {
            return List.IndexOf(value);
        }

        public int IndexOf(ObjectivePosition position)
        {
            foreach (CalibrationGroup calibrationGroup in this)
            {
                if (
                    calibrationGroup.Points.Count > 0 &&
                    calibrationGroup.Points[0].ObjectivePosition == position
                    )
                {
                    // The match is turned into an index through IndexOf(CalibrationGroup), which
                    // gives the first place that group is stored.
                    return this.IndexOf(calibrationGroup);
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the group that has the specified objective position.
        /// </summary>
        public CalibrationGroup GetGroupByObjectivePosition(ObjectivePosition position)
        {
            foreach (CalibrationGroup calibrationGroup in this)
            {
                if (
                    calibrationGroup.Points.Count > 0 &&
                    calibrationGroup.Points[0].ObjectivePosition == position
                    )
                {
                    return calibrationGroup;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the group that has the specified objective position.
        /// </summary>
        public CalibrationGroup GetGroupByObjectivePositionId(string positionId)
        {
            foreach (CalibrationGroup calibrationGroup in this)
            {
                // PositionId is compared ignoring case, so "Obj1" and "OBJ1" select the same
                // group; null is returned when none match.
                if (
                    calibrationGroup.Points.Count > 0 &&
                    String.Compare(calibrationGroup.Points[0].ObjectivePosition.PositionId, positionId, true) == 0
                    )
                {
                    return calibrationGroup;
                }
            }

            return null;
        }

        ///<summary>
        /// Copies the entire calibration collection to the specified destination.
        ///</summary>
        public void CopyTo(ObjectiveGroupCalibrationCollection destination)
        {
            if (null == destination)
                throw new ArgumentNullException("destination");

            foreach (CalibrationGroup value in List)
            {
                // Each group goes through destination.Add, so a group already in destination
                // raises ArgumentException partway and leaves the groups copied before it in
                // place.
                destination.Add(value);
            }
        }

        ///<summary>
        /// Copies the calibration collection elements to an existing Calibration Collection, 
        /// starting at a particular Array index.
        ///</summary>
        public void CopyTo(ObjectiveGroupCalibrationCollection destination, int index)
        {
            // Check destination validity
            if (destination == null)
            {
                throw (new ArgumentNullException("destination", "destination is null"));
            }
            // index must not be negative and, when destination has items, may not exceed its
            // Count, so appending at the end is allowed; with 3 items in destination and index 1,
            // two source groups land at 1 and 2 and the old items from position 1 onward move to 3
            // and 4.
            if (index < 0 || (destination.Count > 0 && index > destination.Count))
            {
                throw (new ArgumentOutOfRangeException("index", index,
                                                       " index is not a valid index in the source"));
            }

            // Copy source items to the destination
            for (int i = 0; i < this.Count; i++)
            {
                // Copy the item
                destination.Insert((index + i), this[i]);
            }
        }

        public CalibrationGroup this[int index]
        {
            // Returns null rather than throwing if the stored element is not a CalibrationGroup.
            get { return List[index] as CalibrationGroup; }
        }

        public IEnumerator<CalibrationGroup> GetEnumerator()
        {
            // The foreach casts each stored element to CalibrationGroup, so an element of another
            // type throws InvalidCastException here instead of being skipped.
            foreach (CalibrationGroup group in this.InnerList)
            {
                yield return group;
            }
        }
    }
}
