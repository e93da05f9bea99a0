using System;
using System.Collections.Generic;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.LightSource
{
    /// <summary>
    /// Permits a light source to have more than one ILightSourceController
    /// for different kinds of control mechanisms such as Can Bus or USB.
    /// </summary>
    public class LightSourceCollection :
        CollectionBaseWithEvents
    {
        #region Constructor(s)
        /// <summary>
        /// Constructs the object.
        /// </summary>
        public LightSourceCollection()
        {
        }

        /// <summary>
        /// Constructs the object with a list to add to the base list.
        /// </summary>
        public LightSourceCollection(LightSourceCollection sourceCollection)
            : this()
        {
            foreach (LightSource light in sourceCollection)
            {
                InnerList.Add(light);
            }
        }
        #endregion Constructor(s)

        #region ICollection Members
        /// <summary>
        /// Appends a light source to the end of the collection.
        /// </summary>
        /// <param name="value">Value to append to the collection.</param>
        /// <returns>The index of the add light source.</returns>
        public int Add(LightSource value)
        {
            if (Object.Equals(null, value))
            {
                throw new ArgumentNullException("value");
            }

            if (this.Contains(value))
            {
                throw new ArgumentException("Collection already contains the element.", "value");
            }

            return base.List.Add(value);
        }

        /// <summary>
        /// Removes the specified item from the collection.
        /// </summary>
        /// <param name="value">The LightSource to remove from the collection.</param>
        public void Remove(LightSource value)
        {
            if (this.Contains(value))
            {
                base.List.Remove(value);
            }
        }

        /// <summary>
        /// Inserts the value at the specified index.
        /// </summary>
        /// <param name="index">The 0-based index where the element is to be added.</param>
        /// <param name="value">The light source to add to the collection.</param>
        public void Insert(int index, LightSource value)
        {
            if (this.Contains(value))
            {
                throw new ArgumentException("Collection already contains the element.", "value");
            }

            base.List.Insert(index, value);
        }

        /// <summary>
        /// Determines if the collection contains the specified element.
        /// </summary>
        /// <param name="value">The element to test for.</param>
        /// <returns>True if the item is in the collection, false otherwise.</returns>
        public bool Contains(LightSource value)
        {
            return base.List.Contains(value);
        }

        /// <summary>
        /// Determines if the collection contains the light source by its 
        /// assigned device id.
        /// </summary>
        /// <param name="id">The device id to test for.</param>
        /// <returns>True if the item is in the collection, false otherwise.</returns>
        public bool Contains(Int32 id)
        {
            foreach (LightSource source in this)
            {
                if (source.DeviceId.Equals(id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the collection contains the light source by its 
        /// assinged device id.
        /// </summary>
        /// <param name="id">The device id to test for.</param>
        /// <returns>True if the list contains an object with the device name, false otherwise.</returns>
        public bool Contains(String id)
        {
            if (Object.Equals(null, id))
            {
                return false;
            }

            if (Object.Equals(String.Empty, id))
            {
                return false;
            }

            foreach (LightSource source in this)
            {
                if (id.Equals(source.DeviceIdString))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion ICollection Members

        #region Indexer
        /// <summary>
        /// Gets a light source at the specified zero-based.
        /// </summary>
        /// <param name="index">The zero-based index to get.</param>
        /// <returns>The light source at the specified index.</returns>
        public LightSource this[int index]
        {
            get
            {
                return base.List[index] as LightSource;
            }
        }

        /// <summary>
        /// Gets the light source with the specified device id. 
        /// This is not to be confused with the DeviceName property because 
        /// all integer devices permit a name to be specified by the user.
        /// </summary>
        /// <param name="id">The device id to search for.</param>
        /// <returns>The required light source if it is in the collection, null otherwise.</returns>
        /// <exception cref="ArgumentNullException">If the id is a null reference.</exception>
        /// <exception cref="ArgumentException">If the parameter is an empty string.</exception>
        public LightSource this[String id]
        {
            get
            {
                if (Object.Equals(null, id))
                {
                    throw new ArgumentNullException("id");
                }

                if (id.Length == 0)
                {
                    throw new ArgumentException("Parameter cannot be equal to the empty string.", "id");
                }

                foreach (LightSource source in this)
                {
                    if (id.Equals(source.DeviceIdString))
                    {
                        return source;
                    }
                }

                return null;
            }
        }
        #endregion Indexer

        #region List
        /// <summary>
        /// Retrieves the 0-based IndexOf the light source within the 
        /// light source collection.
        /// </summary>
        /// <param name="value">The light source to lookup.</param>
        /// <returns>Index of the light source if found in the coll. -1 if not in the collection.</returns>
        public int IndexOf(LightSource value)
        {
            return base.List.IndexOf(value);
        }

        /// <summary>
        /// Gets the 0-based IndexOf the light source within the 
        /// light source collection retrieved by the device Id.
        /// </summary>
        /// <param name="id">The light source device id to lookup.</param>
        /// <returns>Index of the light source if found in the coll. -1 if not in the collection.</returns>
        public int IndexOf(Int32 id)
        {
            if (this.Contains(id))
            {
                foreach (LightSource source in this)
                {
                    if (id.Equals(source.DeviceId))
                    {
                        return IndexOf(source);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Retrieves the 0-based IndexOf the light source within the 
        /// light source collection retrieved by its device id in string form.
        /// </summary>
        /// <param name="id">The string representation of the light source device id to lookup.</param>
        /// <returns>Index of the light source if found in the coll. -1 if not in the collection.</returns>
        public int IndexOf(String id)
        {
            if (this.Contains(id))
            {
                foreach (LightSource source in this)
                {
                    if (id.Equals(source.DeviceIdString))
                    {
                        return IndexOf(source);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Copy this collection to the destination collection,
        /// the objects are returned as an Object type.
        /// </summary>
        /// <param name="destination">The Destination collection.</param>
        public void CopyTo(LightSourceCollection destination)
        {
            if (Object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }

            foreach (LightSource source in base.List)
            {
                destination.Add(source);
            }
        }

        /// <summary>
        /// Copy this collection to the destination collection,
        /// the objects are returned as an Object type.
        /// </summary>
        /// <param name="destination">The Destination collection.</param>
        /// <param name="index">The starting 0-based index to begin copying.</param>
        public void CopyTo(LightSourceCollection destination, Int32 index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }

            if (index < 0 || destination.Count != 0 && 
                    index > destination.Count)
            {
                throw new ArgumentOutOfRangeException("index", index,
                        " index is not a valid index in the source");
            }

            for (Int32 i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i]);
            }
        }
        #endregion List
    }
}
