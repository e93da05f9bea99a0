/*
 * Lets type-description code, such as a property grid, show a FileInfo as its Description text and
 * expand it into FileInfo's own properties.
 */
namespace Ellalin.Metrology.Can.Configuration
{
    using System;
    using System.Globalization;
    using System.ComponentModel;

    /// <summary>
    /// Summary description for FileInfoTypeConverter.
    /// </summary>
    public class FileInfoTypeConverter : TypeConverter
    {
        #region Implementation of TypeConverter

        /// <summary>
        /// Only conversion to string is handled here, and any other destination type goes to the
        /// base TypeConverter. A null value gives an empty string, and a value that is not a
        /// FileInfo fails at the cast.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string))
            {
                FileInfo p = (FileInfo) value;
                if (p == null)
                {
                    return String.Empty;
                }

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                
                return p.Description;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Returns the properties of the FileInfo type, filtered by the given attributes.
        /// GetPropertiesSupported returns true so that callers ask for them and can expand the
        /// object.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(typeof(FileInfo), attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        #endregion
    }
}
