using System;
using System.IO;
using Ellalin.Metrology.Hardware;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// The sample configuration (config/systemInfo.config, found above the test assembly) and the
    /// instrument hardware InstrumentHardwareBuilder makes from it.
    /// </summary>
    internal static class HardwareTestConfig
    {
        public const string HardwareId = "Sample";

        /// <summary>
        /// The folder holding config/: relative paths of the sample configuration start here.
        /// </summary>
        public static string Root
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(HardwareTestConfig).Assembly.Location));
                while (dir != null)
                {
                    if (File.Exists(Path.Combine(Path.Combine(dir.FullName, "config"), "systemInfo.config")))
                    {
                        return dir.FullName;
                    }
                    dir = dir.Parent;
                }
                throw new DirectoryNotFoundException("Sample configuration config/systemInfo.config not found.");
            }
        }

        public static string SystemInfoFile
        {
            get { return Path.Combine(Path.Combine(Root, "config"), "systemInfo.config"); }
        }

        /// <summary>
        /// Loads the sample system information, as the start program does.
        /// </summary>
        public static void LoadSystemInfo()
        {
            Directory.SetCurrentDirectory(Root);
            SystemInfo.Load(SystemInfoFile);
        }

        /// <summary>
        /// Makes the sample instrument hardware through the builder.
        /// </summary>
        public static InstrumentHardware Make()
        {
            LoadSystemInfo();
            return InstrumentHardwareBuilder.MakeHardware(HardwareId);
        }

        /// <summary>
        /// Makes and initializes the sample instrument hardware.
        /// </summary>
        public static InstrumentHardware MakeInitialized()
        {
            InstrumentHardware hardware = Make();
            hardware.Initialize();
            return hardware;
        }
    }
}

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// One initialized sample hardware shared by the tests of a class; shut down afterwards.
    /// </summary>
    public sealed class SampleHardware : System.IDisposable
    {
        public SampleHardware()
        {
            Hardware = HardwareTestConfig.MakeInitialized();
        }

        public Ellalin.Metrology.Hardware.InstrumentHardware Hardware { get; private set; }

        public void Dispose()
        {
            Hardware.Shutdown();
            Hardware.Dispose();
        }
    }
}
