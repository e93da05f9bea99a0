/*
 * Builds a RampManager from a ramp configuration XML file. For each RampDevice element it creates,
 * in a fixed order, the device section, the device configuration, a ramp store and the device
 * itself, each through its own factory, then records the file name on the device. An exception
 * from reading the file or from any factory propagates out of the method, so no manager is
 * returned.
 */
using System;
using System.Xml;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public static class RampManagerFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RampManagerFactory));

        public static RampManager MakeRampManager(string fileName,
            HardwareInfo hardwareInformation, HardwareDeviceCollection devices)
        {
            if (null == fileName)
            {
                throw new ArgumentNullException("fileName", "File name is a null reference.");
            }

            if (log.IsInfoEnabled)
            {
                string message = string.Format("Using ramp config file {0}", fileName);
                log.Info(message);
            }

            RampDeviceCollection rampDevices = new RampDeviceCollection();

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched.
            xmlDoc.XmlResolver = null;

            xmlDoc.Load(fileName);

            // GetElementsByTagName finds RampDevice elements at any depth, in document order, and
            // a file with none gives a manager with no devices.
            XmlNodeList rampDeviceNodes = xmlDoc.GetElementsByTagName("RampDevice");
            foreach (XmlNode rampDeviceNode in rampDeviceNodes)
            {
                // make the Ramp Device Configurations.
                RampDeviceSectionBase rampDeviceConfigSection = RampDeviceSectionFactory.MakeRampDeviceSection(hardwareInformation, rampDeviceNode);

                RampDeviceConfiguration rampDeviceConfig = RampDeviceConfigurationFactory.MakeRampDeviceConfiguration(rampDeviceConfigSection.RampDeviceConfiguration);

                // make the Ramp Store
                IRampStore rampStore = RampStoreFactory.MakeRampStore(rampDeviceConfigSection, hardwareInformation, rampDeviceConfig);

                // make the Ramp.
                IRampDevice rampDevice = RampDeviceFactory.MakeRampDevice(
                    rampDeviceConfigSection, hardwareInformation, rampStore, rampDeviceConfig, devices);

                // Every device records the file it came from.
                rampDevice.ConfigurationFileName = fileName;

                rampDevices.Add(rampDevice);
            }

            RampManager rampManager = new RampManager(rampDevices);

            // Set here because the setter is internal, and it is the name that the parameterless
            // Save writes to.
            rampManager.FileName = fileName;

            return rampManager;
        }
    }
}
