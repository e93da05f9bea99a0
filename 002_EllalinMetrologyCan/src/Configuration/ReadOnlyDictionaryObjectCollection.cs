/*
 * Wraps a DictionaryObjectCollection in a fixed, read-only collection that keeps the objects in
 * their original order for enumeration and also indexes each one by name and by dictionary index
 * for direct lookup. The constructor fills both stores once, and the ICollection members that
 * would change the content throw NotSupportedException. The ICustomTypeDescriptor members let a
 * property grid show each contained object as its own property: GetProperties builds one
 * descriptor per item, while the other members forward to TypeDescriptor for this object's default
 * behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Collection of DictionaryObject controls, which support both index and hash lookups,
    /// IEnumerator&lt;DictionaryObject&gt; interface, and ICustomTypeDescriptor interface.
    /// </summary>
    [TypeConverter(typeof(ReadOnlyDictionaryObjectCollectionTypeConverter))]
    public sealed class ReadOnlyDictionaryObjectCollection
        : ReadOnlyCollectionBase, ICollection<DictionaryObject>, ICustomTypeDescriptor
    {
        #region private member variables
        // supports index and hash lookups
        private readonly Hashtable innerHashTable;
        #endregion

        /// <summary>
        /// ReadOnlyDictionaryObjectCollection Constructor.
        /// </summary>
        /// <param name="collection">DictionaryObjectCollection to enumerate.</param>
        public ReadOnlyDictionaryObjectCollection(DictionaryObjectCollection collection)
        {
            // One hashtable holds two kinds of keys, the string name and the boxed int index, so
            // both indexers share it and a name never collides with a number.
            innerHashTable = new Hashtable();
            foreach (DictionaryObject item in collection)
            {
                // A later item with the same name or index overwrites the earlier hashtable entry,
                // but both items stay in InnerList, so enumeration and Count can show more items
                // than the lookups reach; a null Name makes Hashtable throw ArgumentNullException.
                innerHashTable[item.Name] = item;
                innerHashTable[(int)item.Index] = item;
                InnerList.Add(item);
            }
        }

        // ICollection<DictionaryObject>
        public void CopyTo(DictionaryObject[] array, int arrayIndex)
        {
            // Copies in enumeration order, so the array needs room for Count items starting at
            // arrayIndex.
            InnerList.CopyTo(array, arrayIndex);
        }

        public DictionaryObject this[string parameterName]
        {
            get
            {
                // Returns null when no item has this name, because the as cast turns a missing
                // entry into null; a null name throws from Hashtable.
                return innerHashTable[parameterName] as DictionaryObject;
            }
        }

        public DictionaryObject this[int index]
        {
            get
            {
                // The int is a dictionary index key, not a list position: this[5] returns the item
                // whose Index cast to int is 5, wherever it sits in the list, and null if there is
                // none.
                return innerHashTable[index] as DictionaryObject;
            }
        }
        // ICollection<DictionaryObject>
        void ICollection<DictionaryObject>.Add(DictionaryObject item)
        {
            // The content is fixed at construction, so every mutating member of ICollection
            // throws.
            throw new NotSupportedException("Cannot add element to read-only collection.");
        }
        // ICollection<DictionaryObject>
        void ICollection<DictionaryObject>.Clear()
        {
            throw new NotSupportedException("Cannot clear the read-only collection.");
        }
        // ICollection<DictionaryObject>
        bool ICollection<DictionaryObject>.Contains(DictionaryObject item)
        {
            // Contains throws rather than searching; lookups go through the two indexers instead.
            throw new NotSupportedException("Contains operation not supported.");
        }
        // ICollection<DictionaryObject>
        bool ICollection<DictionaryObject>.IsReadOnly
        {
            get
            {
                return true;
            }
        }
        // ICollection<DictionaryObject>
        bool ICollection<DictionaryObject>.Remove(DictionaryObject item)
        {
            throw new NotSupportedException("Cannot remove element from the read-only collection.");
        }
        // ICollection<DictionaryObject>
        IEnumerator<DictionaryObject> IEnumerable<DictionaryObject>.GetEnumerator()
        {
            // Wraps the non-generic list enumerator so generic callers get typed items in the
            // original order.
            return new DictionaryObjectEnumerator(InnerList.GetEnumerator());
        }
        /// <summary>Inner enumerator.</summary>
        private class DictionaryObjectEnumerator : IEnumerator<DictionaryObject>
        {
            private IEnumerator _Enumerator;

            /// <summary>Constructor.</summary>
            /// <param name="enumerator">IEnumerator.</param>
            public DictionaryObjectEnumerator(IEnumerator enumerator)
            {
                _Enumerator = enumerator;
            }

            // IEnumerator<DictionaryObject>
            public DictionaryObject Current
            {
                // InnerList only receives DictionaryObject instances in the constructor, so this
                // cast holds.
                get { return ((DictionaryObject)(_Enumerator.Current)); }
            }

            // IEnumerator<DictionaryObject>
            Object IEnumerator.Current
            {
                get { return _Enumerator.Current; }
            }

            // IEnumerator<DictionaryObject>
            public bool MoveNext()
            {
                return _Enumerator.MoveNext();
            }

            // IEnumerator<DictionaryObject>
            public void Reset()
            {
                _Enumerator.Reset();
            }
            /// <summary>Dispose method.</summary>
            public void Dispose()
            {
            }
        }

        // ICustomTypeDescriptor implmentation
        public TypeConverter GetConverter()
        {
            // Passing true makes TypeDescriptor skip this object's ICustomTypeDescriptor; without
            // it TypeDescriptor would call back into these methods and recurse.
            return TypeDescriptor.GetConverter(this, true);
        }

        // ICustomTypeDescriptor
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        // ICustomTypeDescriptor
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        // ICustomTypeDescriptor
        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        // ICustomTypeDescriptor
        public Object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor from GetProperties is evaluated against this collection.
            return this;
        }

        // ICustomTypeDescriptor
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        // ICustomTypeDescriptor
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored, so a filtered request yields the same full set as
            // the parameterless call.
            return this.GetProperties();
        }

        // ICustomTypeDescriptor
        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
            // Enumerates InnerList, so the grid lists properties in construction order, duplicates
            // included.
            foreach (DictionaryObject item in this)
            {
                ReadOnlyDictionaryObjectCollectionPropertyDescriptor pd =
                    new ReadOnlyDictionaryObjectCollectionPropertyDescriptor(item);
                pdc.Add(pd);
            }
            return pdc;
        }

        // ICustomTypeDescriptor
        public Object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        // ICustomTypeDescriptor
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        // ICustomTypeDescriptor
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        // ICustomTypeDescriptor
        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
    }
}
