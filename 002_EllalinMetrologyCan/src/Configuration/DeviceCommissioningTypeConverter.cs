/*
 * Turns a DeviceCommissioning into a short text summary of its node name and hex node id, and
 * tells property browsers to list its properties in a fixed order. ConvertTo builds the text only
 * for string targets and hands every other target type to the base converter.
 * GetPropertiesSupported returns true, which is what makes a browser call GetProperties and show
 * the object as expandable.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Globalization;


    /// <summary>
    /// The DeviceCommissioning type converter.  Converts a DeviceCommissioning to a summary
    /// string of node name and node id, and exposes its properties in a fixed order.
    /// </summary>
    public class DeviceCommissioningTypeConverter : TypeConverter
    {
        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
        {
            // A null destination type is rejected before the value is cast or read.
            if ( destinationType == null )
            {
                throw new ArgumentNullException( "destinationType" );
            }

            if ( destinationType == typeof( string ) )
            {
                // The cast throws InvalidCastException for a non-null value of another type, while
                // a null value gives an empty string.
                DeviceCommissioning p = ( DeviceCommissioning ) value;

                if ( p == null )
                {
                    return String.Empty;
                }

                if ( culture == null )
                {
                    culture = CultureInfo.CurrentCulture;
                }

                // The array holds only the parts that are present: 0, 1 or 2. A NodeId of 0 counts
                // as absent, so it never appears in the text.
                int count = 0;
                if ( p.NodeName != null && p.NodeName.Length > 0 )
                    count++;
                if ( p.NodeId != 0 )
                    count++;

                string[] ar = new string[count];
                if ( p.NodeName != null && p.NodeName.Length > 0 )
                    ar[0] = p.NodeName;
                if ( p.NodeId != 0 )
                    ar[count - 1] = p.NodeId.ToString( "X" );

                // The separator comes from the culture's list separator, so a culture that uses
                // ";" gives "Stage; 3F".
                string sep = culture.TextInfo.ListSeparator + " ";
                return String.Join( sep, ar );
            }

            return base.ConvertTo( context, culture, value, destinationType );
        }

        public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value,
          Attribute[] attributes )
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties( typeof( DeviceCommissioning ), attributes );

            // Sort puts the properties named here first, in this order, and places any remaining
            // properties after them in alphabetical order.
            string[] sortOrder = new string[] { "NodeId", "NodeName", "BaudRate", "NetNumber", "NetworkName", "CanOpenManager" };

            return pdc.Sort( sortOrder );
        }

        public override bool GetPropertiesSupported( ITypeDescriptorContext context )
        {
            return true;
        }
    }
}
