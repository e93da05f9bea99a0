/*
 * Lets type-description code show a VarObject by its Name and list its properties in a fixed order
 * rather than alphabetically.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.Globalization;
    using System.ComponentModel;

    /// <summary>
    /// Summary description for VarObjectTypeConverter.
    /// </summary>
    public class VarObjectTypeConverter : TypeConverter
    {
        public VarObjectTypeConverter()
        {
        }

        #region Implementation of TypeConverter

        /// <summary>
        /// Only string conversion is handled here. Null gives an empty string, any other value must
        /// be a VarObject or the cast throws, and other destination types go to the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string))
            {
                VarObject p = (VarObject) value;
                if (p == null)
                {
                    return String.Empty;
                }

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                
                return p.Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(typeof(VarObject), attributes);
            // PropertyDescriptorCollection.Sort puts the properties named here first, in this
            // order, and the remaining ones after them in alphabetical order.
            string[] sortOrder = new string[] {"ParameterName", "ObjectType", "DataType", "AccessType", 
                                                  "PdoMapping", "LowLimit", "HighLimit", "DefaultValue", "ParameterValue", 
                                                  "ObjFlags", "SubIndex"};
            return propertyDescriptors.Sort(sortOrder);
        }

        /// <summary>
        /// Returning true makes callers request GetProperties, so the object can be expanded.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        #endregion
    }
}
