using System;
using System.ComponentModel;

namespace Ellalin.Metrology.Can.Configuration
{
    /// <summary>
    /// Provides methods and properties for converting a PdoMap object into another format.
    /// </summary>
    public class PdoMapTypeConverter : TypeConverter
    {
        #region Overrides
        /// <summary>
        /// Will convert a PdoMap object into a string for other purposes.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) throw new ArgumentNullException("destinationType");

            if (destinationType == typeof(string))
            {
                PdoMap p = (PdoMap) value;
                if (p == null)
                {
                    return String.Empty;
                }
                if (culture == null)
                {
                    culture = System.Globalization.CultureInfo.CurrentCulture;
                }

                int size = 2;

                string[] stringParts = new string[size];
                stringParts[0] = "[" + p.CommunicationRecordIndex.ToString("X") + "]";
                if (p.IsEnabled)
                {
                    stringParts[1] = "0x" + p.CobId.ToString("X");
                }
                else
                {
                    stringParts[1] = "disabled";
                }

                String s = culture.TextInfo.ListSeparator + " ";
                return String.Join(s, stringParts);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// This will get the properties for the PdoMap object.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(typeof(PdoMap), attributes);
        }

        /// <summary>
        /// Implements GetPropertiesSupported
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        #endregion
    }
}
