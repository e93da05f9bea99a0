/*
 * Gives a ReadOnlyVarObjectCollection a one-line summary in a property grid, while the
 * ExpandableObjectConverter base lets the grid expand it into its members.
 */
using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    public class ReadOnlyVarObjectCollectionTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // A collection of 3 items shows as "Var Objects, count - 3"; a null value shows as an
            // empty string, and a value of another type fails the cast.
            if (destinationType == typeof(System.String))
            {
                ReadOnlyVarObjectCollection collection = (ReadOnlyVarObjectCollection) value;

                if (collection == null)
                {
                    return String.Empty;
                }
                else
                {
                    return "Var Objects, count - " + collection.Count;
                }

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
