/*
 * Holds RampInfo entries and finds them by reference, by ramp specification or by the Guid of
 * their Ramp, each search returning the first match in list order. Entries carry a LastUsed time:
 * IndexOfOldestItem picks the least recently used entry and FirstEmptyIndex the first null slot.
 * The CopyTo overloads copy entries either into another RampInfoCollection or, as bare Ramp
 * objects, into a RampCollection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellalin.Metrology.Common.Collections;


namespace Ellalin.Metrology.Hardware.Ramping
{
    public class RampInfoCollection : CollectionBaseWithEvents
    {
        #region Constructors

        public RampInfoCollection()
        {
            // Empty.
        }

        /// <summary>
        /// Shares the source's RampInfo instances and fills InnerList directly, bypassing Add's
        /// null and duplicate checks.
        /// </summary>
        public RampInfoCollection(RampInfoCollection sourceCollection)
            : this()
        {
            foreach (RampInfo item in sourceCollection)
                this.InnerList.Add(item);
        }

        #endregion

        #region List Methods

        public int Add(RampInfo value)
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

        public void Remove(RampInfo value)
        {
            if (this.Contains(value))
            {
                this.List.Remove(value);
            }
        }

        public void Insert(int index, RampInfo value)
        {
            this.List.Insert(index, value);
        }

        public bool Contains(RampInfo value)
        {
            return this.List.Contains(value);
        }

        /// <summary>
        /// Matches with object.Equals, so a null specification matches an entry whose
        /// RampSpecification is null; otherwise the entry specification's own Equals decides.
        /// </summary>
        public bool Contains(IRampSpecification specification)
        {
            foreach (RampInfo info in this)
            {
                if (object.Equals(info.RampSpecification, specification))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Boxed Guids compare by value, so any equal Guid matches; each entry is reached through
        /// info.Ramp, which must not be null.
        /// </summary>
        public bool Contains(Guid rampId)
        {
            foreach (RampInfo info in this)
            {
                if (object.Equals(info.Ramp.RampId, rampId))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Typed indexer that hides the base one. The setter writes through List without Add's
        /// checks, so it can store null, which FirstEmptyIndex then reports as free.
        /// </summary>
        public new RampInfo this[int index]
        {
            get
            {
                return this.List[index] as RampInfo;
            }
            set
            {
                this.List[index] = value;
            }
        }

        #endregion

        #region RampInfo Methods

        /// <summary>
        /// Rejects a null specification; otherwise returns the first entry whose RampSpecification
        /// equals it, or null when none does.
        /// </summary>
        public RampInfo GetRampInfoBySpecification(IRampSpecification specification)
        {
            if (object.Equals(null, specification))
                throw new ArgumentNullException("specification");
            else if (this.Contains(specification))
                return this.List[this.IndexOf(specification)] as RampInfo;

            return null;
        }

        /// <summary>
        /// Returns the first entry whose Ramp.RampId equals rampId, or null when none does.
        /// </summary>
        public RampInfo GetRampInfoById(Guid rampId)
        {
            if (object.Equals(null, rampId))
                throw new ArgumentNullException("rampId");
            else if (this.Contains(rampId))
                return this.List[this.IndexOf(rampId)] as RampInfo;

            return null;
        }

        public int IndexOf(RampInfo value)
        {
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// Returns the index of the first entry whose RampSpecification equals specification, or
        /// -1.
        /// </summary>
        public int IndexOf(IRampSpecification specification)
        {
            if (this.Contains(specification))
            {
                foreach (RampInfo info in this)
                {
                    if (object.Equals(info.RampSpecification, specification))
                        return this.IndexOf(info);
                }
            }

            return -1;
        }

        public int IndexOf(Guid rampId)
        {
            if (this.Contains(rampId))
            {
                foreach (RampInfo info in this)
                {
                    if (object.Equals(info.Ramp.RampId, rampId))
                        return this.IndexOf(info);
                }
            }

            return -1;
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Index of the first null slot in InnerList, or Count when there is none: [A, null, B]
        /// gives 1 and [A, B] gives 2, the index an append would use.
        /// </summary>
        public int FirstEmptyIndex
        {
            get
            {
                int i = 0;

                for (; i < this.InnerList.Count; i++)
                {
                    if (object.Equals(null, this.InnerList[i]))
                        break;
                }

                return i;
            }
        }

        /// <summary>
        /// For storage cache replacement this identifies
        /// which of the managed ramps has been managed
        /// for the longest time.
        /// </summary>
        public int IndexOfOldestItem
        {
            // Keeps the entry with the smallest LastUsed, and the strict less-than means ties keep
            // the earlier entry: LastUsed values t2, t1, t1 with t1 earlier give index 1. An empty
            // collection gives -1.
            get
            {
                RampInfo oldestRamp = null;
                DateTime minimum = DateTime.MaxValue;
                foreach (RampInfo info in this.InnerList)
                {
                    if (oldestRamp == null || info.LastUsed < minimum)
                    {
                        oldestRamp = info;
                        minimum = info.LastUsed;
                    }
                }

                if (oldestRamp != null)
                    return this.IndexOf(oldestRamp);
                else
                    return -1;
            }
        }

        /// <summary>
        /// Inserts entries as one block in source order from index: destination [A, B], this [X, Y]
        /// and index 2 give [A, B, X, Y]. For a non-empty destination, index must be between 0 and
        /// its Count.
        /// </summary>
        public void CopyTo(RampInfoCollection destination, int index)
        {
            if (destination == null)
            {
                throw new System.ArgumentNullException("destination", "destination is null");
            }
            if ((index < 0) || 
                ((destination.Count != 0) && 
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

        /// <summary>
        /// Same placement as the other overload, but inserts each entry's Ramp rather than the
        /// RampInfo itself.
        /// </summary>
        public void CopyTo(RampCollection destination, int index)
        {
            if (destination == null)
            {
                throw new System.ArgumentNullException("destination", "destination is null");
            }
            if ((index < 0) || 
                ((destination.Count != 0) && 
                 (index > destination.Count)))
            {
                throw new System.ArgumentOutOfRangeException("index", 
                    index, " index is not a valid index in the source");
            }
            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i].Ramp);
            }
        }

        #endregion
    }
}
