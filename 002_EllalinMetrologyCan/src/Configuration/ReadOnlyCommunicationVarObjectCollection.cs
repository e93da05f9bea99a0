/*
 * Wraps an array of CommunicationVarObject as a read-only collection that can be looked up three
 * ways: by position through the base InnerList, by name, or by index and sub index. The
 * constructor fills both the InnerList and a single Hashtable, and every lookup afterwards reads
 * one of the two. Generic enumeration wraps the InnerList enumerator, so items come back in array
 * order. Every ICollection<T> member that would change or search the collection throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.Configuration
{
    public sealed class ReadOnlyCommunicationVarObjectCollection : ReadOnlyCollectionBase, ICollection<CommunicationVarObject>, IEnumerable<CommunicationVarObject>
    {
        /// <summary>
        /// Adapts the non-generic InnerList enumerator to IEnumerator&lt;CommunicationVarObject&gt;
        /// by casting Current; Dispose has nothing to release.
        /// </summary>
        class CommunicationVarObjectEnumerator : IEnumerator<CommunicationVarObject>
        {
            IEnumerator _Enumerator;

            public CommunicationVarObjectEnumerator(IEnumerator enumerator)
            {
                _Enumerator = enumerator;
            }

            public CommunicationVarObject Current
            {
                get { return (CommunicationVarObject)_Enumerator.Current; }
            }

            object IEnumerator.Current
            {
                get { return _Enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _Enumerator.MoveNext();
            }

            public void Reset()
            {
                _Enumerator.Reset();
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Holds two keys per object in one table: the string Name and the int index + (subIndex
        /// &lt;&lt; 16). Boxed ints and strings never compare equal, so the two kinds of key cannot
        /// collide.
        /// </summary>
        private readonly Hashtable innerHashTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyCommunicationVarObjectCollection"/> class.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public ReadOnlyCommunicationVarObjectCollection(CommunicationVarObject[] collection)
        {
            innerHashTable = new Hashtable();

            // A null array throws when foreach runs. A null Name makes the Hashtable throw
            // ArgumentNullException. Objects with a duplicate name or index stay in InnerList, but
            // the later one replaces the earlier one in the table.
            foreach (CommunicationVarObject object1 in collection)
            {
                innerHashTable[object1.Name] = object1;
                // Index is a ushort and SubIndex is a byte, so the sum fits in an int without
                // overlap. For example, index 0x2022 and sub index 0x06 give 0x2022 + 0x60000 =
                // 0x62022.
                innerHashTable[object1.Index + (object1.SubIndex << 16)] = object1;
                InnerList.Add(object1);
            }
        }

        /// <summary>
        /// Gets the communication vars by index.
        /// </summary>
        /// <param name="index">The index of the parameter.</param>
        public CommunicationVarObject GetCommunicationObjectByIndex(CanIndex index)
        {
            return GetCommunicationObjectByIndex(index.Index, index.SubIndex);
        }

        public CommunicationVarObject GetCommunicationObjectByIndex(int index)
        {
            // Looks up the entry with sub index 0.
            return GetCommunicationObjectByIndex(index, 0);
        }

        /// <summary>
        /// Gets the communication var by index and sub index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        public CommunicationVarObject GetCommunicationObjectByIndex(int index, int subIndex)
        {
            // The range checks keep the key from being built from values that could never be
            // stored, because stored sub indexes fit in a byte and stored indexes fit in a ushort.
            if (subIndex > byte.MaxValue || subIndex < 0)
            {
                throw new ArgumentOutOfRangeException("subIndex", subIndex, "Specified sub index is not valid for a CommunicationVar object.");
            }

            if (index > ushort.MaxValue || index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Specified index is not valid for a CommunicationVar object.");
            }

            // Builds the same int key as the constructor. The `as` cast returns null when no entry
            // has that key.
            return innerHashTable[index + (subIndex << 16)] as CommunicationVarObject;
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(CommunicationVarObject[] array, int arrayIndex)
        {
            InnerList.CopyTo(array, arrayIndex);
        }

        public CommunicationVarObject this[int index]
        {
            // Looks up by position in the original array order. An out-of-range position throws
            // from InnerList.
            get { return InnerList[index] as CommunicationVarObject; }
        }

        public CommunicationVarObject this[string parameterName]
        {
            get
            {
                // Returns null for an unknown name. A null name throws from the Hashtable.
                return innerHashTable[parameterName] as CommunicationVarObject;
            }
        }

        #region ICollection<CommunicationVarObject> Members

        void ICollection<CommunicationVarObject>.Add(CommunicationVarObject item)
        {
            throw new NotSupportedException("Cannot add element to read-only collection.");
        }

        void ICollection<CommunicationVarObject>.Clear()
        {
            throw new NotSupportedException("Cannot clear the read-only collection.");
        }

        bool ICollection<CommunicationVarObject>.Contains(CommunicationVarObject item)
        {
            throw new NotSupportedException("Contains operation not supported.");
        }

        /// <summary>
        /// Count comes from the public ReadOnlyCollectionBase.Count, so only IsReadOnly and the
        /// throwing members need explicit implementations here.
        /// </summary>
        bool ICollection<CommunicationVarObject>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<CommunicationVarObject>.Remove(CommunicationVarObject item)
        {
            throw new NotSupportedException("Cannot remove element from the read-only collection.");
        }

        #endregion

        #region IEnumerable<CommunicationVarObject> Members

        IEnumerator<CommunicationVarObject> IEnumerable<CommunicationVarObject>.GetEnumerator()
        {
            return new CommunicationVarObjectEnumerator(InnerList.GetEnumerator());
        }

        #endregion
    }
}
