/*
 * Creates a ramp device. It looks up the section's RampDeviceType in the RampFactory section of
 * the instrument settings and creates the type named there through reflection. A missing section
 * or key and any creation failure surface as RampConfigurationFileException.
 */
using System;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Instrument.Interfaces.Component;
namespace Ellalin.Metrology.Hardware.Ramping
{
    public sealed class RampDeviceFactory
    {
        //our logger
        private static readonly ILog log = LogManager.GetLogger(typeof(RampDeviceFactory));

        private RampDeviceFactory()
        {
        }

        public static IRampDevice MakeRampDevice(RampDeviceSectionBase configSection, HardwareInfo hardwareInformation,
            IRampStore rampStore, RampDeviceConfiguration rampDeviceConfig, HardwareDeviceCollection devices)
        {

            if (log.IsDebugEnabled)
            {
                string message = string.Format("MakeRampDevice of type {0}.", configSection.RampDeviceType);
                log.Debug(message);
            }

            string rampFactorySection = "RampFactory";
            // The as cast gives null both when GetSection returns null and when it returns some
            // other section type; either way the exception below is thrown.
            RampFactoryConfigurationSection factoryConfig = hardwareInformation.InstrumentSettings.GetSection(rampFactorySection) as
                RampFactoryConfigurationSection;

            if (null == factoryConfig)
            {
                throw new RampConfigurationFileException("RampFactory configuration is missing.");
            }

            if (null == factoryConfig.Devices[configSection.RampDeviceType])
            {
                throw new RampConfigurationFileException(string.Format("RampFactory configuration is missing for key {0}.", configSection.RampDeviceType));
            }

            // throwException is false, so a type name that cannot be resolved gives null here;
            // CreateInstance then fails, and that failure is wrapped like any other creation
            // error.
            Type type = RampFactoryElement.NameToType(factoryConfig.Devices[configSection.RampDeviceType].Type, false);

            IRampDevice creation = null;

            try
            {
                // The device class needs a public constructor that takes the config section, ramp
                // store, device configuration and device collection in that order; a created
                // object that is not an IRampDevice is returned as null.
                creation = Activator.CreateInstance(type, new object[] { configSection, rampStore, rampDeviceConfig, devices }) as IRampDevice;                
            }
            catch(Exception x)
            {
                // The inner exception's message is preferred, so an error thrown inside the device
                // constructor, which reflection wraps, is the one the message shows.
                throw new RampConfigurationFileException("Unable to make ramp device, " + (x.InnerException ?? x).Message, x);
            }

            return creation;

        }
    }
}
