/*
 * Keeps TrcGroup objects in a list where Add refuses null and duplicates. A group can be found by
 * the zoom position of its first point, and the first match in list order wins. The collection
 * also offers a typed enumerator over InnerList, which the lookup loops use. Groups move to and
 * from an ObjectiveGroupTrcCollection through the copy constructor and the CopyTo overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	/// <summary>
	/// ZoomGroupTrcCollection
	/// </summary>
	public class ZoomGroupTrcCollection : Ellalin.Metrology.Common.Collections.CollectionBaseWithEvents, IEnumerable<TrcGroup>
	{
		public ZoomGroupTrcCollection()
		{
		}

		/// <summary>
		/// Copies references from the source into InnerList without Add's null and duplicate
		/// checks.
		/// </summary>
		public ZoomGroupTrcCollection(ObjectiveGroupTrcCollection sourceCollection) : this()
		{
			foreach (TrcGroup g in sourceCollection)
			{
				InnerList.Add(g);
			}
		}

		#region Standard CollectionBase methods

		public int Add(TrcGroup value)
		{
			if (object.Equals(null, value))
			{
				throw new ArgumentNullException("value");
			}

			if (Contains(value))
			{
				throw new ArgumentException("Collection already contains the element.", "value");
			}

			return List.Add(value);
		}

		/// <summary>
		/// Removing an absent element does nothing.
		/// </summary>
		public void Remove(TrcGroup value)
		{
			if (Contains(value))
			{
				List.Remove(value);
			}
		}

		/// <summary>
		/// Does not check for null or duplicates.
		/// </summary>
		public void Insert(int index, TrcGroup value)
		{
			List.Insert(index, value);
		}

		public bool Contains(TrcGroup value)
		{
			return List.Contains(value);
		}

		public bool Contains(ZoomPosition position)
		{
			foreach (TrcGroup g in this)
			{
				// Groups with no points are skipped, and the first point's ZoomPosition is
				// compared with ==.
				if (g.Points.Count > 0 && g.Points[0].ZoomPosition == position)
				{
					return true;
				}
			}
			return false;
		}

		public int IndexOf(TrcGroup value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Returns -1 when no group matches.
		/// </summary>
		public int IndexOf(ZoomPosition position)
		{
			foreach (TrcGroup g in this)
			{
				if (g.Points.Count > 0 && g.Points[0].ZoomPosition == position)
				{
					return IndexOf(g);
				}
			}
			return -1;
		}

		public TrcGroup GetGroupByZoomPosition(ZoomPosition position)
		{
			foreach (TrcGroup g in this)
			{
				if (g.Points.Count > 0 && g.Points[0].ZoomPosition == position)
				{
					return g;
				}
			}

			return null;
		}

        /// <summary>
        /// Each element goes through the destination's own Add, so any rule that Add enforces can
        /// throw partway through.
        /// </summary>
        public void CopyTo(ObjectiveGroupTrcCollection destination)
		{
			if(object.Equals(null, destination))
			{
				throw new ArgumentNullException("destination");
			}

			foreach (TrcGroup g in List)
			{
				destination.Add(g);
			}
		}

		/// <summary>
		/// Inserts the elements in order from index onward. For example, index 0 with three
		/// elements puts them at 0, 1 and 2, ahead of the existing entries.
		/// </summary>
		public void CopyTo(ObjectiveGroupTrcCollection destination, int index)
		{
			if (destination == null)
			{
				throw new ArgumentNullException("destination", "destination is null");
			}
			if (index < 0 || (destination.Count != 0 && index > destination.Count))
			{
				throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
			}

			for (int i = 0; i < Count; i++)
			{
				destination.Insert(index + i, this[i]);
			}
		}

		/// <summary>
		/// ZoomGroupTrcCollection indexer property.
		/// </summary>
		public TrcGroup this[int index]
		{
			get
			{
				return List[index] as TrcGroup;
			}
		}

		#endregion


		#region IEnumerable Members

		/// <summary>
		/// The iterator is lazy and casts each InnerList entry to TrcGroup. An entry of another
		/// type throws InvalidCastException when the loop reaches it.
		/// </summary>
		public IEnumerator<TrcGroup> GetEnumerator()
		{
			foreach (TrcGroup group in InnerList)
			{
				yield return group;
			}
		}

		#endregion
	}
}
