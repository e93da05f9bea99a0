using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
	/// <summary>
	///  Enables designer functionality for setting read-only Pdos via a designer and friendly property.
	/// </summary>
	public class ReadOnlyVarObjectCollectionPropertyDescriptor : PropertyDescriptor
	{
		private VarObject var;

		/// <summary>
		/// Constructor for ReadOnlyVarObject object.
		/// </summary>
		/// <param name="var">VarObject for which to create the PropertyDescriptor.</param>
		public ReadOnlyVarObjectCollectionPropertyDescriptor( VarObject var )
			: base( "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "]", null )
		{
			this.var = var;
		}

		/// <summary>
		/// Gets an empty collection of attributes. Pdos are shown in the Pdo and VarObject editors which show only the variable name.
		/// </summary>
		public override AttributeCollection Attributes
		{
			get
			{
				return new AttributeCollection( null );
			}
		}

		/// <summary>
		/// Determines if a specified property can be reset.
		/// </summary>
		public override bool CanResetValue( object component )
		{
			return true;
		}

		/// <summary>
		/// Gets the type of the component with which the property is associated.
		/// </summary>
		public override Type ComponentType
		{
			get
			{
				return var.GetType();
			}
		}

		/// <summary>
		/// Gets the name that can be used in a designer's Properties window.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "]";
			}
		}

		/// <summary>
		/// Gets a string containing the description of the member.
		/// </summary>
		public override string Description
		{
			get
			{
				return "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "], " + var.Name;
			}
		}

		/// <summary>
		/// Gets the current value of the property.
		/// </summary>
		/// <param name="component">The component with the property for which to retrieve the value.</param>
		/// <returns>The value of a property for a given component.</returns>
		public override object GetValue( object component )
		{
			return var;
		}

		/// <summary>
		/// Gets whether this property is read-only.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the name of the member.
		/// </summary>
		public override string Name
		{
			get
			{
				return "[" + var.Index.ToString( "X" ) + "sub" + var.SubIndex.ToString( "X" ) + "]";
			}
		}

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		public override Type PropertyType
		{
			get
			{
				return var.GetType();
			}
		}

		/// <summary>
		/// Resets the value for this property of the component to the default value.
		/// </summary>
		/// <param name="component">The component with the property value that is to be reset to the default value.</param>
		public override void ResetValue( object component )
		{
			// do nothing
		}

		/// <summary>
		/// Determines a value indicating whether the value of this property needs to be persisted.
		/// </summary>
		/// <param name="component">The component with the property to be examined for persistence.</param>
		/// <returns>Always true.</returns>
		public override bool ShouldSerializeValue( object component )
		{
			return true;
		}

		/// <summary>
		/// Sets the value of the component to a different value.
		/// </summary>
		/// <param name="component">The component with the property value that is to be set.</param>
		/// <param name="value">The new value.</param>
		public override void SetValue( object component, object value )
		{
			// do nothing
		}
	}
}
