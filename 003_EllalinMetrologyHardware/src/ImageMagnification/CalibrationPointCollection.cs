/*
 * Keeps an ordered list of calibration points and looks them up by objective and zoom position.
 * Add rejects null and duplicate points; the copy constructor and Insert skip those checks. The
 * two CopyTo overloads write this collection's points into another collection, through that
 * collection's Add or Insert.
 */
using System;
using System.Collections.Generic;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
    public class CalibrationPointCollection : CollectionBaseWithEvents, IEnumerable<CalibrationPoint>
    {
        public CalibrationPointCollection()
            : base()
        {
        }

        /// <summary>
        /// Shallow copy version of the c-tor
        /// </summary>
        public CalibrationPointCollection(CalibrationPointCollection sourceCollection)
            : this()
        {
            // The source's entries are put straight into InnerList, not through Add, so no null or
            // duplicate check is made.
            foreach (CalibrationPoint d in sourceCollection)
            {
                InnerList.Add(d);
            }
        }

        public int Add(CalibrationPoint value)
        {
            if (object.Equals(null, value))
            {
                throw new ArgumentNullException("value");
            }

            // The duplicate test uses Contains, so it applies whatever equality List.Contains
            // uses.
            if (Contains(value))
            {
                throw new ArgumentException("Collection already contains the element.", "value");
            }

            return List.Add(value);
        }

        public void Remove(CalibrationPoint value)
        {
            // A value that is not in the list is ignored instead of passed on to List.Remove.
            if (Contains(value))
            {
                List.Remove(value);
            }
        }

        public void Insert(int index, CalibrationPoint value)
        {
            // Unlike Add, no null or duplicate check is made here.
            List.Insert(index, value);
        }

        public Boolean Contains(CalibrationPoint value)
        {
            return List.Contains(value);
        }

        public int IndexOf(CalibrationPoint value)
        {
            return List.IndexOf(value);
        }

        public CalibrationPoint GetPointByObjectiveZoomPosition(ObjectivePosition objectivePosition, ZoomPosition zoomPosition)
        {
            foreach (CalibrationPoint r in this)
            {
                // Matching is by reference, not by value; the first point in list order wins, and
                // null is returned if none match.
                if (ReferenceEquals(r.ObjectivePosition, objectivePosition) && ReferenceEquals(r.ZoomPosition, zoomPosition))
                {
                    return r;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds every element of the collection to the end of the target collection
        /// </summary>
        public void CopyTo(CalibrationPointCollection destination)
        {
            if (object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }
            foreach (CalibrationPoint p in List)
            {
                // Each point goes through the destination's Add, so a point already there throws
                // partway through, leaving the earlier points added.
                destination.Add(p);
            }
        }

        /// <summary>
        /// Copies the entire collection to the target collection starting at index you supply, shifting everything inbetween    
        /// </summary>
        public void CopyTo(CalibrationPointCollection destination, int index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }
            // An empty destination accepts any non-negative index here.
            if ((index < 0) || ((destination.Count != 0) && (index > destination.Count)))
            {
                throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
            }
            for (int i = 0; i < Count; i++)
            {
                // Inserting at index + i keeps the source order: source [A,B] into [X,Y] at index
                // 1 gives [X,A,B,Y].
                destination.Insert(index + i, this[i]);
            }
        }


        public CalibrationPoint this[Int32 index]
        {
            // The as cast yields null for an entry that is not a CalibrationPoint.
            get { return List[index] as CalibrationPoint; }
        }

        #region IEnumerable<CalibrationPoint> Members

        public new IEnumerator<CalibrationPoint> GetEnumerator()
        {
            // Reads InnerList lazily, one point at a time.
            foreach (CalibrationPoint point in InnerList)
            {
                yield return point;
            }
        }

        #endregion

    }
}
