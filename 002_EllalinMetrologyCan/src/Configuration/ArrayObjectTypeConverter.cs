/*
 * Lets property-grid style tooling show an ArrayObject. Converting to a string gives the object's
 * Name, or an empty string for null. Expanding it lists the ArrayObject type's properties, with
 * ParameterName and ObjectType first.
 */
using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    public class ArrayObjectTypeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(System.String))
            {
                // The cast throws InvalidCastException when value is a non-null object of another
                // type; a null value passes the cast and takes the empty-string branch.
                ArrayObject arrayObject = (ArrayObject)value;
                if (arrayObject == null)
                {
                    return String.Empty;
                }
                else
                {
                    return arrayObject.Name;
                }
            }


            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {

            // Properties come from the ArrayObject type, not from the instance passed as value.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(ArrayObject), attributes);
            string[] newSortOrder = new String[2];
            newSortOrder[0] = "ParameterName";
            newSortOrder[1] = "ObjectType";
            // The two named properties are placed first, in this order.
            return pdc.Sort(newSortOrder);

        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
