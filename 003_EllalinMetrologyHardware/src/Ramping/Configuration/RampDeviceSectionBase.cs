/*
 * Serves as the base for XML-serializable ramp device descriptions. The id and type are written as
 * unqualified attributes, and the store, configuration and directory as unqualified elements.
 * Derived sections supply the concrete store, since this constructor leaves it unset.
 */
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    public abstract class RampDeviceSectionBase
    {
        protected RampDeviceSectionBase()
        {
            // The id starts empty rather than null; the type and directory stay null until
            // assigned.
            this.rampDeviceId = string.Empty;
            
            this.rampDeviceConfiguration = new RampDeviceConfigurationSection();
        }

        [XmlAttribute("DeviceId", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DeviceId
        {
            get { return rampDeviceId; }
            set { rampDeviceId = value; }
        }

        [XmlAttribute("DeviceType", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RampDeviceType
        {
            get { return this.rampDeviceType; }
            set { this.rampDeviceType = value; }
        }

        /// <summary>
        /// Typed as the base store, so a derived store assigned by a subclass serializes only if
        /// XmlSerializer is told about that derived type.
        /// </summary>
        [XmlElement("RampStore", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RampStoreSectionBase RampStore
        {
            get { return this.rampStore; }
            set { this.rampStore = value; }
        }

        [XmlElement("RampConfig", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RampDeviceConfigurationSection RampDeviceConfiguration
        {
            get { return this.rampDeviceConfiguration; }
            set { this.rampDeviceConfiguration = value; }
        }

        [XmlElement("ConfigDirectory", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ConfigDirectory
        {
            get { return configDirectory; }
            set { configDirectory = value; }
        }

        private string rampDeviceId;
        private string rampDeviceType;
        private string configDirectory;

        private RampDeviceConfigurationSection rampDeviceConfiguration;
        private RampStoreSectionBase rampStore;
    }
}
