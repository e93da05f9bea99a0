/*
 * Checks that pressure and temperature sensors come from the component file. Each test copies the
 * configuration and splices sensor sections into Instrument.config just inside the opening
 * PressureSensors and TemperatureSensors sections. It then builds, initializes, reads and shuts
 * down the hardware. The first test gives each sensor a device and a register or channel and
 * expects its own reading. The second gives sensors no device section or an unknown node, and
 * expects NaN for those while the manager still answers the system reading.
 */
using System.IO;
using Ellalin.Metrology.Analysis.Interop;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.PressureSensor;
using Ellalin.Metrology.Hardware.TemperatureSensor;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// Pressure and temperature sensors named in the component file, each read by its configured id
    /// through the sensor managers the builder makes.
    /// </summary>
    public class SensorTests
    {
        [Fact]
        public void ReadsEachNamedSensorByItsConfiguredId()
        {
            using (ConfigCopy copy = new ConfigCopy())
            {
                string file = Path.Combine(copy.Folder, "config", "Instrument", "Instrument.config");
                // Replace inserts the new sections only where the file's text matches the opening
                // tag exactly; otherwise the file is written back unchanged and the sensors are
                // never configured.
                File.WriteAllText(file, File.ReadAllText(file)
                    .Replace("<Section name=\"PressureSensors\">", "<Section name=\"PressureSensors\"><Section name=\"Sensors\">" +
                        "<Section name=\"Sensor\" id=\"Cabinet\"><Key name=\"SensorName\" value=\"Cabinet\"/><Section name=\"DeviceSpecificSection\"><Key name=\"DS401NodeID\" value=\"DS401\"/><Key name=\"RegisterOffset\" value=\"900\"/></Section></Section>" +
                        "<Section name=\"Sensor\" id=\"Chamber\"><Key name=\"SensorName\" value=\"Chamber\"/><Section name=\"DeviceSpecificSection\"><Key name=\"DS401NodeID\" value=\"DS401\"/><Key name=\"RegisterOffset\" value=\"1000\"/></Section></Section></Section>")
                    .Replace("<Section name=\"TemperatureSensors\">", "<Section name=\"TemperatureSensors\"><Section name=\"Sensors\">" +
                        "<Section name=\"Sensor\" id=\"Stage\"><Key name=\"SensorName\" value=\"Stage\"/><Section name=\"DeviceSpecificSection\"><Key name=\"NodeId\" value=\"TempSensor\"/><Key name=\"TempChannel\" value=\"2\"/></Section></Section></Section>"));

                using (InstrumentHardware hardware = InstrumentHardwareBuilder.MakeHardware(HardwareTestConfig.HardwareId))
                {
                    hardware.Initialize();
                    PressureSensorManager pressure = hardware.PressureSensorManager;
                    TemperatureSensorManager temperature = hardware.TemperatureSensorManager;

                    // Each pressure reading equals its sensor's RegisterOffset, 900 and 1000, so a
                    // sensor that read another sensor's register would fail here.
                    Assert.Equal(900.0, pressure.GetCurrentReadingForSensor("Cabinet", Unit.Millibar), 6);
                    Assert.Equal(1000.0, pressure.GetCurrentReadingForSensor("Chamber", Unit.Millibar), 6);
                    Assert.Equal(20.0, temperature.GetCurrentReadingForSensor("Stage", Unit.Celsius), 6);
                    hardware.Shutdown();
                }
            }
        }

        [Fact]
        public void LeavesSensorsWithoutTheirDeviceUnreadAndBuildsTheOthers()
        {
            using (ConfigCopy copy = new ConfigCopy())
            {
                string file = Path.Combine(copy.Folder, "config", "Instrument", "Instrument.config");
                // Gauge has no device section at all, while Cabinet and Stage name NoNode instead
                // of a node the sample network has.
                File.WriteAllText(file, File.ReadAllText(file)
                    .Replace("<Section name=\"PressureSensors\">", "<Section name=\"PressureSensors\"><Section name=\"Sensors\">" +
                        "<Section name=\"Sensor\" id=\"Gauge\"><Key name=\"SensorType\" value=\"Gauge\"/></Section>" +
                        "<Section name=\"Sensor\" id=\"Cabinet\"><Section name=\"DeviceSpecificSection\"><Key name=\"DS401NodeID\" value=\"NoNode\"/></Section></Section></Section>")
                    .Replace("<Section name=\"TemperatureSensors\">", "<Section name=\"TemperatureSensors\"><Section name=\"Sensors\">" +
                        "<Section name=\"Sensor\" id=\"Stage\"><Section name=\"DeviceSpecificSection\"><Key name=\"NodeId\" value=\"NoNode\"/></Section></Section></Section>"));

                using (InstrumentHardware hardware = InstrumentHardwareBuilder.MakeHardware(HardwareTestConfig.HardwareId))
                {
                    hardware.Initialize();
                    PressureSensorManager pressure = hardware.PressureSensorManager;

                    // Sensors whose device cannot be found are still known by id and read NaN
                    // instead of throwing.
                    Assert.True(double.IsNaN(pressure.GetCurrentReadingForSensor("Cabinet", Unit.Millibar)));
                    Assert.True(double.IsNaN(hardware.TemperatureSensorManager.GetCurrentReadingForSensor("Stage", Unit.Celsius)));
                    // The system reading is still a number, so the unusable entries did not stop
                    // the pressure manager from being built.
                    Assert.False(double.IsNaN(pressure.GetCurrentSystemSensorReading(Unit.Millibar)));
                    hardware.Shutdown();
                }
            }
        }
    }
}
