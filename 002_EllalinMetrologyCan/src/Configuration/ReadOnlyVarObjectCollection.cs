/*
 * Holds a fixed set of VarObjects built from dictionary objects, flattening each ArrayObject into
 * its sub elements, and finds them by position, by parameter name or by CAN index and sub index. A
 * private Hashtable serves both the name lookup and the index lookup, while the base class's
 * InnerList keeps insertion order for enumeration and positional access. The
 * ICollection<VarObject> members Add, Clear, Contains and Remove throw NotSupportedException, so
 * the constructor is the only caller of the private Add. Through ICustomTypeDescriptor each
 * contained VarObject is exposed as its own property, so a property grid shows the collection as a
 * list of parameters.
 */
namespace Ellalin.Metrology.Can.Configuration
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	
	
	[TypeConverterAttribute(typeof(ReadOnlyVarObjectCollectionTypeConverter))]
	public sealed class ReadOnlyVarObjectCollection : ReadOnlyCollectionBase, ICollection<VarObject>,
	                                         IEnumerable<VarObject>, ICustomTypeDescriptor
	{
		/// <summary>
		/// Keys of two kinds share this table: parameter name strings and boxed integers of index +
		/// (subIndex &lt;&lt; 16). A later object with the same name or key replaces the earlier
		/// entry here, while InnerList keeps both.
		/// </summary>
		private readonly Hashtable innerHashTable;

		public ReadOnlyVarObjectCollection(IEnumerable<DictionaryObject> collection)
		{
			innerHashTable = new Hashtable();
			// Objects that are neither VarObject nor ArrayObject are skipped, and an ArrayObject
			// contributes each of its SubElements rather than itself.
			foreach (DictionaryObject obj in collection)
			{
				VarObject varObj = obj as VarObject;
				ArrayObject arrObj = obj as ArrayObject;
				if (varObj != null)
				{
					Add(varObj);
				}
				else if (arrObj != null)
				{
					VarObjectCollection coll = arrObj.SubElements;
					foreach (VarObject item in coll)
					{
						Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Wraps the non-generic InnerList enumerator to serve IEnumerable&lt;VarObject&gt;.
		/// Current casts each element, and Dispose has nothing to release.
		/// </summary>
		private class VarObjectEnumerator : IEnumerator<VarObject>
		{
			private IEnumerator _Enumerator;

			public VarObjectEnumerator(IEnumerator enumerator)
			{
				_Enumerator = enumerator;
			}

			#region IEnumerator<VarObject> Members

			public VarObject Current
			{
				get
				{
					return (VarObject)_Enumerator.Current;
				}
			}

			#endregion

			#region IEnumerator Members

			object IEnumerator.Current
			{
				get
				{
					return _Enumerator.Current;
				}
			}

			public bool MoveNext()
			{
				return _Enumerator.MoveNext();
			}

			public void Reset()
			{
				_Enumerator.Reset();
			}

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}

		public VarObject GetVarObjectByIndex(int index)
		{
			return GetVarObjectByIndex(index, 0);
		}

		[CLSCompliant(false)]
		public VarObject GetVarObjectByIndex(ushort index)
		{
			return GetVarObjectByIndex(index, (byte)0);
		}

		[CLSCompliant(false)]
		public VarObject GetVarObjectByIndex(ushort index, byte subIndex)
		{
			return GetVarObjectByIndex(index, (int)subIndex);
		}

		/// <summary>
		/// Both arguments are range-checked before the key is built, so an index outside 0..0xFFFF
		/// or a sub index outside 0..0xFF throws rather than colliding with another key. Example:
		/// index 0x607D with sub index 2 gives 0x607D + 0x20000 = 0x2607D.
		/// </summary>
		public VarObject GetVarObjectByIndex(int index, int subIndex)
		{
			if (subIndex > 0xff || subIndex < 0)
			{
				throw new ArgumentOutOfRangeException("subIndex", subIndex,
				                                      "Specified sub index is not valid for a var object.");
			}

			if (index > 0xffff || index < 0)
			{
				throw new ArgumentOutOfRangeException("index", index, "Specified index is not valid for a var object.");
			}

			// Returns null when no object has this key, because the as cast yields null for a
			// missing entry.
			return innerHashTable[index + (subIndex << 16)] as VarObject;
		}

		[CLSCompliant(false)]
		public VarObject GetVarObjectByIndex(CanIndex index)
		{
			return GetVarObjectByIndex(index.Index, index.SubIndex);
		}

		public void CopyTo(VarObject[] array, int arrayIndex)
		{
			InnerList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Stores the object under its name and under the combined index key, then appends it to
		/// InnerList. The return value is its position in InnerList.
		/// </summary>
		private int Add(VarObject value)
		{
			innerHashTable[value.Name] = value;
			// Uses the same key formula as GetVarObjectByIndex(int, int), so an object can be
			// found again by the index and sub index it carries.
			innerHashTable[(value.Index + (value.SubIndex << 16))] = value;
			return InnerList.Add(value);
		}


		public VarObject this[string parameterName]
		{
			get { return innerHashTable[parameterName] as VarObject; }
		}

		/// <summary>
		/// Positional access is in insertion order, and an out-of-range position throws from the
		/// underlying list.
		/// </summary>
		public VarObject this[int index]
		{
			get { return InnerList[index] as VarObject; }
		}

		#region ICollection<VarObject> Members

		void ICollection<VarObject>.Add(VarObject item)
		{
			throw new NotSupportedException("Cannot add element to read-only collection.");
		}

		void ICollection<VarObject>.Clear()
		{
			throw new NotSupportedException("Cannot clear the read-only collection.");
		}

		bool ICollection<VarObject>.Contains(VarObject item)
		{
			throw new NotSupportedException("Contains operation not supported.");
		}

		bool ICollection<VarObject>.IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<VarObject>.Remove(VarObject item)
		{
			throw new NotSupportedException("Cannot remove element from the read-only collection.");
		}

		#endregion

		#region IEnumerable<VarObject> Members

		/// <summary>
		/// Walks the same InnerList as the base class's non-generic enumerator, so both enumerators
		/// see the same order.
		/// </summary>
		IEnumerator<VarObject> IEnumerable<VarObject>.GetEnumerator()
		{
			return new VarObjectEnumerator(InnerList.GetEnumerator());
		}

		#endregion

		#region ICustomTypeDescriptor Members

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
		/// Every property descriptor this class hands out describes a member of the collection
		/// itself, so the collection is returned as owner.
		/// </summary>
		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		/// <summary>
		/// The attribute filter is not applied; the result is the same per-object collection as the
		/// parameterless overload.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return GetProperties();
		}

		/// <summary>
		/// Builds a fresh collection on each call, with one descriptor per contained VarObject in
		/// InnerList order. An object hidden from name lookup by a duplicate name still appears
		/// here.
		/// </summary>
		public PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection propColl = new PropertyDescriptorCollection(null);
			foreach (VarObject varObject in this)
			{
				ReadOnlyVarObjectCollectionPropertyDescriptor propDesc = new ReadOnlyVarObjectCollectionPropertyDescriptor(varObject);
				propColl.Add(propDesc);
			}
			return propColl;
		}

		public object GetEditor(Type editorBaseType)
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
		#endregion
	}
}
