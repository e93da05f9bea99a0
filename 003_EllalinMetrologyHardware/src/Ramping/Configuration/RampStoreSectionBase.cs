/*
 * Describes a ramp store section in XML. It holds only a store type, read from and written to an
 * unqualified StoreType attribute.
 */
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    public class RampStoreSectionBase
    {
        [XmlAttribute("StoreType", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string StoreType
        {
            get { return rampStoreType; }
            set { rampStoreType = value; }
        }

        private string rampStoreType;
 
    }
}
