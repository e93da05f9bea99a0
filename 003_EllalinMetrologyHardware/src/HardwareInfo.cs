using System;
using System.Xml;
using System.IO;

using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Configuration;

namespace Ellalin.Metrology.Hardware
{
	/// <summary>
	/// Description of an installed piece of hardware.
	/// </summary>
	[Serializable]
	public class HardwareInfo
	{
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public HardwareInfo()
		{
		}

		/// <summary>
		/// Constructor requiring XmlNode
		/// </summary>
		/// <param name="node">XmlNode from a standard instrument resource file.</param>
        public HardwareInfo(XmlNode node)
		{
            SetFromXmlElement(node);

			// If the configuration path is relative and the directory exists, make it a full path
			if (!Path.IsPathRooted(this.configurationPath) && Directory.Exists(this.configurationPath))
			{
				this.configurationPath = Path.GetFullPath(this.configurationPath);
			}
		}

        public string GetInstrumentComponentFullPath()
        {

                
            // Create a user config repository object
            ConfigurationFilePath configFilePath = new ConfigurationFilePath(false, null, this.ConfigurationPath, this.HardwareConfigFile);
            string configFileFullPath = configFilePath.GetConfigurationFileFullPath();
            return configFileFullPath;
        }

        private void SetFromXmlElement(XmlNode node)
        {
            this.configurationPath = node.Attributes["ConfigurationPath"].Value;
            this.hardwareName = node.Attributes["HardwareName"].Value;
            this.systemType = node.Attributes["SystemType"].Value;
            this.hardwareType = node.Attributes["HardwareType"].Value;
            this.hardwareId = node.Attributes["HardwareID"].Value;
            this.instrumentComponentFile = node.Attributes["HardwareConfigFile"].Value;
            this.serialNumber = XmlAttributeValueConverter.GetInt32Value(node, "SerialNumber", 0);

            if (node.Attributes["InstrumentSettingsFile"] != null)
            {
                this.instrumentSettingsFile = node.Attributes["InstrumentSettingsFile"].Value;
            }

            if (node.Attributes["Assembly"] != null)
            {
                this.hardwareAssembly = node.Attributes["Assembly"].Value;
            }

            if (node.Attributes["InstrumentID"] != null)
            {
                this.instrumentId = node.Attributes["InstrumentID"].Value;
            }

            if (node.Attributes["InstrumentType"] != null)
            {
                this.instrumentType = node.Attributes["InstrumentType"].Value;
            }

            if (node.Attributes["InstrumentConfigFile"] != null)
            {
                this.instrumentConfigFile = node.Attributes["InstrumentConfigFile"].Value;
            }

            if (node.Attributes["InstrumentAssembly"] != null)
            {
                this.instrumentAssembly = node.Attributes["InstrumentAssembly"].Value;
            }

            if (node.Attributes["InstrumentName"] != null)
            {
                this.instrumentName = node.Attributes["InstrumentName"].Value;
            }

            this.xmlNode = node;
        }
        #region Public Properties
		/// <summary>
		/// Gets/Sets the configuration location for the Instrument Settings file.
		/// </summary>
		public string ConfigurationPath
		{
			get
			{
				return this.configurationPath;
			}
			set
			{
				this.configurationPath = value;
			}
		}
		/// <summary>
		/// Gets/Sets the hardware name.
		/// </summary>
		public string HardwareDisplayName
		{
			get
			{
				return this.hardwareName;
			}
			set
			{
				this.hardwareName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the system type.
		/// </summary>
		public string SystemType
		{
			get
			{
				return this.systemType;
			}
			set
			{
				this.systemType = value;
			}
		}

		/// <summary>
		/// Gets/Sets the type.
		/// </summary>
		public string HardwareType
		{
			get
			{
				return this.hardwareType;
			}
			set
			{
				this.hardwareType = value;
			}
		}

		/// <summary>
		/// Gets/Sets the hardware Id.
		/// </summary>
		public string HardwareId
		{
			get
			{
				return this.hardwareId;
			}
			set
			{
				this.hardwareId = value;
			}
		}

        public int SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            set
            {
                this.serialNumber = value;
            }
        }

		/// <summary>
		/// Gets/Sets the hardware configuration file.
		/// </summary>
		public string HardwareConfigFile
		{
			get
			{
				return this.instrumentComponentFile;
			}
			set
			{
				this.instrumentComponentFile = value;
			}
		}

		/// <summary>
		/// Gets/Sets the hardware assembly info.
		/// </summary>
		public string HardwareAssembly
		{
			get
			{
				return this.hardwareAssembly;
			}
			set
			{
				this.hardwareAssembly = value;
			}
		}

		/// <summary>
		/// Get/Set the filename that has the user/instrument settings.
		/// </summary>
		public string InstrumentSettingsFile
		{
			get
			{
				return this.instrumentSettingsFile;
			}
			set
			{
				this.instrumentSettingsFile = value;
			}
		}

		/// <summary>
		/// Gets the instrument settings configuration source.
		/// </summary>
		public FileConfigurationSource InstrumentSettings
		{
			get
			{
				if (this.instrumentSettings == null)
				{
					// Create a user config repository object
					ConfigurationFilePath configFilePath = new ConfigurationFilePath(false, null, this.ConfigurationPath, this.InstrumentSettingsFile);
					string configFileFullPath = configFilePath.GetConfigurationFileFullPath();
					this.instrumentSettings = new FileConfigurationSource(configFileFullPath);
				}
				return this.instrumentSettings;
			}
		}

		/// <summary>
		/// Gets/Sets the instrument Name.
		/// </summary>
		public string InstrumentDisplayName
		{
			get
			{
				return this.instrumentName;
			}
			set
			{
				this.instrumentName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the instrument Id.
		/// </summary>
		public string InstrumentId
		{
			get
			{
				return this.instrumentId;
			}
			set
			{
				this.instrumentId = value;
			}
		}

		/// <summary>
		/// Gets/Sets the instrument type.
		/// </summary>
		public string InstrumentType
		{
			get
			{
				return this.instrumentType;
			}
			set
			{
				this.instrumentType = value;
			}
		}

		/// <summary>
		/// Gets/Sets the instrument configuration file.
		/// </summary>
		public string InstrumentConfigFile
		{
			get
			{
				return this.instrumentConfigFile;
			}
			set
			{
				this.instrumentConfigFile = value;
			}
		}

		/// <summary>
		/// Gets/Sets the instrument assembly info.
		/// </summary>
		public string InstrumentAssembly
		{
			get
			{
				return this.instrumentAssembly;
			}
			set
			{
				this.instrumentAssembly =  value;
			}
		}

        public XmlNode XmlNode
        {
            get 
            { 
                return this.xmlNode; 
            }
            set 
            { 
                this.xmlNode = value; 
            }
        }
		#endregion

		#region private fields
		private string configurationPath;
		private string hardwareName;
		private string systemType;
		private string hardwareType;
		private string hardwareId;
        private int serialNumber;
		private string instrumentComponentFile;
		private string hardwareAssembly;
		private string instrumentId;
		private string instrumentName;
		private string instrumentType;
		private string instrumentConfigFile;
		private string instrumentAssembly;
        private FileConfigurationSource instrumentSettings = null;
		private string instrumentSettingsFile = "InstrumentSettings.config";
        [NonSerialized]
        private XmlNode xmlNode = null;
		#endregion
	}
}
