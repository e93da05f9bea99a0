/*
 * Holds the RecordObject entries of a dictionary object collection in read-only form, reachable by
 * enumeration, by parameter name and by dictionary index. The constructor filters the source once
 * by exact runtime type, then keeps each record in InnerList for ordered enumeration and in one
 * hashtable keyed by both its name and its index. The generic ICollection mutators and Contains
 * throw NotSupportedException. The ICustomTypeDescriptor members wrap each record in its own
 * ReadOnlyRecordObjectCollectionPropertyDescriptor, so designers list the records as properties.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Implements a read-only collection of <see cref="RecordObject"/> objects.
    /// </summary>
    [TypeConverter(typeof(ReadOnlyRecordObjectCollectionTypeConverter))]
    public sealed class ReadOnlyRecordObjectCollection : ReadOnlyCollectionBase,
        ICollection<RecordObject>,
        ICustomTypeDescriptor
    {
        /// <summary>
        /// One table serves both indexers: string keys are names and boxed int keys are dictionary
        /// indexes, and the two key types never match each other.
        /// </summary>
        readonly Hashtable innerHashTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyRecordObjectCollection"/> class.
        /// </summary>
        /// <param name="collection">Collection of objects.</param>
        public ReadOnlyRecordObjectCollection(DictionaryObjectCollection collection)
        {
            innerHashTable = new Hashtable();
            // The source is read only here; objects added to it later do not appear in this
            // collection.
            foreach (DictionaryObject dictionaryObject in collection)
            {
                // This is an exact type comparison, so objects of a class derived from
                // RecordObject are left out.
                if (dictionaryObject.GetType() == typeof(RecordObject))
                {
                    // A repeated name or index replaces the earlier hashtable entry while both
                    // objects stay in InnerList, so the indexers return the last one added and
                    // enumeration yields both. A null Name makes Hashtable throw
                    // ArgumentNullException.
                    innerHashTable[dictionaryObject.Name] = dictionaryObject;
                    // The cast to int is what lets this[int] find the entry, because a boxed
                    // ushort key would not equal a boxed int. For example, a record at 0x1800 is
                    // stored under the int 6144.
                    innerHashTable[(int)dictionaryObject.Index] = dictionaryObject;
                    InnerList.Add(dictionaryObject);
                }
            }
        }

        #region ReadOnlyCollectionBase methods

        /// <summary>
        /// Copies elements of the collection into an array.
        /// </summary>
        /// <param name="array">An array to copy the objects to.</param>
        /// <param name="arrayIndex">Array index.</param>
        public void CopyTo(RecordObject[] array, int arrayIndex)
        {
            // Copies the records in constructor order, starting at arrayIndex.
            InnerList.CopyTo(array, arrayIndex);
        }        

        #endregion

        #region Indexer

        /// <summary>
        /// Retrieves the object with the specified parameter name from the collection.
        /// </summary>
        /// <value>The <see cref="RecordObject"/> at the specified <paramref name="parameterName"/>.</value>
        public RecordObject this[string parameterName]
        {
            get
            {
                // An unknown name gives null, because Hashtable returns null for a missing key and
                // the as cast keeps it.
                return innerHashTable[parameterName] as RecordObject;
            }
        }

        /// <summary>
        /// Retrieves the object at the specified index from the collection.
        /// </summary>
        /// <value>The <see cref="RecordObject"/> at the specified <paramref name="index"/>.</value>
        public RecordObject this[int index]
        {
            // The argument is a dictionary index, not a position in the list: this[0x1800] finds
            // the record whose Index is 0x1800, and an index with no record returns null.
            get
            {
                return innerHashTable[index] as RecordObject;
            }
        }

        #endregion

        #region ICollection<RecordObject> Members

        void ICollection<RecordObject>.Add(RecordObject item)
        {
            throw new NotSupportedException("Cannot add element to read-only collection.");
        }

        void ICollection<RecordObject>.Clear()
        {
            throw new NotSupportedException("Cannot clear the read-only collection.");
        }

        bool ICollection<RecordObject>.Contains(RecordObject item)
        {
            // Throws instead of searching, so callers test for a record through the indexers.
            throw new NotSupportedException("Contains operation not supported.");
        }

        bool ICollection<RecordObject>.IsReadOnly
        {
            /// <inheritdoc select="summary"/>
            get { return true; }
        }

        bool ICollection<RecordObject>.Remove(RecordObject item)
        {
            throw new NotSupportedException("Cannot remove element from the read-only collection.");
        }

        
        /// <summary>
        /// Adapts the untyped InnerList enumerator to IEnumerator&lt;RecordObject&gt;. The cast in
        /// Current holds because the constructor adds only RecordObject instances.
        /// </summary>
        class RecordObjectEnumerator : IEnumerator<RecordObject>
        {
            private IEnumerator _Enumerator;

            public RecordObjectEnumerator(IEnumerator enumerator)
            {
                _Enumerator = enumerator;
            }

            public RecordObject Current
            {
                get { return ((RecordObject)_Enumerator.Current); }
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

            /// <summary>
            /// The wrapped non-generic enumerator has no Dispose, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }
        }


        IEnumerator<RecordObject> IEnumerable<RecordObject>.GetEnumerator()
        {
            return new RecordObjectEnumerator(InnerList.GetEnumerator());
        }
        
        #endregion

        #region ICustomTypeDescriptor Members

        /// <inheritdoc select="summary"/>
        public TypeConverter GetConverter()
        {
            // Passing true tells TypeDescriptor not to call back into this ICustomTypeDescriptor,
            // which avoids endless recursion. The converter then comes from the TypeConverter
            // attribute on the class.
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <inheritdoc select="summary"/>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <inheritdoc select="summary"/>
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <inheritdoc select="summary"/>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <inheritdoc select="summary"/>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // The collection itself owns every descriptor returned by GetProperties.
            return this;
        }

        /// <inheritdoc select="summary"/>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <inheritdoc select="summary"/>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, and the full per-record list is returned.
            return this.GetProperties();
        }

        /// <inheritdoc select="summary"/>
        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection hashTableProperties = new PropertyDescriptorCollection(null);
            // Walks InnerList in constructor order, so there is one descriptor per record, in that
            // order, duplicates included.
            foreach (RecordObject recordObject in this)
            {
                ReadOnlyRecordObjectCollectionPropertyDescriptor descriptor =
                    new ReadOnlyRecordObjectCollectionPropertyDescriptor(recordObject);
                hashTableProperties.Add(descriptor);
            }
            return hashTableProperties;
        }

        /// <inheritdoc select="summary"/>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <inheritdoc select="summary"/>
        public PropertyDescriptor GetDefaultProperty()
        {
          return TypeDescriptor.GetDefaultProperty(this, true);
        }

        /// <inheritdoc select="summary"/>
        public EventDescriptor GetDefaultEvent()
        {
          // Returns null directly instead of asking TypeDescriptor, so no default event is
          // reported; GetClassName below does the same for the class name.
          return null;
        }
        /// <inheritdoc select="summary"/>
        public string GetClassName()
        {
          return null;
        }
        #endregion
    }
}
