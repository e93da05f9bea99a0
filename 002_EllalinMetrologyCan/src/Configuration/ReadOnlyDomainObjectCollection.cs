/*
 * Builds a read-only view of only the DomainObject entries of a DictionaryObjectCollection. Each
 * entry is kept in InnerList in source order, for enumeration and CopyTo. Each entry is also
 * indexed in one Hashtable both by name and by its dictionary index as an int. Every mutating
 * member of ICollection<DomainObject> throws NotSupportedException, and so does Contains.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ellalin.Metrology.Can.Configuration
{
	public sealed class ReadOnlyDomainObjectCollection : System.Collections.ReadOnlyCollectionBase, ICollection<DomainObject>
	{
		/// <summary>
		/// Keys are strings and boxed ints. The string "5" and the int 5 are unequal, so names and
		/// indices never collide. With a duplicate name or index, the later object replaces the
		/// earlier one here, but both stay in InnerList.
		/// </summary>
		private readonly Hashtable innerHashTable;

		public ReadOnlyDomainObjectCollection(DictionaryObjectCollection collection)
		{
			innerHashTable = new Hashtable();
			foreach (DictionaryObject dictObj in collection)
			{
				if (dictObj is DomainObject)
				{
					innerHashTable[dictObj.Name] = dictObj;
					// Storing the key as a boxed int is what lets this[int] find it with an int
					// argument.
					innerHashTable[(int)dictObj.Index] = dictObj;
					InnerList.Add(dictObj);
				}
			}
		}

		public void CopyTo(DomainObject[] array, int arrayIndex)
		{
			InnerList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Returns null when no entry has that name.
		/// </summary>
		public DomainObject this[string parameterName]
		{
			get
			{
				return innerHashTable[parameterName] as DomainObject;
			}
		}

		/// <summary>
		/// Looks up by dictionary index, not by list position. With entries at 0x1000 and 0x1018,
		/// this[0] is null and this[0x1018] returns the second entry.
		/// </summary>
		public DomainObject this[int index]
		{
			get
			{
				return innerHashTable[index] as DomainObject;
			}
		}

		#region ICollection<DomainObject> Members

		void ICollection<DomainObject>.Add(DomainObject item)
		{
			throw new System.NotSupportedException("Cannot add element to read-only collection.");
		}

		void ICollection<DomainObject>.Clear()
		{
			throw new System.NotSupportedException("Cannot clear the read-only collection.");
		}

		bool ICollection<DomainObject>.Contains(DomainObject item)
		{
			throw new System.NotSupportedException("Contains operation not supported.");
		}

		bool ICollection<DomainObject>.IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<DomainObject>.Remove(DomainObject item)
		{
			throw new System.NotSupportedException("Cannot remove element from the read-only collection.");
		}

		#endregion

		#region IEnumerable<DomainObject> Members

		/// <summary>
		/// Typed enumeration follows InnerList order.
		/// </summary>
		IEnumerator<DomainObject> IEnumerable<DomainObject>.GetEnumerator()
		{
			return new DomainObjectEnumerator(this.InnerList.GetEnumerator());
		}

		#endregion

		#region DomainObjectEnumerator nested class

		private class DomainObjectEnumerator : IEnumerator<DomainObject>
		{
			private IEnumerator _Enumerator;

			public DomainObjectEnumerator(IEnumerator enumerator)
			{
				_Enumerator = enumerator;
			}

			#region IEnumerable<DomainObject> Members

			public DomainObject Current
			{
				// The cast holds because the constructor adds only DomainObject instances to
				// InnerList.
				get { return ((DomainObject)(_Enumerator.Current)); }
			}

			#endregion

			#region IEnumerable Members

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

			#endregion

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion
		}

		#endregion
	}
}
