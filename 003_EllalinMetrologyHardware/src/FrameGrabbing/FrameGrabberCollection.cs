using System;

using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
	/// <summary>
	/// Class for a collection of FrameGrabber elements.
	/// </summary>
	/// <remarks>
	/// This collection is derived from the CollectionBaseWithEvents
	/// class, so that it is possible to catch events when items are added, removed,
	/// inserted at, or changed.
	/// </remarks>
	public class FrameGrabberCollection : CollectionBaseWithEvents
	{

		/// <devdoc>
		/// Adds the frame grabber to the collection.
		/// </devdoc>
		/// <param name="value">The <see cref="Ellalin.Metrology.Hardware.FrameGrabbing.FrameGrabber"/> to add to the collection.</param>
		/// <returns>The index of the new element.</returns>
		/// <remarks> This method will throw an exception if an attempt
		/// is made to add an element that already exists.
		/// </remarks>
		/// <exception cref="System.ArgumentException">Is thrown if <paramref name="value"/> already
		/// exists in the collection.</exception>
		public int Add(FrameGrabber value)
		{
			// Check for null input.
			//
			if (null == value)
			{
				throw new ArgumentNullException("value");
			}

			// Only allow the element to be added if it does 
			// not already exist.
			//
			if (Contains(value))
			{
				throw new ArgumentException("Collection already contains the element.", "value");
			}
			return List.Add(value);
		}
		/// <devdoc>
		/// Removes the first occurance of value from the collection.
		/// </devdoc>
		/// <param name="value">The <see cref="Ellalin.Metrology.Hardware.FrameGrabbing.FrameGrabber"/> to remove from the collection.</param>
		/// <remarks>
		/// Nothing happens if the item does not exist in the collection.
		/// </remarks>
		public void Remove(FrameGrabber value)
		{
			if (Contains(value))
			{
				List.Remove(value);
			}
		}

		/// <devdoc>
		/// Inserts the frame grabber at index.
		/// </devdoc>
		/// <param name="index">The index at which the frame grabber element is to be inserted.</param>
		/// <param name="value">The <see cref="Ellalin.Metrology.Hardware.FrameGrabbing.FrameGrabber"/> to insert into the collection.</param>
		/// <remarks>
		/// The inserted element takes the ordinal position specified by index.
		/// </remarks>
		public void Insert(int index, FrameGrabber value)
		{
			List.Insert(index, value);
		}

		/// <devdoc>
		/// Determines whether the frame grabber is in the collection.
		/// </devdoc>
		/// <param name="value">The <see cref="Ellalin.Metrology.Hardware.FrameGrabbing.FrameGrabber"/> to locate in the collection.</param>
		/// <returns> true if the value is found in the collection; otherwise, false.
		/// </returns>
		public bool Contains(FrameGrabber value)
		{
			return List.Contains(value);
		}
		/// <devdoc>
		/// Determines whether an array with a name that matches
        /// the string name.
		/// </devdoc>
		/// <param name="name">The string to compare with the frame grabber names.</param>
		/// <returns> true if an element in the collection could be found with a name that
		/// matches name; otherwise, false.
		/// </returns>
		public bool Contains(string name)
		{
			// Check for null input.
			//
			if (null == name)
			{
				return false;
			}

			// Check for empty string input.
			//
			if (0 == name.Length)
			{
				return false;
			}

			foreach (FrameGrabber item in this)
			{
				if (name.Equals(item.FrameGrabberName))
				{
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Determines whether this instance contains a frame grabber specified by the unique id of the frame grabber.
        /// </summary>
        /// <param name="frameGrabberId">The frame grabber id.</param>
        /// <returns>
        /// Returns <c>true</c> if this instance contains a frame grabber specified by the unique id of the frame grabber; otherwise, <c>false</c>.
        /// </returns>
        /// 
        [CLSCompliant(false)]
        public bool Contains(UInt32 frameGrabberId)
        {
            // Check for null input.
            if (null == frameGrabberId)
            {
                return false;
            }

            foreach (FrameGrabber item in this)
            {
                if (frameGrabberId == item.FrameGrabberId)
                {
                    return true;
                }
            }

            return false;
        }
		
        /// <devdoc>
		/// Gets the frame grabber at the  given indexer.
        /// In C#, this property is the indexer for this class.
		/// </devdoc>
		/// <param name="index">The zero based index of the frame grabber element to get.</param>
		/// <value>The <see cref="Ellalin.Metrology.Hardware.FrameGrabbing.FrameGrabber"/> at the given index.</value>
		/// <remarks>
		/// This property provides strong typing by implementing an indexer on
		/// a FrameGrabberCollection instance.
		/// </remarks>
		public FrameGrabber this[int index]
		{
			get 
			{ 
				return List[index] as FrameGrabber;
			}
		}
        
        /// <devdoc>
		/// Gets the value with the specified name
		/// </devdoc>
		/// <param name="name">The name of the frame grabber element to get.</param>
		/// <value>The <see cref="Ellalin.Metrology.Hardware.FrameGrabbing.FrameGrabber"/> at the given name.</value>
		/// <exception cref="System.ArgumentNullException">Is thrown if <paramref name="name"/> is null.
		/// </exception>
		/// <exception cref="System.ArgumentException">Is thrown if an empty string is given for name.
		/// </exception>
		/// <remarks>
		/// This property provides the ability to access a FrameGrabber element by using its name.
		/// </remarks>
		public FrameGrabber this[string name]
		{
			get 
			{ 
                // Check for null input.
			    //
			    if (null == name)
			    {
				    throw new ArgumentNullException("name");
			    }

			    // Check for empty string input.
			    //
			    if (0 == name.Length)
			    {
				    throw new ArgumentException("Parameter cannot be equal to the empty string.", "name");
			    }

			    foreach (FrameGrabber item in this)
			    {
				    if (name.Equals(item.FrameGrabberName))
				    {
					    return item;
				    }
			    }

			    return null;
			}
		}
		/// <devdoc>
		/// Returns the index of a specific frame grabber in the collection.
		/// </devdoc>
		/// <param name="value">The <see cref="FrameGrabber"/> to locate in the collection.</param>
		/// <returns> The index of the item. The index is zero-based.
		/// </returns>
		public int IndexOf(FrameGrabber value)
		{
			return List.IndexOf(value);
		}

		/// <devdoc>
		/// Returns the index of a specific frame grabber in the collection.
		/// </devdoc>
		/// <param name="name">The frame grabber name to locate in the collection.</param>
		/// <returns> The index of the item. The index is zero-based. If no item is 
		/// found with the given name -1 is returned.
		/// </returns>
		public int IndexOf(string name)
		{
			if (Contains(name))
			{
				foreach (FrameGrabber item in this)
				{
					if (name.Equals(item.FrameGrabberName))
					{
						return IndexOf(item);
					}
				}
			}
			return -1;
		}

        /// <devdoc>
		/// Returns the index of a specific frame grabber in the collection.
		/// </devdoc>
		/// <param name="frameGrabberId">The unique frame grabber ID  to locate in the collection.</param>
		/// <returns> The index of the item. The index is zero-based. If no item is 
		/// found with the given frame grabber ID  -1 is returned.
		/// </returns>
        [CLSCompliant(false)]
        public int IndexOf(UInt32 frameGrabberId)
        {
            if (Contains(frameGrabberId))
            {
                foreach (FrameGrabber item in this)
                {
                    if (frameGrabberId == item.FrameGrabberId)
                    {
                        return IndexOf(item);
                    }
                }
            }
            return -1;
        }

		/// <devdoc>
		/// Copies the values to a compatible one-dimensional System.Array, starting at the specifide index of the targe array.
		/// </devdoc>
		/// <param name="destination">  The one-dimensional System.Array that is the destination of the values copied from this collection. </param>
		/// <param name="index">Index  The zero-based destination array index at which to begin copying. </param> 
		public void CopyTo(FrameGrabberCollection destination, int index)
		{
			// Check for null input.
			//
			if (null == destination)
			{
				throw new ArgumentNullException("destination", "destination is null");
			}

			// Check for index out of range.
			if (index < 0 || (destination.Count > 0 && index > destination.Count))
			{
				throw new ArgumentOutOfRangeException("index", index, "Index is not a valid index in the source");
			}
			// Insert each element of this collection into the destination collection.
			//
			for (int i=0; i<Count; i++)
			{
				destination.Insert(index + i, this[i]);
			}
		}
    }
}
