/*
 * Holds the ramp devices built from one ramp configuration file and works on them as a group.
 * Initialize starts each device and then aborts it. Save turns every device back into a
 * configuration section and writes the resulting file, and Load checks that the configured file
 * can be read as a RampConfigurationFile. RampManagerFactory sets the file name through the
 * internal FileName setter, and the parameterless Save and Load use that name.
 */
using System.Xml;
using System.Xml.Serialization;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
namespace Ellalin.Metrology.Hardware.Ramping
{
    public class RampManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RampManager));

        private string configurationFileName;
        private RampDeviceCollection rampDevices;

        public RampManager()
        {
            configurationFileName = string.Empty;
            rampDevices = new RampDeviceCollection();
        }


        public RampManager(RampConfigurationFile configFile)
            : this()
        {
        }


        public RampManager(RampDeviceCollection rampDevices)
            : this()
        {
            // Replaces the empty collection made by the default constructor with the one the
            // caller passed.
            this.rampDevices = rampDevices;
        }



        /// <summary>
        /// Each device is initialized and then aborted, in collection order; an exception from one
        /// device stops the loop for the devices after it.
        /// </summary>
        public void Initialize()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Ramp manager initializing.");
            }
            foreach (IRampDevice rampDevice in rampDevices)
            {
                rampDevice.Initialize();
                rampDevice.Abort();
            }
        }


        public void Save()
        {
            // Uses the name set through FileName, which stays empty for a manager not built by
            // RampManagerFactory.
            Save(configurationFileName);
        }


        /// <summary>
        /// The whole file is rebuilt from the current devices and written under the given name; the
        /// stored FileName does not change.
        /// </summary>
        public void Save(string fileName)
        {
            RampConfigurationFile rampFile = ToConfigurationFile();
            rampFile.FileName = fileName;
            rampFile.Save();
        }


        /// <summary>
        /// Opens the configured file with no XmlResolver and throws RampConfigurationFileException
        /// when XmlSerializer.CanDeserialize reports that the reader is not positioned at content
        /// the RampConfigurationFile serializer can read.
        /// </summary>
        public virtual void Load()
        {
            XmlSerializer xs = new XmlSerializer(typeof(RampConfigurationFile));
            xs.UnknownNode += LoadUnknownNode;
            xs.UnknownElement += LoadUnknownElement;

            using (XmlTextReader reader = new XmlTextReader(configurationFileName))
            {
                reader.XmlResolver = null;
                if (false == xs.CanDeserialize(reader))
                {
                    throw new RampConfigurationFileException("Invalid configuration file, " + configurationFileName);
                }
            }
        }


        private static void LoadUnknownNode(object sender, XmlNodeEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(e.NodeType.ToString());
            }
        }


        private static void LoadUnknownElement(object sender, XmlElementEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(e.Element.ToString());
            }
        }


        /// <summary>
        /// Builds a new file with one section for each device, made by that device's
        /// ToRampDeviceSection, in collection order.
        /// </summary>
        private RampConfigurationFile ToConfigurationFile()
        {
            RampConfigurationFile configFile = new RampConfigurationFile();
            RampDeviceSectionBase[] rampDeviceSections = new RampDeviceSectionBase[rampDevices.Count];
            int index = 0;
            foreach (IRampDevice rampDevice in rampDevices)
            {
                RampDeviceSectionBase rampDeviceSection = rampDevice.ToRampDeviceSection();
                rampDeviceSections[index] = rampDeviceSection;
                index++;
            }

            configFile.RampDevices = rampDeviceSections;
            return configFile;
        }

        public RampDeviceCollection RampDevices
        {
            get { return rampDevices; }
        }

        public string FileName
        {
            get
            {
                return configurationFileName;
            }
            // Only code in this assembly, such as RampManagerFactory, can set the name that Save
            // and Load use.
            internal set
            {
                configurationFileName = value;
            }
        }
    }
}
