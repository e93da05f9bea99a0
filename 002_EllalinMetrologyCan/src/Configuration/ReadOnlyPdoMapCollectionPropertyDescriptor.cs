using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;


namespace Ellalin.Metrology.Can.Configuration {
	/// <summary>Property descriptor for the read-only <see cref="PdoMap"/> collection.</summary>
	public class ReadOnlyPdoMapCollectionPropertyDescriptor : PropertyDescriptor {

		#region Fields

		private PdoMap map;

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Constructs a new <see cref="ReadOnlyPdoMapCollectionPropertyDescriptor"/> object for the
		/// specified PDO map.
		/// </summary>
		/// <param name="map">
		/// Map used to construct name and description for the collection property descriptor.
		/// </param>
		public ReadOnlyPdoMapCollectionPropertyDescriptor(PdoMap map)
			: base("[" + map.CommunicationRecordIndex.ToString("X") + "]", null) {
			this.map = map;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns a <see cref="AttributeCollection"/> object containing the collection of attributes defining
		/// the behavior of this PDO map collection property descriptor.
		/// </summary>
		public override AttributeCollection Attributes {
			get {
				return new AttributeCollection(null);
			}
		}

		/// <summary>Returns true to indicate the value of the PDO map collection can be reset.</summary>
		public override bool CanResetValue(object component) {
			return true;
		}

		/// <summary>Gets component type of a PDO map collection.</summary>
		public override Type ComponentType {
			get {
				// there are no components.
				// return the type to be consistent w/ canned configuration parameter property descriptors
				return map.GetType();
			}
		}

		/// <summary>
		/// Gets a designer display name for this PDO map collection property descriptor.
		/// </summary>
		public override string DisplayName {
			get {
				return "[" + map.CommunicationRecordIndex.ToString("X") + "]";
			}
		}

		/// <summary>
		/// Gets a description of the PDO map collection for use in a designer.
		/// </summary>
		public override string Description {
			get {
				int size = 2;
				string[] descriptions = new string[size];
				descriptions[0] = "[" + map.CommunicationRecordIndex.ToString("X") + "]";
				if (map.IsEnabled) {
					descriptions[1] = "0x" + map.CobId.ToString("X");
				} else {
					descriptions[1] = "disabled";
				}
				string delim = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
				return string.Join(delim, descriptions);
			}
		}

		/// <summary>
		/// Gets the current value of the specified property collection descriptor.
		/// </summary>
		public override object GetValue(object component) {
			return map;
		}

		/// <summary>Gets a value indicating whether this PDO map collection is read-only.</summary>
		/// <remarks>Always returns true. Does not allow read/write access.</remarks>
		public override bool IsReadOnly {
			get {
				return true;
			}
		}

		/// <summary>Gets the name of the PDO map collection property descriptor.</summary>
		public override string Name {
			get {
				return "[" + map.CommunicationRecordIndex.ToString("X") + "]";
			}
		}

		/// <summary>Gets the type of the properly descriptor based on the PDO map.</summary>
		/// <returns>The type of the <see cref="PdoMap"/> object.</returns>
		public override Type PropertyType {
			get {
				// there is no value type, return the type of the value.
				// keeps consistency w/ canned prop descriptors
				return map.GetType();
			}
		}

		/// <summary>Resets the value for the PDO map collection property descriptor.</summary>
		public override void ResetValue(object component) {
		}

		/// <summary>Always returns true. Serializes all PDO map collections.</summary>
		public override bool ShouldSerializeValue(object component) {
			return true;
		}

		/// <summary>
		/// Does nothing because there is no way to set the PDO map collection.
		/// </summary>
		public override void SetValue(object component, object value) {
		}

		#endregion
	}
}
