namespace Ellalin.Metrology.Hardware.PressureSensor
{
    using System;
    using System.Collections.Generic;
    using Ellalin.Metrology.Common.Factory;
    using Ellalin.Metrology.Common.Logging;
    using Ellalin.Metrology.Common.Settings;
    using Ellalin.Metrology.Instrument.Interfaces.Component;

    /// <summary>
    /// Use the PressureSensorBuilder class to configure a 
    /// PressureSensorManger instance. This is the preferred 
    /// way to set up a device that is described in a configuration 
    /// file.
    /// </summary>
    public static class PressureSensorBuilder {

        /// <summary>
        /// Name of the configuration section containing configuration data 
        /// for pressure sensor devices that the host can control.
        /// </summary>
        private const string ParamNamePressureSensorsSection = @"\PressureSensors";
        /// <summary>
        /// Name of the configuration section that contains configuration 
        /// data for a specific type of pressure sensor.
        /// </summary>
        private const string ParamNameDeviceSpecificSection = "DeviceSpecificSection";
        /// <summary>
        /// Name of the display name configuration setting of a pressure sensor.
        /// </summary>
        private const string ParamNameSensorName = "SensorName";
        /// <summary>
        /// Name of the sensor type configuration setting of a pressure sensor.
        /// </summary>
        private const string ParamNameSensorType = "SensorType";
        /// <summary>
        /// Name of the enabled setting of the named pressure sensor.
        /// </summary>
        private const string ParamNameEnabled = "Enabled";
        /// <summary>
        /// Name of the configuration section containing configuration data    
        /// for system pressure sensor devices that the host can control.
        /// </summary>
        private const string ParamNameSystemSensorSection = "SystemSensor";
        /// <summary>
        /// Name of the configuration section containing configuration data for
        /// individual pressure sensor devices that the host can control.
        /// </summary>
        private const string ParamNameSensorsSection = "Sensors";
        /// <summary>
        /// Name of the configuration section containing the configuration data
        /// for an individual pressure sensor device that the host can control.
        /// </summary>
        private const string ParamNameSensorSection = "Sensor";
        /// <summary>
        /// The name of the default system pressure sensor
        /// </summary>
        private const string DefaultSystemSensorName = "System";
        /// <summary>
        /// Default value for the enabled state of a pressure sensor.
        /// </summary>
        private const string DefaultEnabledValue = "True";
        /// <summary>
        /// Default type name for a pressure sensor.
        /// </summary>
        private const string DefaultSensorType = "DS401PressureSensor";

        /// <summary>
        /// The pressure sensor factory
        /// </summary>
        private static ActivationFactory<IPressureSensor> pressureSensorFactory;

        /// <summary>
        /// Logger object used to hold log messages.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(PressureSensorBuilder));

        /// <summary>
        /// Configures the pressure sensor object model based on the
        /// given parameters.
        /// </summary>
        /// <param name="config">
        /// Configuration data that should be used to control the build 
        /// process
        /// </param>
        /// <param name="devices">
        /// Collection of devices used by this instrument.
        /// </param>
        /// <returns>
        /// Returns a <see cref="PressureSensorManager"/> object containing all enabled
        /// pressure sensor drivers.
        /// </returns>
        public static PressureSensorManager BuildPressureSensor(ConfigurationSettings config, HardwareDeviceCollection devices)
        {
            // Get the configuration section containing all the pressure sensors
            ConfigurationSection psConfig = config.GetSection(ParamNamePressureSensorsSection);

            // If no settings are specified, then this is it.
            if (object.ReferenceEquals(null, psConfig))
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("No pressure sensors can be configured.");
                }
                return null;
            }

            if (log.IsInfoEnabled)
            {
                log.Info("Building PressureSensorManager");
            }

            CreatePressureSensorDeviceFactory();

            // Get the system pressure sensor
            ConfigurationSection sysSensorSection = psConfig.GetSection(ParamNameSystemSensorSection);
            IPressureSensor systemSensor = null;
            if (!object.ReferenceEquals(null, sysSensorSection))
            {
                systemSensor = ConfigureSensor(sysSensorSection, devices);
            }

            // Get the individual pressure sensors
            ConfigurationSection sensorSection = psConfig.GetSection(ParamNameSensorsSection);
            Dictionary<string, IPressureSensor> sensors = new Dictionary<string, IPressureSensor>();
            if (!object.ReferenceEquals(null, sensorSection))
            {
                IPressureSensor sensor;
                foreach (ConfigurationSection pressureSection in sensorSection.Sections)
                {
                    if (pressureSection.Name.Equals(ParamNameSensorSection, StringComparison.InvariantCulture))
                    {
                        sensor = ConfigureSensor(pressureSection, devices);
                        if (object.ReferenceEquals(null, sensor))
                        {
                            continue;
                        }

                        if (!sensors.ContainsKey(sensor.DeviceIdString))
                        {
                            sensors.Add(sensor.DeviceIdString, sensor);
                        }
                        else
                        {
                            if (log.IsErrorEnabled)
                            {
                                log.ErrorFormat("Could not add two pressure sensors with the same name [{0}] to the system.", sensor.DeviceIdString);
                            }
                        }
                    }
                }

            }
            return new PressureSensorManager(systemSensor, sensors);
        }

        /// <summary>
        /// Configures an enabled pressure sensor with the given settings or returns null.
        /// </summary>
        /// <param name="config">
        /// The configuration object that describes the pressure sensor.
        /// </param>
        /// <param name="devices">
        /// the device collection representing hardware used by the instrument software.
        /// </param>
        /// <returns>
        /// Returns a IPressureSensor device that reflects the service provided.
        /// </returns>
        private static IPressureSensor ConfigureSensor(ConfigurationSection config, HardwareDeviceCollection devices)
        {
            IPressureSensor sensor = null;

            string name = config.GetValue(ParamNameSensorName, DefaultSystemSensorName);
            string sensorType = config.GetValue(ParamNameSensorType, DefaultSensorType);

            bool isEnabled;
            bool.TryParse(config.GetValue(ParamNameEnabled, DefaultEnabledValue), out isEnabled);

            ConfigurationSection deviceSpecificSettings = config.GetSection(ParamNameDeviceSpecificSection);

            try
            {
                sensor = pressureSensorFactory.Make(sensorType, config.SectionId, name, isEnabled, deviceSpecificSettings, devices);
            }
            catch (ArgumentNullException ane)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error making pressure sensor device.", ane);
                }
            }
            catch (InvalidCastException ice)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error making pressure sensor device.", ice);
                }
            }
            catch (ActivationFactoryException afex)
            {
                if (log.IsErrorEnabled)
                {
                    log.Error("Error making pressure sensor device.", afex);
                }
            }

            return sensor;
        }

        /// <summary>
        /// Creates, registers and configures an activation factory for all the pressure sensor types supported
        /// by this library.
        /// </summary>
        private static void CreatePressureSensorDeviceFactory()
        {
            if (object.ReferenceEquals(null, pressureSensorFactory))
            {
                InterfaceTypeConstraint interfaceConstraint = new InterfaceTypeConstraint(typeof(IPressureSensor).FullName);
                pressureSensorFactory = new ActivationFactory<IPressureSensor>(new ITypeConstraint[] { interfaceConstraint });
                //// Register all the pressure sensor types available.
                pressureSensorFactory.Register(typeof(DS401PressureSensor));
            }
        }
    }
}
