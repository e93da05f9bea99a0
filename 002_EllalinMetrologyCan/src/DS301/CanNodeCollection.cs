using System;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Can.DS301
{
    /// <summary>
    /// Represents a collection of CanNode objects.
    /// </summary>
    public class CanNodeCollection : CollectionWithEvents<CanNode>
    {
        /// <summary>
        /// Initializes a new instance of the CanNodeCollection class.
        /// </summary>
        public CanNodeCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CanNodeCollection class.
        /// </summary>
        /// <param name="sourceCollection">The CanNodeCollection from which elements are copied.</param>
        public CanNodeCollection(CanNodeCollection sourceCollection)
            : this()
        {
            foreach (CanNode node in sourceCollection)
            {
                Add(node);
            }
        }

        /// <summary>
        /// Gets the CanNode object with a given node id.
        /// </summary>
        /// <param name="nodeId">The node id whose CanNode is sought.</param>
        /// <returns>
        /// Returns the CanNode object whose NodeId matches <paramref name="nodeId"/>.  If a node
        /// is not found in the collection with the device id, the method returns a null value.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="nodeId"/> is a null reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="nodeId"/> is an empty string.
        /// </exception>
        public CanNode this[string nodeId]
        {
            get
            {
                if (object.Equals(null, nodeId))
                {
                    throw new System.ArgumentNullException("nodeId");
                }

                if (nodeId.Length == 0)
                {
                    throw new System.ArgumentException("Parameter cannot be equal to the empty string.", "nodeId");
                }

                foreach (CanNode node in this)
                {
                    if (nodeId.Equals(node.DeviceIdString))
                    {
                        return node;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Determines if the collection contains a node with a given node id.
        /// </summary>
        /// <param name="nodeId">The node id to look for.</param>
        /// <returns>
        /// Returns true if the collection contains a node with the device id <paramref name="nodeId"/>.
        /// False otherwise.
        /// </returns>
        public bool Contains(byte nodeId)
        {
            foreach (CanNode node in this)
            {
                if (nodeId.Equals(node.NodeId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the collection contains a node with a given node id.
        /// </summary>
        /// <param name="nodeId">The node id to look for.</param>
        /// <returns>
        /// Returns true if the collection contains a node with the device id <paramref name="nodeId"/>.
        /// False otherwise.
        /// </returns>
        /// <remarks>
        /// If <paramref name="nodeId"/> is a null reference or an empty string, this method will return 
        /// false.
        /// </remarks>
        public bool Contains(string nodeId)
        {
            // Can't use Equals(object objA, object objB) here because it will not use
            // string.Equals( string strA, string strB ), it will use string.Equals( object objA, object objB ),
            // which results in a different behavior.
            if (object.Equals(null, nodeId))
            {
                return false;
            }

            if (object.Equals(string.Empty, nodeId))
            {
                return false;
            }

            foreach (CanNode node in this)
            {
                if (nodeId.Equals(node.DeviceIdString))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the index of a CanNode in the collection with a given node id.
        /// </summary>
        /// <param name="nodeId">The node id whose CanNode index is being requested.</param>
        /// <returns>
        /// Returns the zero-based index of the CanNode object whose NodeId matches the parameter <paramref name="nodeId"/>.
        /// If the CanNode cannot be found, then the method returns a -1.
        /// </returns>
        public int IndexOf(byte nodeId)
        {
            if (Contains(nodeId))
            {
                foreach (CanNode node in this)
                {
                    if (nodeId.Equals(node.NodeId))
                    {
                        return IndexOf(node);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the index of a CanNode in the collection with a given node id.
        /// </summary>
        /// <param name="nodeId">The node id whose CanNode index is being requested.</param>
        /// <returns>
        /// Returns the zero-based index of the CanNode object whose NodeId matches the parameter <paramref name="nodeId"/>.
        /// If the CanNode cannot be found, then the method returns a -1.
        /// </returns>
        public int IndexOf(string nodeId)
        {
            if (Contains(nodeId))
            {
                foreach (CanNode node in this)
                {
                    if (nodeId.Equals(node.DeviceIdString))
                    {
                        return IndexOf(node);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Copies the elements from the current instance and adds them to the destination CanNodeCollection object.
        /// </summary>
        /// <param name="destination">The CanNodeCollection object to which to copy.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="destination"/> is a null reference.
        /// </exception>
        public void CopyTo(CanNodeCollection destination)
        {
            if (object.Equals(null, destination))
            {
                throw new System.ArgumentNullException("destination");
            }

            foreach (CanNode node in this)
            {
                destination.Add(node);
            }
        }

        /// <summary>
        /// Copies the elements from the current instance and inserts to the destination array at the given index.
        /// </summary>
        /// <param name="destination">The destination array to which elements are copied.</param>
        /// <param name="index">A zero-based that represents the position inside <paramref name="destination"/> where the copy begins.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="destination"/> is a null reference.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown when <paramref name="index"/> is greater than the Count of <paramref name="destination"/>.
        /// </exception>
        public void CopyTo(CanNodeCollection destination, int index)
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
        /// Inserts an item into this collection at the specified index.
        /// </summary>
        /// <param name="index">The position that the item should be inserted into.</param>
        /// <param name="item">The item to be inserted.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="item"/> is a null reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when <paramref name="item"/> already exists in the collection.
        /// </exception>
        protected override void InsertItem(int index, CanNode item)
        {
            if (object.Equals(null, item))
            {
                throw new System.ArgumentNullException("item");
            }

            if (Contains(item))
            {
                throw new System.ArgumentException("Collection already contains the element.", "item");
            }

            base.InsertItem(index, item);
        }
    }
}
