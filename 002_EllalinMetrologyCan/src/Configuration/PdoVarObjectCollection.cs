/*
 * Holds PDO variable objects, refusing null items and items the collection already contains, and
 * shows each item as its own entry in a property grid. InsertItem checks every insertion that
 * reaches it, and both CopyTo overloads feed items into another collection of this type. The
 * ICustomTypeDescriptor members pass straight to TypeDescriptor's default lookups for this
 * instance, except GetProperties, which builds one descriptor per item.
 */
using System;
using System.ComponentModel;
using Ellalin.Metrology.Common.Collections;

namespace Ellalin.Metrology.Can.Configuration
{
    [TypeConverter(typeof(PdoVarObjectCollectionTypeConverter))]
    public class PdoVarObjectCollection : CollectionWithEvents<PdoVarObject>, ICustomTypeDescriptor
    {
        #region Public Methods and Properties

        public void CopyTo(PdoVarObjectCollection destination)
        {
            if (object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }

            foreach (PdoVarObject child in this)
            {
                destination.Add(child);
            }
        }

        public void CopyTo(PdoVarObjectCollection destination, int index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }
            // The index may equal destination.Count, which appends: with Count 3, index 3 puts the
            // items after the last one, while index 4 throws.
            if (index < 0 || index > destination.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the source");
            }

            // Each item goes to index + i, so the copied block keeps this collection's order:
            // copying [a, b] at index 1 into [x, y] gives [x, a, b, y].
            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, base[i]);
            }
        }
        #endregion Public Methods and Properties

        #region Protected Methods and Properties

        protected override void InsertItem(int index, PdoVarObject item)
        {
            if (object.Equals(null, item))
            {
                throw new ArgumentNullException("item");
            }

            // Contains compares with the item's Equals, so a distinct object that compares equal
            // to an existing item counts as a duplicate.
            if (this.Contains(item))
            {
                throw new ArgumentException("Collection already contains the element.", "item");
            }

            base.InsertItem(index, item);
        }

        #endregion Protected Methods and Properties

        #region ICustomTypeDescriptor Implementation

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
        /// Returning the collection itself makes it the component that every property descriptor
        /// reads from.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public PropertyDescriptorCollection GetProperties(System.Attribute[] attributes)
        {
            // The attribute filter is ignored; the same per-item list is returned with or without
            // attributes.
            return this.GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Adds one descriptor per item, in collection order; an empty collection yields an
            // empty list.
            PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
            foreach (PdoVarObject child in this)
            {
                PdoVarObjectCollectionPropertyDescriptor descriptor = new PdoVarObjectCollectionPropertyDescriptor(child);
                collection.Add(descriptor);
            }
            return collection;
        }


        public object GetEditor(System.Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        #endregion ICustomTypeDescriptor Implementation
    }
}
