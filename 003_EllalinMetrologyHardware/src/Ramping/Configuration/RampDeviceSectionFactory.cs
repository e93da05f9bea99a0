/*
 * Turns one XML node into a typed ramp device section. The node's DeviceType attribute selects an
 * entry in the RampFactory section of the instrument settings. That entry names the section type
 * to deserialize and, optionally, a ramp store type that is passed to XmlSerializer as an extra
 * known type. A missing attribute, factory section or entry, a section type that cannot be
 * resolved, or a node the serializer does not accept each raises RampConfigurationFileException.
 * The constructor is private, so the class is used only through its static method.
 */
using System;
using Ellalin.Metrology.Common.Logging;
using System.Xml;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    /// <summary>
    /// Represent a way to manufacture RampDevice objects from HardwareInformation and XmlNode 
    /// objects.
    /// </summary>
    public sealed class RampDeviceSectionFactory
    {
        /// <summary>
        /// Initialize a new instance of the RampDeviceSectionFactory class.
        /// </summary>
        RampDeviceSectionFactory()
        {            
        }
        
        #region Public Methods
        /// <summary>
        /// Create a RampDeviceConfigurationSection from the specified information and 
        /// xml node.
        /// </summary>
        public static RampDeviceSectionBase MakeRampDeviceSection(HardwareInfo hardwareInformation, XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node", "Xml node is a null reference.");
            }

            if (log.IsDebugEnabled)
            {
                string msg = string.Format("MakeRampDeviceSection from xml node ({0}).", node.Name);
                log.Debug(msg);
            }

            // The attribute lookup returns null when DeviceType is absent, and that case is
            // reported together with the node name.
            XmlAttribute deviceTypeAttribute = node.Attributes["DeviceType"];
            if (deviceTypeAttribute == null)
            {
                throw new RampConfigurationFileException(string.Format("DeviceType attribute is missing on xml node ({0}).", node.Name));
            }
            RampFactoryConfigurationSection rampFactorySection =
                hardwareInformation.InstrumentSettings.GetSection("RampFactory") as RampFactoryConfigurationSection;
            if (rampFactorySection == null)
            {
                throw new RampConfigurationFileException("RampFactory configuration is missing.");
            }
            if (rampFactorySection.Devices[deviceTypeAttribute.Value] == null)
            {
                throw new RampConfigurationFileException(string.Format("RampFactory configuration is missing for key {0}.", deviceTypeAttribute.Value));
            }
            // A null result from NameToType is fatal for the section type, because there would be
            // nothing to deserialize into.
            Type deviceSectionType = 
                RampFactoryElement.NameToType(rampFactorySection.Devices[deviceTypeAttribute.Value].TypeSection, false);
            if (deviceSectionType == null)
            {
                throw new RampConfigurationFileException(string.Format("RampFactory type section cannot be resolved for key {0}.", deviceTypeAttribute.Value));
            }
            // A null store type is allowed; it only changes which serializer constructor is used
            // and what gets logged.
            Type rampStoreType =
                RampFactoryElement.NameToType(rampFactorySection.Devices[deviceTypeAttribute.Value].StoreSection, false);
            if (log.IsDebugEnabled)
            {
                string msg = null;
                if (rampStoreType != null)
                {
                    msg = string.Format(
                        "MakeRampDeviceSection of type ({0}) with store type ({1}).",
                        deviceSectionType,
                        rampStoreType);
                }
                else
                {
                    msg = string.Format(
                        "MakeRampDeviceSection of type ({0}) without a ramp store.",
                        deviceSectionType);
                }
                log.Debug(msg);
            }

            XmlSerializer serializer;
            // Passing the store type as an extra type lets the serializer handle that type when it
            // appears inside the node; without it, the serializer would not know the type.
            if (rampStoreType != null)
            {
                serializer = new XmlSerializer(deviceSectionType, new Type[] { rampStoreType });
            }
            else
            {
                serializer = new XmlSerializer(deviceSectionType);
            }

            XmlNodeReader nodeReader = new XmlNodeReader(node);
            // CanDeserialize checks whether the reader's element matches the root element the
            // serializer expects; the same reader is then deserialized, and a mismatch ends in the
            // exception below.
            if (serializer.CanDeserialize(nodeReader))
            {
                return (RampDeviceSectionBase)serializer.Deserialize(nodeReader);
            }
            else
            {
                throw new RampConfigurationFileException("Cannot create ramp device section.");
            }
        }
        #endregion

        #region Private Fields
        static readonly ILog log = LogManager.GetLogger(typeof(RampDeviceSectionFactory));
        #endregion
    }
}
