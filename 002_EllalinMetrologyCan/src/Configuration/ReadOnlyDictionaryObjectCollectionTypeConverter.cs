using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration {
    /// <summary>
    /// Provide a way to see the <see cref="ReadOnlyDictionaryObjectCollection" />
    /// object in other framework classes.
    /// </summary>
    public class ReadOnlyDictionaryObjectCollectionTypeConverter : ExpandableObjectConverter {
        /// <summary>
        /// Convert an object to be used with a property grid.
        /// </summary>
        /// <remarks>
        /// This class overrides the base class implementation of ConvertTo, and
        /// is used to control what happens when the property grid object is to 
        /// be shown.
        /// </remarks>
        /// <param name="context">
        /// An ITypeDescriptorContext that provides a format context.
        /// </param>
        /// <param name="culture">
        /// A CultureInfo object. If null is passed, the current culture is assumed
        /// </param>
        /// <param name="value">The object to convert</param>
        /// <param name="destinationType">
        /// The string you want to convert it to.
        /// </param>
        /// <returns>The string representation of value</returns>
        public override object ConvertTo(
          ITypeDescriptorContext context,
          System.Globalization.CultureInfo culture,
          object value,
          Type destinationType) {
            // Null check destinationType
            if (destinationType == null) {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string)) {
                ReadOnlyDictionaryObjectCollection objects =
                    (ReadOnlyDictionaryObjectCollection)value;
                if (objects == null) {
                    return string.Empty;
                }
                else {
                    return string.Concat
                      ("Dictionary Objects, count - ", objects.Count);
                }

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
