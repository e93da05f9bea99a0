namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;//icustomtypedescriptor

    /// <summary>
    /// Custom implementation of a generic collection class for the 
    /// access to status parameters based on a type converter.
    /// </summary>
    [TypeConverter(typeof(ReadOnlyArrayObjectCollectionTypeConverter))]
    public sealed class ReadOnlyArrayObjectCollection : ReadOnlyCollectionBase, ICollection<ArrayObject>, ICustomTypeDescriptor
    {
        private readonly Hashtable innerHashTable;

        #region Constructors
        public ReadOnlyArrayObjectCollection(DictionaryObjectCollection collection)
        {
            this.innerHashTable = new Hashtable();

            //add all array objects to the collection.
            foreach (DictionaryObject entry in collection)
            {
                if (entry.GetType() == typeof(ArrayObject))
                {
                    innerHashTable[entry.Name] = entry;
                    innerHashTable[(int)entry.Index] = entry;
                    InnerList.Add(entry);
                }
            }
        }
        #endregion //Constructors

        #region ICollection<ArrayObject>
        public void CopyTo(ArrayObject[] array, int arrayIndex)
        {
            InnerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the <see cref="ArrayObject"/> with the specified parameter name.
        /// </summary>
        /// <value></value>
        public ArrayObject this[string parameterName]
        {
            get { return innerHashTable[parameterName] as ArrayObject; }
        }

        /// <summary>
        /// Gets the <see cref="ArrayObject"/> with the specified index.
        /// </summary>
        /// <value></value>
        public ArrayObject this[int index]
        {
            get { return innerHashTable[index] as ArrayObject; }
        }

        void ICollection<ArrayObject>.Add(ArrayObject item)
        {
            throw new NotSupportedException("Cannot add element to read-only collection.");
        }
        void ICollection<ArrayObject>.Clear()
        {
            throw new NotSupportedException("Cannot clear the read-only collection.");
        }
        bool ICollection<ArrayObject>.Contains(ArrayObject item)
        {
            throw new NotSupportedException("Contains operation not supported.");
        }
        bool ICollection<ArrayObject>.IsReadOnly
        {
            get { return true; }
        }
        bool ICollection<ArrayObject>.Remove(ArrayObject item)
        {
            throw new NotSupportedException("Cannot remove element from the read-only collection.");
        }
        #endregion //ICOllection<ArrayObject>

        #region IEnumerable<ArrayObject>

        IEnumerator<ArrayObject> IEnumerable<ArrayObject>.GetEnumerator()
        {
            return new ArrayObjectEnumerator(InnerList.GetEnumerator());
        }

        private class ArrayObjectEnumerator : IEnumerator<ArrayObject>
        {
            private IEnumerator _Enumerator;

            public ArrayObjectEnumerator(IEnumerator enumerator)
            {
                this._Enumerator = enumerator;
            }

            public ArrayObject Current
            {
                get { return (ArrayObject)_Enumerator.Current; }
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
        #endregion //IEnumerable<ArrayObject>
        #region ICustomTypeDescriptor
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Returns an object that represents the property owner.
        /// </summary>
        /// <param name="pd">A PropertyDescriptor that represents the property whose owner is to be found.</param>
        /// <returns>An object that represents the owner of the specified property.</returns>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        /// <summary>
        /// Returns a collection of property descriptors for the object represented by this type descriptor.
        /// </summary>
        /// <returns>A PropertyDescriptorCollection containing the property descriptions for the object represented by this type descriptor.</returns>
        public PropertyDescriptorCollection GetProperties()
        {
            var props = new PropertyDescriptorCollection(null);
            foreach (ArrayObject entry in this)
            {
                var descriptor = new ReadOnlyArrayObjectCollectionPropertyDescriptor(entry);
                props.Add(descriptor);
            }

            return props;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Returns the default property for the object represented by this type descriptor.
        /// </summary>
        /// <returns>A PropertyDescriptor that represents the default property for the object represented by this type descriptor.</returns>
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Returns the class name for this instance of a type.
        /// </summary>
        /// <returns>The class name, or null, if the class name should not exist.</returns>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        #endregion
    }
}
