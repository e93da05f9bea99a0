using System;
using System.ComponentModel;
using Ellalin.Metrology.Can.Configuration;


namespace Ellalin.Metrology.Can.Configuration {
	/// <summary>Property descriptor for the <see cref="PdoVarObject"/> collection.</summary>
	public class PdoVarObjectCollectionPropertyDescriptor : PropertyDescriptor {
		#region Fields

		PdoVarObject pvo;

		#endregion

		#region Constructor(s)

		/// <summary>Constructs a new <see cref="PdoVarObjectCollectionPropertyDescriptor"/> object.</summary>
		/// <param name="pvo"><see cref="PdoVarObject"/> used to construct a new property descriptor.</param>
		public PdoVarObjectCollectionPropertyDescriptor(PdoVarObject pvo)
			: base("[" + pvo.MappedObject.Index.ToString("X") + "sub" + pvo.MappedObject.SubIndex.ToString("X") + "]", null) {
			this.pvo = pvo;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a <see cref="AttributeCollection"/> object containing the collection of attributes defining
		/// the behavior of this PDO var object property descriptor.
		/// </summary>
		/// <remarks>
		/// Currently does not return any attributes.
		/// </remarks>
		public override AttributeCollection Attributes {
			get {
				return new AttributeCollection(null);
			}
		}

		/// <summary>True to indicate the value of the PDO var object collection can be reset.</summary>
		public override bool CanResetValue(object component) {
			return true;
		}

		/// <summary>Gets component type of an PDO var object parameter.</summary>
		public override Type ComponentType {
			get {
				// there are no components. return the type to be consistent w/ canned prop descriptors
				return pvo.GetType();
			}
		}

		/// <summary>
		/// Gets a designer display name for this PDO variant collection property descriptor.
		/// </summary>
		public override string DisplayName {
			get {
				return "[" + pvo.MappedObject.Index.ToString("X") + "sub" + pvo.MappedObject.SubIndex.ToString("X") + "]";
			}
		}

		/// <summary>
		/// Gets a description of the PDO variant collection for use in a designer.
		/// </summary>
		public override string Description {
			get {
				return "[" + pvo.MappedObject.Index.ToString("X") +
					"sub" + pvo.MappedObject.SubIndex.ToString("X") +
					"], " + pvo.MappedObject.Name;
			}
		}

		/// <summary>Gets the current value of the specified property collection descriptor.</summary>
		public override object GetValue(object component) {
			return pvo;
		}

		/// <summary>
		/// Indicates whether this PDO variant collection is read-only.
		/// </summary>
		/// <remarks>Always returns true. Does not allow read/write access.</remarks>
		public override bool IsReadOnly {
			get {
				return true;
			}
		}

		/// <summary>Gets the name of the PDO variant property descriptor.</summary>
		public override string Name {
			get {
				return "[" + pvo.MappedObject.Index.ToString("X") + "sub" + pvo.MappedObject.SubIndex.ToString("X") + "]";
			}
		}

		/// <summary>
		/// Gets the type of the properly descriptor based on the PDO variant object.
		/// </summary>
		/// <returns>The type of the property based on the <see cref="PdoVarObject"/> object.</returns>
		public override Type PropertyType {
			get {
				// there is no value type, return the type of the value. keeps consistency w/ canned prop descriptors
				return pvo.GetType();
			}
		}

		/// <summary>Resets the value for the PDO variant collection property descriptor.</summary>
		public override void ResetValue(object component) {
		}

		/// <summary>Always returns true. Serializes all PDO variant collections.</summary>
		public override bool ShouldSerializeValue(object component) {
			return true;
		}

		/// <summary>
		/// Sets the value for the PDO variant collection property descriptor.
		/// </summary>
		/// <remarks>Does nothing because there is no way to set the PDO variant collection.
		/// </remarks>
		public override void SetValue(object component, object value) {
		}

		#endregion
	}
}
