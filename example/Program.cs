using System;
using System.IO;
using Ellalin.Metrology.Hardware;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Example
{
    /// <summary>
    /// Loads systemInfo.config (first argument, default config/systemInfo.config), makes the
    /// hardware of its first entry, initializes it, prints each device with its state and shuts
    /// the hardware down.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string systemInfoFile = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("config", "systemInfo.config"));
            // Relative paths in the system information are taken from the folder above config/.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Path.GetDirectoryName(systemInfoFile)));
            SystemInfo.Load(systemInfoFile);
            HardwareInfo info = SystemInfo.HardwareInfoCollection[0];
            Console.WriteLine("Hardware {0} ({1}) from {2}", info.HardwareId, info.HardwareDisplayName, systemInfoFile);

            using (InstrumentHardware hardware = InstrumentHardwareBuilder.MakeHardware(info.HardwareId))
            {
                hardware.Initialize();
                Console.WriteLine("Hardware state: {0}", hardware.State);
                foreach (IHardwareDevice device in hardware.Devices)
                {
                    Console.WriteLine("  {0,-24} {1,-28} {2}", device.DeviceIdString, device.GetType().Name, device.HardwareDeviceState);
                }
                hardware.Shutdown();
                Console.WriteLine("Hardware state: {0}", hardware.State);
            }
            return 0;
        }
    }
}
