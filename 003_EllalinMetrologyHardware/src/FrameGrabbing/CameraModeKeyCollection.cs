/*
 * Holds CameraModeKey items in a CollectionBaseWithEvents. Add rejects null values and values
 * equal to one already present, but Insert does neither check. Remove ignores a value that is not
 * in the collection.
 */
namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    using System;
    using Ellalin.Metrology.Common.Collections;

    public class CameraModeKeyCollection : CollectionBaseWithEvents
    {
        public int Add(CameraModeKey value)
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

        public new void Remove(CameraModeKey value)
        {
            if (Contains(value))
            {
                List.Remove(value);
            }
        }

        public void Insert(int index, CameraModeKey value)
        {
            List.Insert(index, value);
        }

        public bool Contains(CameraModeKey value)
        {
            return List.Contains(value);
        }

        public CameraModeKey this[int index]
        {
            get
            {
                // Returns null if the stored element is not a CameraModeKey.
                return this.List[index] as CameraModeKey;
            }
        }

        public int IndexOf(CameraModeKey value)
        {
            return List.IndexOf(value);
        }

        public void CopyTo(CameraModeKeyCollection destination, int index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }

            // The index must be 0 to Count of the destination, where Count appends. For example,
            // with destination Count 3, index 3 appends and index 4 throws. When the destination
            // is empty, only a negative index is rejected here.
            if (index < 0 || (destination.Count != 0 && index > destination.Count))
            {
                throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
            }

            // Items go in at consecutive positions and keep their order. For example, copying
            // [a,b] into [x,y] at index 1 gives [x,a,b,y].
            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i]);
            }
        }
    }
}
