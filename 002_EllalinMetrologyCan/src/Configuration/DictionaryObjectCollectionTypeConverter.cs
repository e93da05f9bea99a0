/*
 * Gives a DictionaryObjectCollection a one-line text form when converting to string. Every other
 * conversion goes to ExpandableObjectConverter, which keeps the collection expandable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    public class DictionaryObjectCollectionTypeConverter : ExpandableObjectConverter
    {
        #region Methods

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(string))
            {
                // A value of another non-null type makes the cast throw InvalidCastException,
                // while null yields an empty string. A collection of 3 gives "Dictionary Objects,
                // count - 3".
                DictionaryObjectCollection doc = (DictionaryObjectCollection)value;
                if (doc == null)
                {
                    return string.Empty;
                }
                return "Dictionary Objects, count - " + doc.Count;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
