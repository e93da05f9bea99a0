/*
 * Holds ramps in an ordered list, with lookups by instance and by RampId. Add rejects null and
 * instances already present, while Insert and the copy constructor skip these checks, so
 * uniqueness holds only for items added through Add. Lookups by Guid scan the list linearly.
 */
using System;

using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.Ramping
{
	/// <summary>
	/// A collection of Ramps
	/// </summary>
	public class RampCollection : CollectionBaseWithEvents
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RampCollection()
			: base()
		{
		}

		/// <summary>
		/// Invokes copy constructor
		/// </summary>
		/// <param name="sourceCollection">The RampCollection to be copied.</param>
		public RampCollection(RampCollection sourceCollection) : this()
		{
			// Goes through InnerList, so Add's null and duplicate checks are skipped and the copy
			// holds the same ramp instances.
			foreach (IRamp ramp in sourceCollection)
			{
				this.InnerList.Add(ramp);
			}
		}

		/// <summary>
		/// Add method for <see cref="IRamp"/>.
		/// </summary>
		/// <param name="value">Element to add to the collection.</param>
		/// <returns>The index where the object was added.</returns>
		public int Add(IRamp value)
		{
			if (object.Equals(null, value))
			{
				throw new ArgumentNullException("value");
			}

            // Duplicates are found by List.Contains, which compares with Equals, so two ramps that
            // are equal by Equals cannot both be added.
            if (Contains(value))
            {
                throw new ArgumentException("Collection already contains the element.", "value");
            }

            return List.Add(value);
		}

		/// <summary>
		/// Removes the Ramp parameter from the collection if it is contained.
		/// </summary>
		/// <param name="value">The Ramp to remove from the collection.</param>
		public void Remove(IRamp value)
		{
            // A ramp that is not in the collection is ignored; no error is raised.
            if (Contains(value))
            {
                List.Remove(value);
            }
		}

		/// <summary>
		/// Inserts an Ramp at the index.
		/// </summary>
		public void Insert(int index, IRamp value)
		{
			// Unlike Add, it performs no null or duplicate check.
			List.Insert(index, value);
		}

		/// <summary>
		/// Determines if the collection contains the Ramp parameter.
		/// </summary>
		/// <param name="value">The ramp that will be tested against members of the collection.</param>
		public bool Contains(IRamp value)
		{
			return List.Contains(value);
		}

        /// <summary>
        /// Determines if the collection contains the ramp parameter.
        /// </summary>
        /// <param name="rampId">The unique identification of the ramp to find.</param>
        public bool Contains(Guid rampId)
        {
            // Linear scan comparing RampId; an empty collection returns false.
            foreach (IRamp ramp in this)
            {
                if (ramp.RampId.Equals(rampId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a ramp from the collection if it exists.
        /// </summary>
        public IRamp GetRampById(Guid rampId)
        {
            if (rampId.Equals(null))
            {
                throw new ArgumentNullException("rampId");
            }
            // Returns null when no ramp has the id.
            if (Contains(rampId))
            {
                return List[IndexOf(rampId)] as IRamp;
            }
            return null;
        }

		/// <summary>
		/// Gets the index of the value in the collection.
		/// </summary>
		/// <param name="value">Element to get the index of in the collection.</param>
		public int IndexOf(IRamp value)
		{
			return List.IndexOf(value);
        }

        /// <summary>
        /// Gets the index of the ramp with the identification in the collection.
        /// </summary>
        /// <param name="rampId">The unique identification of the ramp to find.</param>
        public int IndexOf(Guid rampId)
        {
            // Scans once to test for the id and again to find it; if several ramps share the id,
            // the first one is used.
            if (Contains(rampId))
            {
                foreach (IRamp ramp in this)
                {
                    if (ramp.RampId.Equals(rampId))
                    {
                        return IndexOf(ramp);
                    }
                }
            }
            return -1;
        }

		/// <summary>
		/// Copies the list up to destination with the index of the destination is defined by index.
		/// </summary>
        public void CopyTo(RampCollection destination, int index)
		{
			if (destination == null)
			{
				throw new ArgumentNullException("destination", "destination is null");
			}

			// The start index must be a position in the destination or its end. Example: a
			// destination with 3 items accepts 0 to 3, and index 1 inserts this collection's items
			// at 1, 2 and onward, pushing existing items back; index 3 appends them at the end.
			if (index < 0 || (destination.Count != 0 && index > destination.Count))
			{
				throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
			}

			for (int i = 0; i < this.Count; i++)
			{
				destination.Insert(index + i, this[i]);
			}
		}

		/// <summary>
		/// Sorts the values of the collection.
		/// </summary>
		public void Sort()
		{
			// ArrayList.Sort compares elements through IComparable; a ramp that does not implement
			// it causes an InvalidOperationException.
			this.InnerList.Sort();
		}

        /// <summary>
        /// Read-only; an element that is not an IRamp reads as null.
        /// </summary>
        public IRamp this[int index]
        {
            get
            {
                return List[index] as IRamp;
            }
        }
	}
}
