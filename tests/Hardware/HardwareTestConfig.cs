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
    /// A copy of config/ in a folder of its own, loaded as the system information (its relative
    /// paths start in that folder); deleted afterwards, when the sample is loaded again.
    /// </summary>
    public sealed class ConfigCopy : System.IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "config_" + Guid.NewGuid().ToString("N"));

        public ConfigCopy()
        {
            foreach (string file in Directory.GetFiles(Path.Combine(HardwareTestConfig.Root, "config"), "*", SearchOption.AllDirectories))
            {
                string copy = Folder + file.Substring(HardwareTestConfig.Root.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Directory.SetCurrentDirectory(Folder);
            SystemInfo.Load(Path.Combine(Folder, "config", "systemInfo.config"));
        }

        public void Dispose()
        {
            HardwareTestConfig.LoadSystemInfo();
            Directory.Delete(Folder, true);
        }
    }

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
