/*
 * Defines the typed System.Configuration classes for the RampFactory section of the instrument
 * settings. The section's default collection holds add elements, and each one maps a key to a
 * device type, a store and two section names. RampDeviceFactory looks up an entry by key and
 * resolves its type string with NameToType. RampFileBase, the base for XML-serialized ramp files,
 * is also here and carries a file version and a file name that is not serialized.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml.Schema;

namespace Ellalin.Metrology.Hardware.Ramping.Configuration
{
    public class RampFactoryConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// An empty property name with IsDefaultCollection lets the add elements sit directly
        /// inside the section, with no wrapping element.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection=true)]
        public RampFactoryConfigurationCollection Devices
        {
            get { return (RampFactoryConfigurationCollection)base[""]; }
        }
    }
    
    public sealed class RampFactoryConfigurationCollection: ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new RampFactoryElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Entries are keyed by their key attribute, which is required, so each key names one
            // entry in the map.
            return ((RampFactoryElement)element).Key;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap takes only add elements, without the clear and remove directives of an
                // AddRemoveClearMap.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }
        
        protected override string ElementName
        {
            get
            {
                return "add";
            }
        }

        /// <summary>
        /// Hides the base indexer so a lookup by key returns the typed element.
        /// </summary>
        new public RampFactoryElement this[string key]
        {
            get
            {
                return GetValue(key);
            }
        }

        /// <summary>
        /// BaseGet returns null for a key that is not present, so a missing entry gives null here
        /// rather than an exception; RampDeviceFactory checks for that null.
        /// </summary>
        public RampFactoryElement GetValue(string key)
        {
            ConfigurationElement element = BaseGet(key);
            return element as RampFactoryElement;
        }

    }

    public sealed class RampFactoryElement : ConfigurationElement
    {
        [ConfigurationProperty("key", IsKey = true, IsRequired = true)]
        public string Key
        {
            get { return (string)base["key"]; }
            set { base["key"] = value; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        public string Type
        {
            get { return (string)base["type"]; }
            set { base["type"] = value; }
        }

        [ConfigurationProperty("store", IsRequired = true)]
        public string Store
        {
            get { return (string)base["store"]; }
            set { base["store"] = value; }
        }

        [ConfigurationProperty("typesection", IsRequired=true)]
        public string TypeSection
        {
            get { return (string)base["typesection"]; }
            set { base["typesection"] = value.ToString(); }
        }

        [ConfigurationProperty("storesection", IsRequired = true)]
        public string StoreSection
        {
            get { return (string)base["storesection"]; }
            set { base["storesection"] = value.ToString(); }
        }

        /// <summary>
        /// Resolves a type name to a Type. With throwException false, a null name or a failed load
        /// gives null. With it true, these failures surface as ArgumentNullException,
        /// ArgumentException or ApplicationException.
        /// </summary>
        public static Type NameToType(string typeName, bool throwException)
        {
            Type type = null;

            if (null == typeName)
            {
                if (throwException)
                {
                    throw new ArgumentNullException(typeName);
                }
                return type;
            }

            // An empty name throws only when throwException is true; otherwise it goes on to
            // Type.GetType.
            if (0 == typeName.Length)
            {
                if (throwException)
                {
                    throw new ArgumentException("type name cannot an empty string");
                }
            }

            // Only TypeLoadException and FileNotFoundException are caught here, and any other
            // exception from Type.GetType propagates whatever throwException is.
            try
            {
                // throwOnError true turns an unknown name into an exception instead of a null
                // result, and ignoreCase false makes the match case-sensitive.
                type = System.Type.GetType(typeName, true, false);
            }
            catch (TypeLoadException x)
            {
                if (throwException)
                {
                    throw new ApplicationException("Invalid RampStoreSectionTypes" +
                            " section in InstrumentSettings.", x);
                }
            }
            catch (FileNotFoundException x)
            {
                if (throwException)
                {
                    throw new ApplicationException("InstrumentSettings RampStoreSectionTypes section, error in specified Type.", x);
                }
            }

            return type;
        }
    }

    /// <summary>
    /// Base for XML-serialized ramp files. Version is written as the FileVersion attribute and
    /// starts at 1.0, while FileName stays out of the XML and starts empty.
    /// </summary>
    public abstract class RampFileBase
    {
        private string version;
        private string fileName;

        protected RampFileBase()
        {
            version = "1.0";
            fileName = string.Empty;
        }

        [System.Xml.Serialization.XmlAttribute("FileVersion")]
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }
    }
}
