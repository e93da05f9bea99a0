using System;
using System.ComponentModel;
using System.Globalization;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary> PDO transmission mode type converter.</summary>
    public class PdoTransmissionTypeTypeConverter : TypeConverter
    {
        /// <summary> Convert PDO transmission type.</summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/></param>
        /// <param name="culture">A <see cref="CultureInfo"/></param>
        /// <param name="value">The value to be converted.</param>
        /// <param name="destinationType">The destination type.</param>
        /// <returns>The value of the object converted to type destinationType.</returns>
        /// <exception cref="ArgumentNullException">When destinationType is a null reference.</exception>
        public override object ConvertTo(ITypeDescriptorContext context,
           CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");

            if (destinationType == typeof(string))
            {
                PdoTransmissionType pdoTransmissionType = (PdoTransmissionType)value;
                if (pdoTransmissionType == null)
                {
                    return String.Empty;
                }
                else
                {
                    if (culture == null)
                        culture = CultureInfo.CurrentCulture;
                    return pdoTransmissionType.TransmissionMode.ToString();
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary> Get properties supported for specific value.</summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> or null if not available.</param>
        /// <param name="value">The object to retrieve properties for.</param>
        /// <param name="attributes">An array of attributes.</param>
        /// <returns> A filtered collection of PdoTransmissionType properties.</returns>
        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(
                typeof(PdoTransmissionType), attributes);
            // supports TransmissionMode and SyncMultiplier properties.
            string[] ary = { "TransmissionMode", "SyncMultiplier" };
            return pdc.Sort(ary);
        }

        /// <summary> Gets a value indicating whether this object supports properties.</summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/></param>
        /// <returns> Always returns true.</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
