using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Common.Factory;
using System;
using System.Collections.Generic;
namespace Ellalin.Metrology.Hardware.Wand
{
    /// <summary>
    /// Wand Device Collection
    /// </summary>
    public class WandDeviceCollection : CollectionBaseWithEvents
    {
        #region Constructors
        /// <summary>
        /// Wand Device Collection ctor
        /// </summary>
        public WandDeviceCollection()
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="WandDeviceCollection"/> class.
        /// </summary>
        /// <param name="sourceCollection">The source collection.</param>
        public WandDeviceCollection(WandDeviceCollection sourceCollection)
            : this()
        {
            foreach (IWandDevice wandDevice in sourceCollection)
            {
                this.InnerList.Add(wandDevice);
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The index at which the value was added.</returns>
        public int Add(IWandDevice value)
        {
            if (object.Equals(null, value))
            {
                throw new ArgumentNullException("value");
            }

            if (this.Contains(value))
            {
                throw new ArgumentException("Collection already contains the element.", "value");
            }

            return List.Add(value);
        }

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Remove(IWandDevice value)
        {
            if (Contains(value))
            {
                List.Remove(value);
            }
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void Insert(int index, IWandDevice value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Determines whether the specified value contains value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if the specified value contains value; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(IWandDevice value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Determines whether the specified device id contains device id.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <returns>
        ///   <c>true</c> if the specified device id contains device id; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(String deviceId)
        {
            foreach (IWandDevice wandDevice in this)
            {
                if (deviceId.Equals(wandDevice.DeviceIdString))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region item accessors
        /// <summary>
        /// Gets the <see cref="IWandDevice"/> at the specified index.
        /// </summary>
        /// <value>The index.</value>
        public IWandDevice this[int index]
        {
            get
            {
                return InnerList[index] as IWandDevice;
            }
        }

        /// <summary>
        /// Gets the <see cref="IWandDevice"/> with the specified device id.
        /// </summary>
        /// <value>The device id.</value>
        public IWandDevice this[String deviceId]
        {
            get
            {
                if (String.IsNullOrEmpty(deviceId))
                {
                    throw new ArgumentException("deviceId");
                }

                if (Contains(deviceId))
                {
                    return InnerList[IndexOf(deviceId)] as IWandDevice;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region index methods
        /// <summary>
        /// Determines the index of a specific item in the <code>WandDevice</code>.
        /// </summary>
        /// <param name="value">
        /// The IWandDevice to locate in the WandDevice.
        /// </param>
        /// <returns>
        /// The index of value if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(IWandDevice value)
        {
            return InnerList.IndexOf(value);
        }

        /// <summary>
        /// Determines the index of the device with the given id in the <code>WandDevice</code>.
        /// </summary>
        /// <param name="deviceId">
        /// The device id of the IWandDevice to locate in the WandDevice.
        /// </param>
        /// <returns>
        /// The index of the device if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(string deviceId)
        {
            foreach (IWandDevice wandDevice in this)
            {
                if (deviceId.Equals(wandDevice.DeviceIdString))
                {
                    return IndexOf(wandDevice);
                }
            }

            return -1;
        }
        #endregion

        #region copy methods
        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="index">The index.</param>
        public void CopyTo(WandDeviceCollection destination, int index)
        {
            if (null == destination)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }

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
        /// Copies to.
        /// </summary>
        /// <param name="destination">The destination.</param>
        public void CopyTo(WandDeviceCollection destination)
        {
            if (object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }

            foreach (IWandDevice value in List)
            {
                destination.Add(value);
            }
        }
        #endregion
    }
}
