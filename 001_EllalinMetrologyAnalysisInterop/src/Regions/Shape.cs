/*
 * Serves as the base for region shapes. It keeps a group id, a rotation, a fill flag and a list of
 * region names, and it leaves the actual geometry to derived classes through protected virtual
 * hooks. Scale checks the percentage before calling PerformScale, and Offset hands its distances
 * straight to ApplyOffset. Equality accepts only objects of the same runtime type. Disposal clears
 * the name list and drops it, so ROIs returns null afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellalin.Metrology.Analysis.Interop.Regions
{
	/// <summary>
	/// Shape is the base class for all shape definitions that can be used to form ROIs.
	/// </summary>
	[Serializable]
	public partial class Shape : IDisposable
	{
		private string groupGuid;

		private double rotation;

		/// <summary>
		/// Starts as true, so a new shape counts as filled until Filled is set to false.
		/// </summary>
		private bool filled = true;

		private StringCollection rois;

		/// <summary>
		/// group guid id
		/// </summary>
	
			public string GroupGuid
			{
				get
				{
					return groupGuid;
				}
				set
				{
					groupGuid = value;
				}
			}
	

		/// <summary>Rotation is the rotational spec line degree.</summary>
	
			public double Rotation
			{
				get
				{
					return rotation;
				}
				set
				{
					rotation = value;
				}
			}
		

		/// <summary>
		/// Filled determines if the shape is filled or not.
		/// </summary>
	
			public bool Filled
			{
				// U1 marshals the bool as a single byte for interop callers.
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					return filled;
				}
				[param: MarshalAs(UnmanagedType.U1)]
				set
				{
					filled = value;
				}
			}
	

		/// <summary>
		/// List of all rois that contructs the shape.
		/// </summary>
	
		public StringCollection ROIs
		{
			get
			{
				return rois;
			}
		}

		/// <summary>
		/// Shape constructor.
		/// </summary>
		public Shape()
		{
			// The list is created here, so ROIs is non-null from construction until Dispose.
			rois = new StringCollection(20);
		}

		/// <summary>
		/// Scale will scale the shape by a percentage of its size.
		/// Percent should be a value between 0 (% 0) and 100 (%100).
		/// </summary>
		/// <param name="percent">Percent</param>
		public void Scale(double percent)
		{
			// Both bounds are inclusive: 0 and 100 pass, while -1 or 100.5 throw before any hook
			// runs.
			if (percent < 0.0 || percent > 100.0)
			{
				throw new ArgumentOutOfRangeException("percent", percent, "Scale percent is out of range.");
			}
			// The base PerformScale is empty, so on a plain Shape this call only validates.
			PerformScale(percent);
		}

		/// <summary>
		/// Offset will move the points of this shape a certain distance in X and Y.
		/// </summary>
		/// <param name="x">X distance.</param>
		/// <param name="y">Y distance.</param>
		public void Offset(double x, double y)
		{
			ApplyOffset(x, y);
		}

		/// <summary>
		/// Derived classes implement the scale behavior.
		/// </summary>
		/// <param name="scale">Percent</param>
		protected virtual void PerformScale(double scale)
		{
		}

		/// <summary>
		/// Derived classes implement the position updates.
		/// </summary>
		/// <param name="x">X distance.</param>
		/// <param name="y">Y distance.</param>
		protected virtual void ApplyOffset(double x, double y)
		{
		}

		/// <summary>
		/// Derived classes implement the rotation behavior.
		/// </summary>
		/// <param name="angle">Angle</param>
		/// <param name="x">Center of rotation X</param>
		/// <param name="y">Center of rotation Y</param>
		protected virtual void Rotate(double angle, double x, double y)
		{
		}

		/// <summary>Determines whether the given object is an equal shape.</summary>
		/// <param name="obj">Object to compare.</param>
		/// <returns>True if the shapes are equal.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			// Comparing runtime types means a derived shape never equals a Shape or a sibling
			// type, even if their fields match; null gives false.
			if (obj != null && GetType() == obj.GetType())
			{
				return Equals(obj as Shape);
			}
			return false;
		}

		/// <summary>Shape equality operator.</summary>
		/// <param name="spec1">Shape 1.</param>
		/// <param name="spec2">Shape 2.</param>
		/// <returns>True if the shapes are equal.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator ==(Shape spec1, Shape spec2)
		{
			// When both sides are non-null, the result comes from Equals. Two nulls count as
			// equal, and a single null gives false.
			if (!object.ReferenceEquals(spec1, null) && !object.ReferenceEquals(spec2, null))
			{
				return spec1.Equals(spec2);
			}
			if (object.ReferenceEquals(spec1, null) && object.ReferenceEquals(spec2, null))
			{
				return true;
			}
			return false;
		}

		/// <summary>Shape inequality operator.</summary>
		/// <param name="spec1">Shape 1.</param>
		/// <param name="spec2">Shape 2.</param>
		/// <returns>True if the shapes differ.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool operator !=(Shape spec1, Shape spec2)
		{
			// Static object.Equals checks reference identity first, then null on either side, then
			// calls the virtual Equals, so it matches == for the same pair.
			return !object.Equals(spec1, spec2);
		}

		/// <summary>Releases the resources held by the shape.</summary>
		/// <param name="disposing">True when called from Dispose.</param>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The field is set to null after clearing, so a second Dispose finds null and
				// skips this block.
				StringCollection stringCollection = rois;
				if (stringCollection != null)
				{
					stringCollection.Clear();
					rois = null;
				}
			}
		}

		/// <summary>Releases the resources held by the shape.</summary>
		public void Dispose()
		{
			Dispose(true);
			// This stops a finalizer, if a derived type adds one, from running again after
			// explicit disposal.
			GC.SuppressFinalize(this);
		}
	}
}
