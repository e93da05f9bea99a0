namespace Ellalin.Metrology.Can.Configuration {
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.ComponentModel.Design;

    /// <summary>
    /// Class PdoVarObjectTypeConverter.
    /// </summary>
    public class PdoVarObjectTypeConverter :
        TypeConverter {

        /// <summary>
        /// Converts the given value object to the specified type, using the
        /// specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" />
        /// that provides a format context.</param>
        /// <param name="culture">A <see cref="CultureInfo" />. If null is
        /// passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="Object" /> to convert.</param>
        /// <param name="destinationType">The <see cref="Type" />
        /// to convert the value parameter to.</param>
        /// <returns>An <see cref="Object" /> that represents the converted
        /// value.</returns>
        /// <exception cref="ArgumentNullException">destinationType must
        /// not be null.</exception>
        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType) {

            if (destinationType == null) {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string)) {
                PdoVarObject pvo = (PdoVarObject)value;

                if (pvo == null) {
                    return String.Empty;
                }
                if (culture == null) {
                    culture = CultureInfo.CurrentCulture;
                }

                System.Text.StringBuilder sb = new System.Text.StringBuilder(10);
                sb.Append("[");
                for (int i = 0; i < pvo.BytePosition; i++) {
                    sb.Append("#");
                }
                for (int i = 0; i < pvo.SizeInBytes; i++) {
                    sb.Append("X");
                }
                for (int i = pvo.BytePosition + pvo.SizeInBytes; i < 8; i++) {
                    sb.Append("#");
                }
                sb.Append("]");
                return sb + culture.TextInfo.ListSeparator + " " +
                    pvo.MappedObject.Name;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Gets a collection of properties for the type of array specified
        /// by the value parameter.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" />
        /// that provides a format context.</param>
        /// <param name="value">An <see cref="Object" /> that specifies
        /// the type of array for which to get properties.</param>
        /// <param name="attributes">An array that is used as a filter.
        /// </param>
        /// <returns>A <see cref="PropertyDescriptorCollection" />
        /// with the properties that are exposed for this data type,
        /// or null if there are no properties.
        /// </returns>
        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes) {

            PropertyDescriptorCollection pdc =
                TypeDescriptor.GetProperties(typeof(PdoVarObject), attributes);

            string[] pv = { "SizeInBytes", "BytePosition", "MappedObject",
                "MappingRecordIndex", "MappingRecordSubIndex" };

            return pdc.Sort(pv);
        }

        /// <summary>
        /// Determines whether the value object supports properties
        /// using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" />
        /// that provides a format context.</param>
        /// <returns>true if <see cref="GetProperties(ITypeDescriptorContext, object, Attribute[])"/>
        /// should be called to find the properties of this object;
        /// otherwise, false.
        /// </returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return true;
        }
    }
}
