/*
 * Keeps CalibrationGroup objects in a list where Add refuses null and duplicate elements. A group
 * can be found by the zoom position of its first calibration point. Every lookup walks the list in
 * order and returns the first match, so when two groups share a first-point position only the
 * earlier one is found.
 */
using System;
using System.Collections;

namespace Ellalin.Metrology.Hardware.ImageMagnification
{
	/// <summary>
	/// ZoomGroupCalibrationCollection
	/// </summary>
	public class ZoomGroupCalibrationCollection : Ellalin.Metrology.Common.Collections.CollectionBaseWithEvents
	{
		public ZoomGroupCalibrationCollection()
		{
		}

		/// <summary>
		/// Copies element references straight into InnerList, so Add's null and duplicate checks
		/// are skipped. A null source throws NullReferenceException when the loop starts.
		/// </summary>
		public ZoomGroupCalibrationCollection(ZoomGroupCalibrationCollection sourceCollection) : this()
		{
			foreach (CalibrationGroup g in sourceCollection)
			{
				InnerList.Add(g);
			}
		}

		#region Standard CollectionBase methods

		/// <summary>
		/// Returns the new element's index. Throws ArgumentNullException for null, and
		/// ArgumentException when List.Contains already finds an equal element.
		/// </summary>
		public int Add(CalibrationGroup value)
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
		/// Removing an element that is not present does nothing and does not throw.
		/// </summary>
		public void Remove(CalibrationGroup value)
		{
			if (Contains(value))
			{
				List.Remove(value);
			}
		}

		/// <summary>
		/// Unlike Add, this does not check for null or duplicates.
		/// </summary>
		public void Insert(int index, CalibrationGroup value)
		{
			List.Insert(index, value);
		}

		public bool Contains(CalibrationGroup value)
		{
			return List.Contains(value);
		}

		public bool Contains(ZoomPosition position)
		{
			foreach (CalibrationGroup g in this)
			{
				// A group with no points never matches. The zoom position is compared with ==.
				if (g.Points.Count > 0 && g.Points[0].ZoomPosition == position)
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

		/// <summary>
		/// Returns the index of the first matching group, or -1 when no group's first point has
		/// that position.
		/// </summary>
		public int IndexOf(ZoomPosition position)
		{
			foreach (CalibrationGroup g in this)
			{
				if (g.Points.Count > 0 && g.Points[0].ZoomPosition == position)
				{
					return IndexOf(g);
				}
			}
			return -1;
		}

		public CalibrationGroup GetGroupByZoomPosition(ZoomPosition position)
		{
			foreach (CalibrationGroup g in this)
			{
				if (g.Points.Count > 0 && g.Points[0].ZoomPosition == position)
				{
					return g;
				}
			}

			return null;
		}

		/// <summary>
		/// Goes through destination.Add, so a null element or one the destination already holds
		/// throws partway through.
		/// </summary>
		public void CopyTo(ZoomGroupCalibrationCollection destination)
		{
			if(object.Equals(null, destination))
			{
				throw new ArgumentNullException("destination");
			}

			foreach (CalibrationGroup g in List)
			{
				destination.Add(g);
			}
		}

		/// <summary>
		/// Inserts this collection's elements in order starting at index. For example, two elements
		/// copied into a three-element destination at index 1 land at positions 1 and 2, and the
		/// old entries from position 1 move back. An index equal to destination.Count appends.
		/// </summary>
		public void CopyTo(ZoomGroupCalibrationCollection destination, int index)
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
		/// ZoomGroupCalibrationCollection indexer property.
		/// </summary>
		public CalibrationGroup this[int index]
		{
			get
			{
				// The as cast gives null for an entry that is not a CalibrationGroup.
				return List[index] as CalibrationGroup;
			}
		}
		#endregion
	}
}
