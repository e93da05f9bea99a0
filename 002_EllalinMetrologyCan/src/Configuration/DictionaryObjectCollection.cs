using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Reflection;
using Ellalin.Metrology.Common.Collections;
using Ellalin.Metrology.Can.DS301;


namespace Ellalin.Metrology.Can.Configuration {
	/// <summary>Collection of node dictionary objects.</summary>
	/// <remarks>Current implementation is not thread safe.</remarks>
	[TypeConverter(typeof(DictionaryObjectCollectionTypeConverter))]
	public class DictionaryObjectCollection : CollectionWithEvents<DictionaryObject>,
		ICustomTypeDescriptor {
		/// <summary>Determines whether the collection contains an element with a specified index.</summary>
		/// <param name="index">The index of the element.</param>
		/// <returns>True is the collection contains an element with the specified index, else false.</returns>
		public bool Contains(int index) {
			foreach (DictionaryObject entry in this) {
				if (entry.Index == index) return true;
			}

			return false;
		}

		/// <summary>Determines whether the collection contains an element with a specified name.</summary>
		/// <param name="parameterName">The name of the element.</param>
		/// <returns>True is the collection contains an element with the specified name, else false.</returns>
		public bool Contains(string parameterName) {
			foreach (DictionaryObject entry in this) {
				if (entry.Name == parameterName) return true;
			}

			return false;
		}

		/// <summary>Gets the position of the object in the dictionary with a specified index, if the object exists.</summary>
		/// <param name="index">The index to locate in the dictionary.</param>
		/// <returns>
		/// 	The zero-based index of the object in the dictionary with the specified index,
		/// 	if the object exists; otherwise, -1.
		/// </returns>
		public int IndexOf(int index) {
			foreach (DictionaryObject entry in this) {
				if (entry.Index == index) return IndexOf(entry);
			}

			return -1;
		}

		/// <summary>
		/// Gets the position of the object in the dictionary with a specified parameter name,
		/// if the object exists.
		/// </summary>
		/// <param name="parameterName">The name to locate in the dictionary.</param>
		/// <returns>
		/// 	The zero-based index of the object in the dictionary with the specified name,
		/// 	if the object exists; otherwise, -1.
		/// </returns>
		public int IndexOf(string parameterName) {
			foreach (DictionaryObject entry in this) {
				if (entry.Name == parameterName) return IndexOf(entry);
			}

			return -1;
		}

		/// <summary>
		/// Copies the entire collection to a compatible collection beginning at the
		/// zero-based target index.
		/// </summary>
		/// <param name="destination">The destination collection to copy to.</param>
		/// <exception cref="ArgumentNullException">
		/// The destination collection is a null reference.
		/// </exception>
		public void CopyTo(DictionaryObjectCollection destination) {
			if (destination == null) {
				throw new ArgumentNullException(
					"destination",
					"Dictionary object collection copy destination is a null reference."
				);
			}

			// walk through adding objects to the end of the destination, via Add()
			foreach (DictionaryObject entry in this) {
				destination.Add(entry);
			}
		}

		/// <summary>Copies the source collection to a destination collection.</summary>
		/// <param name="destination">
		/// 	The destination collection to copy the collection to.
		/// </param>
		/// <param name="index">
		/// 	The zero-based index of where to start inserting objects in the destination collection.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// 	The destination is a null reference.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		/// 	Argument is out of range.
		/// </exception>
		public void CopyTo(DictionaryObjectCollection destination, int index) {
			if (destination == null) {
				throw new ArgumentNullException("destination", "destination is null");
			}
			if (index < 0 || index > destination.Count) {
				throw new ArgumentOutOfRangeException("index", index, " index is not a valid index in the destination");
			}

			for (int i = 0; i < this.Count; i++) {
				destination.Insert(index + i, this[i]);
			}
		}

		/// <summary>Inserts an element into the collection at the specified index.</summary>
		/// <param name="index">
		/// The zero-based index where the item should be inserted.
		/// </param>
		/// <param name="item">The element to insert.</param>
		/// <exception cref="ArgumentException">item is a duplicate in the collection.</exception>
		protected override void InsertItem(int index, DictionaryObject item) {
			if (Contains(item)) throw new ArgumentException("Collection already contains the element.", "item");

			base.InsertItem(index, item);
		}

		// ICustomTypeDescriptor methods

		/// <summary>Gets the default type converter for the node dictionary object collection.</summary>
		public TypeConverter GetConverter() {
			return TypeDescriptor.GetConverter(this, true);
		}

		/// <summary>
		/// Gets the events of the node dictionary object collection
		/// using the specified attributes as a filter.
		/// </summary>
		/// <param name="attributes">
		/// 	An array of attributes to use as a filter.
		///   This can be a null reference (Nothing in Visual Basic).
		/// </param>
		public EventDescriptorCollection GetEvents(Attribute[] attributes) {
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		/// <summary>
		/// Gets the events of the node dictionary object collection.
		/// </summary>
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
			return TypeDescriptor.GetEvents(this, true);
		}

		/// <summary>
		/// Gets the component name of the node dictionary object collection.
		/// </summary>
		public string GetComponentName() {
			return TypeDescriptor.GetComponentName(this, true);
		}

		/// <summary>
		/// Gets the node dictionary object collection
		/// as the owner of the specified property descriptor.
		/// </summary>
		public object GetPropertyOwner(PropertyDescriptor pd) {
			return this;
		}

		/// <summary>
		/// Gets the attributes of the node dictionary object collection.
		/// </summary>
		public AttributeCollection GetAttributes() {
			return TypeDescriptor.GetAttributes(this, true);
		}

		/// <summary>
		/// Gets a property descriptor for each object in the node dictionary
		/// object collection; the attribute filter is ignored.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
			return GetProperties();
		}

		/// <summary>
		/// Gets a property descriptor for each object in the node dictionary
		/// object collection.
		/// </summary>
		public PropertyDescriptorCollection GetProperties() {
			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
			foreach (DictionaryObject entry in this) {
				DictionaryObjectCollectionPropertyDescriptor pd = new
					DictionaryObjectCollectionPropertyDescriptor(entry);
				pdc.Add(pd);
			}
			return pdc;
		}

		/// <summary>
		/// Gets the editor of a specified type to use for editing the current dictionary
		/// object collection.
		/// </summary>
		/// <param name="editorBaseType">
		/// A <see cref="System.Type"/> that represents the editor to retrieve.
		/// </param>
		public object GetEditor(Type editorBaseType) {
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		/// <summary>
		/// Gets the default property of the
		/// node dictionary object collection.
		/// </summary>
		public PropertyDescriptor GetDefaultProperty() {
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		/// <summary>
		/// Gets the event descriptor for the default event of the
		/// node dictionary object collection.
		/// </summary>
		public EventDescriptor GetDefaultEvent() {
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		/// <summary>Returns the class name of this instance of a component.</summary>
		public string GetClassName() {
			return TypeDescriptor.GetClassName(this, true);
		}
	}
}
