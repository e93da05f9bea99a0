using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    public class ObjectDictionaryTypeConverter : TypeConverter
    {
        #region TypeConverter Members

        /// <summary>
        /// Returns the properties of <see cref="T:ObjectDictionary"/>, filtered by the specified attributes.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="value">The value whose properties are requested.</param>
        /// <param name="attributes">An array of <see cref="T:System.Attribute"/> objects that describe the properties.</param>
        /// <returns>
        /// The property descriptors of <see cref="T:ObjectDictionary"/>.
        /// </returns>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(typeof(ObjectDictionary), attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        #endregion
    }
}
