/*
 * Holds VarObject parameters in an event-raising collection and finds them by name, by dictionary
 * index, or by index plus sub-index. Each lookup is a linear scan in stored order, and the first
 * match wins. The InsertItem override rejects null items and items the collection already
 * contains. For property grids, the converter shows a count summary, and GetProperties exposes one
 * VarObjectCollectionPropertyDescriptor per element. The other ICustomTypeDescriptor members
 * return TypeDescriptor's default metadata for this instance.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Globalization;

using Ellalin.Metrology.Common.Collections;

#endregion

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Provides type conversions for VarObjectCollection objects.
    /// </summary>
    public class VarObjectCollectionTypeConverter : ExpandableObjectConverter
    {
        #region ExpandableObjectConverter Overrides

        /// <summary>
        /// For string targets, a null collection gives an empty string, and five elements give "Var
        /// Objects, count - 5". A null destinationType is rejected before anything else, and
        /// non-string targets are passed to the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(System.String))
            {
                VarObjectCollection VarObjectCollection = (VarObjectCollection)value;
                
                // For null collections, return empty string
                if (VarObjectCollection == null)
                {
                    return String.Empty;
                }
                return "Var Objects, count - " + VarObjectCollection.Count;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }

    /// <summary>
    /// Collection of variable type parameter objects. 
    /// </summary>
    [TypeConverter(typeof(VarObjectCollectionTypeConverter))]
    [Serializable]
    public class VarObjectCollection : CollectionWithEvents<VarObject>, ICustomTypeDescriptor
    {
        #region Construction

        public VarObjectCollection() : base()
        {
        }

        /// <summary>
        /// The copy constructor adds the same VarObject references in the source's order, so both
        /// collections share their element objects.
        /// </summary>
        public VarObjectCollection(VarObjectCollection sourceCollection)
            : this()
        {
            foreach (VarObject parameter in sourceCollection)
            {
                Add(parameter);
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns true if the Collection contains a VarObject with the specified
        /// parameter name, else returns false.
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public bool Contains(string parameterName)
        {
            // Null and empty names match nothing and return false without scanning. Otherwise
            // names are compared with ==, which is an exact, case-sensitive string comparison.
            if (Object.Equals(null, parameterName))
            {
                return false;
            }
            if (Object.Equals(String.Empty, parameterName))
            {
                return false;
            }
            foreach (VarObject parameter in this)
            {
                if (parameter.Name == parameterName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on dictionary Index alone, so an element with any sub-index under that index
        /// counts.
        /// </summary>
        public bool Contains(int dictionaryIndex)
        {
            foreach (VarObject parameter in this)
            {
                if (parameter.Index == dictionaryIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when one element matches both the dictionary index and the sub-index.
        /// </summary>
        public bool Contains(int dictionaryIndex, int subIndex)
        {
            foreach (VarObject parameter in this)
            {
                if (parameter.Index == dictionaryIndex && parameter.SubIndex == subIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shortcut for sub-index 0 of the given dictionary index.
        /// </summary>
        public VarObject GetVarObjectByDictionaryIndex(int index)
        {
            return GetVarObjectByDictionaryIndex(index, 0);
        }

        /// <summary>
        /// These unsigned overloads are marked not CLS-compliant because they take UInt16. Their
        /// values always lie within the ranges checked by the int overload they call.
        /// </summary>
        [CLSCompliant(false)]
        public VarObject GetVarObjectByDictionaryIndex(UInt16 index)
        {
            return GetVarObjectByDictionaryIndex(index, (byte)0);
        }

        [CLSCompliant(false)]
        public VarObject GetVarObjectByDictionaryIndex(UInt16 index, byte subIndex)
        {
            return GetVarObjectByDictionaryIndex(index, (int)subIndex);
        }

        /// <summary>
        /// Arguments are validated before scanning: the sub-index must be 0 to 255 and the index 0
        /// to 65535. For example, (65536, 0) throws, while a valid pair with no matching element
        /// returns null.
        /// </summary>
        public VarObject GetVarObjectByDictionaryIndex(int index, int subIndex)
        {
            if (subIndex > 255 || subIndex < 0)
            {
                throw new ArgumentOutOfRangeException("subIndex", subIndex, "Specified sub index is not valid for a var object.");
            }
            if (index > UInt16.MaxValue || index < 0)
            {
                throw new ArgumentOutOfRangeException("index", index, "Specified index is not valid for a var object.");
            }
            foreach (VarObject parameter in this)
            {
                if (index == parameter.Index && subIndex == parameter.SubIndex)
                {
                    return parameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the index in the Collection for the VarObject with the
        /// specified parameterName, if found, otherwise returns -1.
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public int IndexOf(string parameterName)
        {
            // Unlike Contains(string), a null or empty name throws here. Contains is checked
            // first, so a missing name returns -1 after one scan. A found name is scanned for
            // again, and its position is then taken from IndexOf(VarObject).
            if (Object.Equals(null, parameterName))
            {
                throw new ArgumentNullException("parameterName");
            }
            if (parameterName.Length == 0)
            {
                throw new ArgumentException("Parameter cannot be equal to the empty string.", "parameterName");
            }
            if (Contains(parameterName))
            {
                foreach (VarObject parameter in this)
                {
                    if (parameterName == parameter.Name)
                    {
                        return IndexOf(parameter);
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the position of the first element matching both values, or -1. The values are
        /// not range-checked, so out-of-range values simply find nothing.
        /// </summary>
        public int IndexOf(int index, int subIndex)
        {
            foreach (VarObject parameter in this)
            {
                if (parameter.Index == index && parameter.SubIndex == subIndex)
                {
                    return IndexOf(parameter);
                }
            }
            return -1;
        }

        /// <summary>
        /// Copies the contents of this collection into the destination
        /// Collection.
        /// </summary>
        /// <param name="destination">Collection which will receive copied elements.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void CopyTo(VarObjectCollection destination)
        {
            // Appends each element to destination in this collection's order, adding the same
            // references rather than copies.
            if (Object.Equals(null, destination))
            {
                throw new ArgumentNullException("destination");
            }
            foreach (VarObject item in this)
            {
                destination.Add(item);
            }
        }

        /// <summary>
        /// Copies the contents of this collection into the destination
        /// Collection.
        /// </summary>
        /// <param name="destination">Collection to receive the copied elements.</param>
        /// <param name="index">Index in the destination where this collection's 
        /// elements will be inserted.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void CopyTo(VarObjectCollection destination, int index)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination", "destination is null");
            }
            // The index may equal destination.Count, which appends. With two items in destination,
            // index 2 is accepted and index 3 throws. The elements then go to index, index+1 and
            // so on, keeping this collection's order.
            if (index < 0 || index > destination.Count)
            {
                throw new ArgumentOutOfRangeException("index", index, " index is not "
                    + "a valid index in the source");
            }
            for (int i = 0; i < this.Count; i++)
            {
                destination.Insert(index + i, this[i]);
            }
        }

        #endregion

        #region CollectionWithEvents Overrides

        /// <summary>
        /// Every insertion is rejected if the item is null or if the base Contains(item) already
        /// finds it. This keeps each element in the collection at most once.
        /// </summary>
        protected override void InsertItem(int index, VarObject item)
        {
            if (Object.Equals(null, item))
            {
                throw new ArgumentNullException("item");
            }
            if (this.Contains(item))
            {
                throw new ArgumentException("Collection already contains the element.", "item");
            }
            base.InsertItem(index, item);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the VarObject element with the specified parameterName from
        /// the collection. If the element is not found, this function returns
        /// a null reference.
        /// </summary>
        /// <param name="parameterName">The parameterName used to identify the VarObject.</param>
        /// <returns>A VarObject with the specified parameterName.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public VarObject this[string parameterName]
        {
            get
            {
                // A null or empty name throws, unlike Contains(string). A name with no match
                // returns null, and if names repeat, the first match in stored order is returned.
                if (Object.Equals(null, parameterName))
                {
                    throw new ArgumentNullException("nodeId");
                }
                if (parameterName.Length == 0)
                {
                    throw new ArgumentException("Parameter cannot be equal to the empty string.", "parameterName");
                }
                foreach (VarObject parameter in this)
                {
                    if (parameter.Name == parameterName)
                    {
                        return parameter;
                    }
                }
                return null;
            }
        }
        #endregion

        #region ICustomTypeDescriptor Methods

        /// <summary>
        /// Passing true to these TypeDescriptor calls skips this class's own custom type
        /// descriptor. The calls therefore get default metadata and do not call back into these
        /// methods.
        /// </summary>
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

        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// The descriptors from GetProperties describe this collection, so the collection itself
        /// owns every property.
        /// </summary>
        public Object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// The attribute filter is ignored, so filtered and unfiltered requests get the same list
        /// of element properties.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        /// <summary>
        /// Builds a new descriptor collection on each call, with one descriptor per element in
        /// stored order. Expanding the collection therefore lists its VarObject elements instead of
        /// its CLR properties, and an empty collection gives an empty set.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
            VarObjectCollectionPropertyDescriptor describedObject;
            foreach (VarObject parameter in this)
            {
                describedObject = new VarObjectCollectionPropertyDescriptor(parameter);
                collection.Add(describedObject);
            }
            return collection;
        }

        public Object GetEditor(Type editorBaseType)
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

        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        #endregion
    }
}
