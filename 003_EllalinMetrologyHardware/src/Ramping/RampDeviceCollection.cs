using System;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public class RampDeviceCollection : CollectionBaseWithEvents
    {
        /// <summary>
        /// Instantiate an empty collection
        /// </summary>
        public RampDeviceCollection() : base()
        {
        }

        /// <summary>
        /// Instantiate a collection by copying the sourceCollection
        /// </summary>
        /// <param name="sourceCollection"></param>
        public RampDeviceCollection(RampDeviceCollection sourceCollection)
            : this()
        {
            foreach (IRampDevice device in sourceCollection)
            {
                InnerList.Add(device);
            }
        }


        /// <summary>
        ///  Add a ramp device to the collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>int Location of added ramp device in the collection</returns>
        public int Add(IRampDevice value)
        {
            if (ReferenceEquals(null, value))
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
        /// Remove specified ramp device from the collection.
        /// </summary>
        /// <param name="value">IRampDevice to be removed.</param>
        public void Remove(IRampDevice value)
        {
            if (Contains(value))
            {
                List.Remove(value);
            }
        }

        /// <summary>
        /// Insert a ramp device at the specified position in the collection.
        /// </summary>
        /// <param name="index">zero based collection position</param>
        /// <param name="value">IRampDevice</param>
        public void Insert(int index, IRampDevice value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// Determine if the collection contains the IRampDevice.
        /// </summary>
        /// <param name="value">device of interest.</param>
        /// <returns>true if collection contains, else false</returns>
        public bool Contains(IRampDevice value)
        {
            return List.Contains(value);
        }

        public bool Contains(string deviceId)
        {
            foreach (IRampDevice device in this)
            {
                if (deviceId.Equals(device.DeviceIdString))
                {
                    return true;
                }
            }

            return false; 
        }

        /// <summary>
        /// Indexer to return the a reference the ramp device
        /// at a particular index in the collection.
        /// </summary>
        public IRampDevice this[int index]
        {
            get
            {
                return List[index] as IRampDevice;
            }
        }

        /// <summary>
        /// Indexer to return a reference to the ramp device with
        /// the specified name.
        /// </summary>
        public IRampDevice this[string deviceId]
        {
            get 
            {
                if ( ReferenceEquals (null, deviceId) )
                {
                    throw new ArgumentNullException("deviceId");
                }

                if (deviceId.Length == 0)
                {
                    throw new ArgumentException("Parameter cannot be equal to the empty string.", "deviceId");
                }

                if (Contains(deviceId))
                {
                    return List[IndexOf(deviceId)] as IRampDevice;
                }
 
                return null;
            }
        }

        /// <summary>
        /// Returns the zero based index of the specified value
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns a zero based index.</returns>
        public int IndexOf(IRampDevice value)
        {
            return List.IndexOf(value);
        }

       
        /// <summary>
        /// Returns the zero based index of the named device
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns>Returns a zero based index.</returns>
        public int IndexOf(string deviceId)
        {
            foreach (IRampDevice device in this)
            {
                if (deviceId.Equals(device.DeviceIdString))
                {
                    return IndexOf(device);
                }
            }

            return -1;
        }

      
        public void CopyTo(RampDeviceCollection destination, int index)
        {
            if (destination == null)
                throw new ArgumentNullException("destination", "destination is null");
            if ((index < 0) || (destination.Count != 0 && index > destination.Count))
                throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");

            for (int i = 0; i < Count; i++)
                destination.Insert( index+i, this[i]);
        }
    }
}
