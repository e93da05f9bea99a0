using System;

using Ellalin.Metrology.Hardware.Ramping.Configuration;
using Ellalin.Metrology.Common.Logging;

namespace Ellalin.Metrology.Hardware.Ramping
{
    public static class RampStoreFactory
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(RampStoreFactory));

        #endregion

        
        #region Methods

        /// <summary>
        /// Factory method that creates a ramp store based on information in the
        /// ramp store configuration section.
        /// </summary>
        /// <param name="configSection"></param>
        /// <param name="hardwareInformation"></param>
        /// <param name="rampConfiguration"></param>
        /// <returns>The created ramp store. Null if no ramp store should be created.</returns>
        public static IRampStore MakeRampStore(
            RampDeviceSectionBase configSection, 
            HardwareInfo hardwareInformation, 
            RampDeviceConfiguration rampConfiguration)
        {
            RampStoreSectionBase rampStoreSection = configSection.RampStore;

            if (log.IsDebugEnabled)
            {
                string message = string.Format("MakeRampStore of type {0}.", rampStoreSection.StoreType);
                log.Debug(message);
            }

            // No ramp store has been specified.
            if (string.Compare(rampStoreSection.StoreType, "None", true) == 0)
                return null;

            // Ramp store factory information must be found in the instrument settings.
            RampFactoryConfigurationSection factoryConfigurationSection =
                hardwareInformation.InstrumentSettings.GetSection("RampFactory")
                as RampFactoryConfigurationSection;

            if (factoryConfigurationSection == null)
                throw new RampConfigurationFileException("RampFactory configuration is missing.");

            // Match configuration type to information in the factory information section.
            if (factoryConfigurationSection.Devices[rampStoreSection.StoreType] == null)
                throw new RampConfigurationFileException(
                    string.Format("RampFactory configuration is missing for key {0}.", rampStoreSection.StoreType));
            Type storeType = RampFactoryElement.NameToType(factoryConfigurationSection.Devices[rampStoreSection.StoreType].Store, false);

            return Activator.CreateInstance(storeType,
                new object[] { configSection.ConfigDirectory, hardwareInformation.ConfigurationPath, rampStoreSection, rampConfiguration })
                    as IRampStore;
        }

        #endregion
    }
}
