using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
	/// <summary>
	/// One-directional, read-only collection of <see cref="PdoMap"/> objects.
	/// </summary>
	[TypeConverter( typeof( ReadOnlyPdoMapCollectionTypeConverter ) )]
	public sealed class ReadOnlyPdoMapCollection : System.Collections.ReadOnlyCollectionBase, ICollection<PdoMap>, ICustomTypeDescriptor
	{
		/// <summary>
		/// Constructor for the <see cref="ReadOnlyPdoMapCollection"/>.
		/// </summary>
		/// <param name="collection">PdoMap[] to be assigned to collection.</param>
		public ReadOnlyPdoMapCollection( PdoMap[] collection )
		{
			InnerList.AddRange( collection );
		}

		/// <summary>
		/// Copies the entire collection to a one-dimensional array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from the ReadOnlyPdoMapCollection array. The Array must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in dest at which copying begins.</param>
		public void CopyTo( PdoMap[] array, int arrayIndex )
		{
			InnerList.CopyTo( array, arrayIndex );
		}

		/// <summary>
		/// Indexer to get items within this collection using the Pdo parameter name.
		/// Note that the indexer does not set the PropertyMap and is therefore read-only.
		/// </summary>
		/// <param name="parameterName">String name of the Pdo parameter (e.g. ChannelOpenMode)</param>
		/// <returns>Returns the <see cref="PdoMap"/>, null if not found.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown when parameter name is not defined (null).
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Thrown when parameter name is empty (length zero).
		/// </exception>
		public PdoMap this[string parameterName]
		{
			get
			{
				if( parameterName == null )
				{
					throw new ArgumentNullException( "parameter name", "ReadOnlyPdoMapCollection.get_Item" );
				}

				if( parameterName.Length == 0 )
				{
					throw new ArgumentException( "The parameter name cannot be the empty string.", "parameterName" );
				}

				foreach( PdoMap pdoMap in this.InnerList )
				{
					if( pdoMap.IsEnabled )
                    {
						foreach( PdoVarObject pdoVarObject in pdoMap.PdoVarObjects )
						{
							if( pdoVarObject.MappedObject.Name == parameterName )
							{
								return pdoMap;
							}
						}
                    }
				}
				return null;
			}
		}

		/// <summary>
		/// Indexer to get items of the collection.
		/// </summary>
		/// <param name="index">Index value (1-511) of the element to get. First index is one (1), last is 511.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Thrown if the index is out of range.
		/// </exception>
		/// <returns>Returns the <see cref="PdoMap"/>, null if not found.</returns>
		public PdoMap this[int index]
		{
			get
			{
				if( ( index <= 0 ) || ( index >= 512 ) )
				{
					throw new ArgumentOutOfRangeException( "index", index, "ReadOnlyPdoMapCollection.get_Item, pdo index out of range." );
				}

				PdoMap pdoMapOut = null;
				foreach( PdoMap pdoMap in this.InnerList )
				{
					if( pdoMap.PdoType == PdoType.Transmission )
					{
						if( pdoMap.CommunicationRecordIndex != ( index - 1 + 6144 ) )
						{
							continue;
						}
						else
						{
							pdoMapOut = pdoMap;
							break;
						}
					}
					else
					{
						if( pdoMap.CommunicationRecordIndex == ( index - 1 + 5120 ) )
						{
							pdoMapOut = pdoMap;
							break;
						}
					}
				}
				return pdoMapOut;
			}
		}

		/// <summary>
		/// Method to indicate the interface compliance to ICollection.
		/// This pdoMap is read-only so does not currently support this interface.
		/// </summary>
		void ICollection<PdoMap>.Add( PdoMap item )
		{
			throw new NotSupportedException( "Cannot add element to read-only collection." );
		}

		/// <summary>
		/// Not supported; the collection is read-only.
		/// </summary>
		void ICollection<PdoMap>.Clear()
		{
			throw new NotSupportedException( "Cannot clear the read-only collection." );
		}

		/// <summary>
		/// Method to indicate the interface compliance to ICollection.
		/// This pdoMap is read-only so does not currently support this interface.
		/// </summary>
		bool ICollection<PdoMap>.Contains( PdoMap item )
		{
			throw new NotSupportedException( "Contains operation not supported." );
		}

		/// <summary>
		/// Flag to indicate access to this collection is read-only.
		/// </summary>
		bool ICollection<PdoMap>.IsReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// Not supported; the collection is read-only.
		/// </summary>
		bool ICollection<PdoMap>.Remove( PdoMap item )
		{
			throw new NotSupportedException( "Cannot remove element from the read-only collection." );
		}

		/// <summary>
		/// Returns enumerator of the collection.
		/// </summary>
		IEnumerator<PdoMap> IEnumerable<PdoMap>.GetEnumerator()
		{
			return new PdoMapEnumerator( this.InnerList.GetEnumerator() );
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Gets a type converter for this object.
		/// </summary>
		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter( this, true );
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns the events for this instance of the component using the specified attribute array as a filter.
		/// </summary>
		/// <param name="attributes">An array of attributes to use as a filter.</param>
		/// <returns>An <see cref="EventDescriptorCollection"/> with the events that match the specified attributes for this component.</returns>
		public EventDescriptorCollection GetEvents( Attribute[] attributes )
		{
			return TypeDescriptor.GetEvents( this, attributes, true );
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns the events for this instance of a component.
		/// </summary>
		/// <returns>An <see cref="EventDescriptorCollection"/> with the events for this component.</returns>
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents( this, true );
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns the name of this instance of a component.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the name of this instance of the component, or null if the component does not have a name.</returns>
		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName( this, true );
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns an object that represents the owner of the specified property.
		/// </summary>
		/// <param name="pd">The <see cref="PropertyDescriptor"/> for which to retrieve the owner.</param>
		/// <returns>An <see cref="Object"/> that represents the owner of the specified property.</returns>
		public object GetPropertyOwner( PropertyDescriptor pd )
		{
			return this;
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns a collection of custom attributes for this instance of a component.
		/// </summary>
		/// <returns>An <see cref="AttributeCollection"/> containing the attributes for this object.</returns>
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes( this, true );
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns the properties of this instance of a component filtered by the given set of attributes.
		/// </summary>
		/// <param name="attributes">An array of type <see cref="Attribute"/> to filter against.</param>
		/// <returns>A <see cref="PropertyDescriptorCollection"/> containing the properties that match the specified list of attributes.</returns>
		public PropertyDescriptorCollection GetProperties( Attribute[] attributes )
		{
			return GetProperties();
		}

		/// <summary>
		/// Returns a collection of property descriptors that represents the properties on the object.
		/// </summary>
		/// <returns>A <see cref="PropertyDescriptorCollection"/> containing the properties for this object.</returns>
		public PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection( null );

			ReadOnlyPdoMapCollectionPropertyDescriptor pd;

			foreach( PdoMap pdo in this )
			{
				pd = new ReadOnlyPdoMapCollectionPropertyDescriptor( pdo );
				pdc.Add( pd );
			}

			return pdc;
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns an editor of the specified type for this instance of a component.
		/// </summary>
		/// <param name="editorBaseType">A Type that represents the editor for this object.</param>
		/// <returns>An <see cref="Object"/> of the specified type that is the editor for this object, or null if the editor cannot be found.</returns>
		public object GetEditor( Type editorBaseType )
		{
			return TypeDescriptor.GetEditor( this, editorBaseType, true );
		}

		/// <summary>
		/// Implements the <see cref="ICustomTypeDescriptor"/> interface to support designer functionality.
		/// Returns the default property for this instance of a component.
		/// </summary>
		/// <returns>A <see cref="PropertyDescriptor"/> that represents the default property for this object, or a null reference (Nothing in Visual Basic) if this object does not have properties.</returns>
		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty( this, true );
		}

		/// <summary>
		/// Returns the default event for this instance of a component.
		/// </summary>
		/// <returns>An <see cref="EventDescriptor"/> that represents the default event for this object, or a null reference (Nothing in Visual Basic) if this object does not have events.</returns>
		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent( this, true );
		}

		/// <summary>
		/// Returns the class name of this instance of a component.
		/// </summary>
		/// <returns>A <see cref="String"/> that contains the class name of the component instance. The class name is the name of the class that the component instance is an instance of, not the name of the component instance.</returns>
		public string GetClassName()
		{
			return TypeDescriptor.GetClassName( this, true );
		}

		/// <summary>
		/// Class to enumerate a PdoMap within a ReadOnlyPdoMapCollection.
		/// </summary>
		[SuppressMessage( "Microsoft.Design", "CA1034" )]
		private class PdoMapEnumerator : IEnumerator<PdoMap>
		{
			[SuppressMessage( "Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_Enumerator" )]
			private IEnumerator _Enumerator;

			/// <summary>
			/// Initializes the enumerator.
			/// </summary>
			/// <param name="enumerator">Enumerator to be used.</param>
			public PdoMapEnumerator( IEnumerator enumerator )
			{
				_Enumerator = enumerator;
			}

			#region IEnumerator<PdoMap> Members

			/// <summary>
			/// Returns current element of the enumeration.
			/// </summary>
			public PdoMap Current
			{
				get { return (PdoMap)_Enumerator.Current; }
			}

			#endregion

			#region IEnumerator Members

			/// <summary>
			/// Returns current element of the enumeration.
			/// </summary>
			object IEnumerator.Current
			{
				get { return this._Enumerator.Current; }
			}
			
			/// <summary>
			/// Method to step enumerator to next Pdo.
			/// </summary>
			public bool MoveNext()
			{
				return _Enumerator.MoveNext();
			}

			/// <summary>
			/// Method to reset enumerator to beginning of enumeration.
			/// </summary>
			public void Reset()
			{
				_Enumerator.Reset();
			}

			#endregion

			#region IDisposable Members

			/// <summary>
			/// Does nothing; the enumerator holds no resources.
			/// </summary>
			public void Dispose()
			{
			}

			#endregion
		}

	}
}
