using System;
using System.Collections.Generic;

using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Hardware.TemperatureSensor
{
    /// <summary>
    /// Static class to manage construction of a TemperatureSensorManager from a configuration section
    /// </summary>
    public static class TemperatureSensorBuilder
    {
        #region members
        /// <summary>
        /// Log to use
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(TemperatureSensorBuilder));

        /// <summary>
        /// The Configuration file path to the section describing how to construct the TemperatureSensorManager
        /// </summary>
        private const string ParamNameTemperatureSensorsSection = @"\TemperatureSensors";

        /// <summary>
        /// The configuration parameter name for the subsection containing device specific settings
        /// </summary>
        private const string ParamNameDeviceSpecificSection = "DeviceSpecificSection";

        /// <summary>
        /// The configuration parameter name for the sensor name
        /// </summary>
        private const string ParamNameSensorName = "SensorName";

        /// <summary>
        /// The configuration parameter name for the sensor object's type
        /// </summary>
        private const string ParamNameSensorType = "SensorType";

        /// <summary>
        /// The configuration parameter name for the enabled flag
        /// </summary>
        private const string ParamNameEnabled = "Enabled";

        /// <summary>
        /// The configuration parameter name for the system sensor section
        /// </summary>
        private const string ParamNameSystemSensorSection = "SystemSensor";

        /// <summary>
        /// The configuration parameter name for the sensors section
        /// </summary>
        private const string ParamNameSensorsSection = "Sensors";

        /// <summary>
        /// The configuration parameter name for the sensor section
        /// </summary>
        private const string ParamNameSensorSection = "Sensor";

        /// <summary>
        /// The default sensor name
        /// </summary>
        private const string DefaultSystemSensorName = "System";

        /// <summary>
        /// The default device type string
        /// </summary>
        private const string DefaultSensorType = "CanTemperatureSensor";

        /// <summary>
        /// The default enabled value
        /// </summary>
        private const string DefaultEnabledValue = "True";

        /// <summary>
        /// The device factory
        /// </summary>
        static ActivationFactory<ITemperatureSensor> temperatureSensorFactory;
        #endregion

        /// <summary>
        /// Constructs a TemperatureSensorManager from a ConfigurationSection
        /// </summary>
        /// <param name="config">The configuration section</param>
        /// <param name="devices">The device collection</param>
        /// <returns>A populated TemperatureSensorManager object</returns>
        public static TemperatureSensorManager BuildTemperatureSensor(ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            ConfigurationSection tempSensorConfig = config.GetSection(ParamNameTemperatureSensorsSection);
            if (object.ReferenceEquals(null, tempSensorConfig))
            {
                if (log.IsDebugEnabled)
                    log.Debug("No temperature sensors can be configured.");

                return null;
            }

            if (log.IsInfoEnabled)
                log.Info("Building TemperatureSensorManager");

            CreateTemperatureSensorDeviceFactory();

            // Handle the system sensor first
            ConfigurationSection systemSensorSection = tempSensorConfig.GetSection(ParamNameSystemSensorSection);
            ITemperatureSensor systemSensor = null;
            if (!object.ReferenceEquals(null, systemSensorSection))
            {
                systemSensor = ConfigureSensor(systemSensorSection, devices);
            }

            // Handle the other sensors
            ConfigurationSection sensorsSection = tempSensorConfig.GetSection(ParamNameSensorsSection);
            Dictionary<string, ITemperatureSensor> sensors = new Dictionary<string, ITemperatureSensor>();
            if (!object.ReferenceEquals(null, sensorsSection))
            {
                foreach (ConfigurationSection sect in sensorsSection.Sections)
                {
                    if (sect.Name.Equals(ParamNameSensorSection, StringComparison.InvariantCulture))
                    {
                        ITemperatureSensor tempSensor = ConfigureSensor(sect, devices);
                        if (tempSensor == null)
                        {
                            continue;
                        }

                        if (!sensors.ContainsKey(tempSensor.DeviceIdString))
                        {
                            sensors.Add(tempSensor.DeviceIdString, tempSensor);
                        }
                        else
                        {
                            if (log.IsErrorEnabled)
                                log.ErrorFormat("Could not add two temperature sensors with the same name [{0}] to the system.", tempSensor.DeviceIdString);
                        }
                    }
                }
            }

            return new TemperatureSensorManager(systemSensor, sensors);
        }

        /// <summary>
        /// Configures the ITemperatureSensor
        /// </summary>
        /// <param name="config">The configuration section</param>
        /// <param name="devices">The device collection</param>
        /// <returns>A populated ITemperatureSensor object</returns>
        private static ITemperatureSensor ConfigureSensor(ConfigurationSection config, HardwareDeviceCollection devices)
        {
            ITemperatureSensor sensor = null;
            string sensorName = config.GetValue(ParamNameSensorName, DefaultSystemSensorName);
            string sensorType = config.GetValue(ParamNameSensorType, DefaultSensorType);
            bool enabled;
            bool.TryParse(config.GetValue(ParamNameEnabled, DefaultEnabledValue), out enabled);
            ConfigurationSection deviceCfgSection = config.GetSection(ParamNameDeviceSpecificSection);

            try
            {
                sensor = temperatureSensorFactory.Make(sensorType, new object[] { config.SectionId, sensorName, enabled, deviceCfgSection, devices });
            }
            catch (ArgumentNullException are)
            {
                if (log.IsErrorEnabled)
                    log.Error("Error making temperature sensor device.", are);
            }
            catch (ActivationFactoryException abe)
            {
                if (log.IsErrorEnabled)
                    log.Error("Error making temperature sensor device.", abe);
            }

            return sensor;
        }

        /// <summary>
        /// Creates the temperature sensor device factory
        /// </summary>
        private static void CreateTemperatureSensorDeviceFactory()
        {
            if (temperatureSensorFactory == null)
            {
                InterfaceTypeConstraint itc = new InterfaceTypeConstraint("Ellalin.Metrology.Hardware.TemperatureSensor.ITemperatureSensor");
                temperatureSensorFactory = new ActivationFactory<ITemperatureSensor>(itc);
                temperatureSensorFactory.Register(typeof(CanTemperatureSensor));
            }
        }
    }
}
