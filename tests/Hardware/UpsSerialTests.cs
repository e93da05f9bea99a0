using System;
using System.Collections.Generic;
using System.IO;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Hardware.Ups;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// The UPS monitor InstrumentHardwareBuilder makes for a Tripp Lite UPS device, polling the UPS
    /// stand-in (stubs/TrippLiteUps) over a pseudo-terminal pair. Mono opens the pseudo-terminal
    /// only with the modem-line stand-in preloaded, as .ci/run does.
    /// </summary>
    public class UpsSerialTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ups_" + Guid.NewGuid().ToString("N"));
        private readonly TrippLiteUpsSimulator ups = new TrippLiteUpsSimulator();

        public UpsSerialTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            ups.Dispose();
            Directory.Delete(folder, true);
            HardwareTestConfig.LoadSystemInfo();
        }

        /// <summary>
        /// Makes and initializes hardware whose component file holds only the UPS device of the type.
        /// </summary>
        private InstrumentHardware MakeHardware(string deviceType)
        {
            File.WriteAllText(Path.Combine(folder, "Ups.config"),
                "<Configuration><Section name='UpsDevice'><Key name='PollingInterval' value='50'/>" +
                "<Section name='Device'><Key name='DeviceType' value='" + deviceType + "'/>" +
                "<Section name='Comm'><Key name='PortName' value='" + ups.PortName + "'/><Key name='BaudRate' value='1200'/></Section>" +
                "</Section></Section></Configuration>");
            string systemInfo = Path.Combine(folder, "systemInfo.config");
            File.WriteAllText(systemInfo,
                "<configuration version='1.0.0.0' xmlns='http://www.ellalin.com/metrology/systeminfo1000'><SystemInfo>" +
                "<ConfigurationPath>" + folder + "</ConfigurationPath><HardwareGroup>" +
                "<Hardware ConfigurationPath='" + folder + "' HardwareName='UPS' SystemType='Sample' HardwareType='Core' HardwareID='Ups' HardwareConfigFile='Ups.config' SerialNumber='1'/>" +
                "</HardwareGroup></SystemInfo></configuration>");
            SystemInfo.Load(systemInfo);
            InstrumentHardware hardware = InstrumentHardwareBuilder.MakeHardware("Ups");
            hardware.Initialize();
            return hardware;
        }

        /// <summary>
        /// Monitors the UPS while it runs on AC, then on battery, and returns the power sources the
        /// monitor reported.
        /// </summary>
        private PowerSource[] MonitorPowerFailure(string deviceType)
        {
            List<PowerSource> changes = new List<PowerSource>();
            PowerSource[] reported;
            using (InstrumentHardware hardware = MakeHardware(deviceType))
            {
                UpsMonitor monitor = hardware.UpsMonitor;
                monitor.PowerSourceChanged += (s, e) => { lock (changes) changes.Add(e.Source); };
                monitor.StartMonitoring();
                DeviceJobsTests.WaitFor(() => monitor.PowerSource == PowerSource.AC);
                ups.OnBattery = true;
                DeviceJobsTests.WaitFor(() => monitor.PowerSource == PowerSource.Battery);
                // Taken before stopping: a poll still running when monitoring stops reports AC.
                lock (changes) reported = changes.ToArray();
                monitor.StopMonitoring();

                Assert.True(monitor.IsBatteryBackupEnabled());
                ((IDisposable)monitor.UpsDevice).Dispose();
                monitor.Dispose();
            }
            return reported;
        }

        [Fact]
        public void CS1DeviceReportsTheUpsGoingOnBattery()
        {
            Assert.Equal(new[] { PowerSource.AC, PowerSource.Battery }, MonitorPowerFailure("TrippLiteCS1"));
        }

        [Fact]
        public void CS2DeviceReportsTheUpsGoingOnBattery()
        {
            Assert.Equal(new[] { PowerSource.AC, PowerSource.Battery }, MonitorPowerFailure("TrippLiteCS2"));
        }
    }
}
