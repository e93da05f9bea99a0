using System;
using System.ComponentModel;
using System.Globalization;

namespace Ellalin.Metrology.Can.Configuration {
	/// <summary>
	/// Provides methods and properties for converting an DeviceInfo object into another format.
	/// </summary>
	public class DeviceInfoTypeConverter : TypeConverter {
		#region Overrides

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <param name="destinationType">The Type to convert the value parameter to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == null) throw new ArgumentNullException("destinationType");

			if (destinationType == typeof(string)) {
				DeviceInfo v = (DeviceInfo)value;
				if (v == null) {
					return String.Empty;
				}
				if (culture == null) {
					culture = CultureInfo.CurrentCulture;
				}

				int numStringParts = 0;
				if (v.VendorName != null && v.VendorName.Length > 0)
					numStringParts++;
				if (v.ProductName != null && v.ProductName.Length > 0)
					numStringParts++;

				string[] stringParts = new string[numStringParts];
				int part = 0;
				if (v.VendorName != null && v.VendorName.Length > 0)
					stringParts[part++] = v.VendorName;
				if (v.ProductName != null && v.ProductName.Length > 0)
					stringParts[part++] = v.ProductName;
				String s = culture.TextInfo.ListSeparator + " ";
				return String.Join(s, stringParts);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Gets a collection of properties for the type of array specified by the value parameter.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="value">An Object that specifies the type of array for the properties.</param>
		/// <param name="attributes">An array of type Attribute that is used as a filter.</param>
		/// <returns>A PropertyDescriptorCollection object with the properties that are exposed for the array, or null if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(DeviceInfo), attributes);
			string[] order = new string[] { "VendorName", "VendorNumber", "ProductName", "ProductNumber",
				"RevisionNumber", "OrderCode"};
			return pdc.Sort(order);
		}

		/// <summary>
		/// Determines whether there is a property lookup table for the given IContext.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <returns>true if there is a property lookup table; otherwise, false.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}
		#endregion
	}
}
