/*
 * Loads systemInfo.config files into the static SystemInfo and checks what it accepts. Each test
 * writes its file into its own temp folder and calls SystemInfo.Load, then either reads the loaded
 * entries or matches a fragment of the thrown message. Because SystemInfo is shared by every
 * hardware test, Dispose deletes the folder and reloads the sample system info.
 */
using System;
using System.IO;
using Ellalin.Metrology.Hardware;
using Xunit;

namespace Ellalin.Metrology.Tests.Hardware
{
    /// <summary>
    /// Finding the configured instruments: systemInfo.config, validated against the embedded schema
    /// and upgraded from older versions by the embedded transform.
    /// </summary>
    public class SystemInfoTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own GUID-named folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "systeminfo_" + Guid.NewGuid().ToString("N"));

        public SystemInfoTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
            // Restores the sample entries, since Load replaced the static state with this test's
            // file.
            HardwareTestConfig.LoadSystemInfo();
        }

        private string Write(string content)
        {
            string file = Path.Combine(folder, "systemInfo.config");
            File.WriteAllText(file, content);
            return file;
        }

        /// <summary>
        /// One Hardware entry with id B1, single-quoted so it fits inside the C# string; each test
        /// wraps it in its own configuration element.
        /// </summary>
        private const string Entries =
            "<SystemInfo><ConfigurationPath>cfg</ConfigurationPath><HardwareGroup>" +
            "<Hardware ConfigurationPath='cfg' HardwareName='Bench' SystemType='Sample' HardwareType='Core' HardwareID='B1' HardwareConfigFile='b.config' SerialNumber='7'/>" +
            "</HardwareGroup></SystemInfo>";

        [Fact]
        public void LoadsTheSampleInstrumentEntry()
        {
            HardwareTestConfig.LoadSystemInfo();

            HardwareInfo info = SystemInfo.HardwareInfoCollection.GetHardwareInfoById(HardwareTestConfig.HardwareId);
            Assert.Equal("Can", info.HardwareType);
            Assert.Equal(Path.Combine(HardwareTestConfig.Root, "config"), info.ConfigurationPath);
            Assert.True(File.Exists(info.GetInstrumentComponentFullPath()));
        }

        [Fact]
        public void UpgradesAnOlderFileAndWritesItBack()
        {
            string file = Write("<configuration version='0.9.0.0'>" + Entries + "</configuration>");

            SystemInfo.Load(file);

            Assert.Equal("B1", SystemInfo.HardwareInfoCollection[0].HardwareId);
            Assert.Equal("cfg", SystemInfo.ConfigurationPath);
            Assert.Contains("version=\"1.0.0.0\"", File.ReadAllText(file));
        }

        [Fact]
        public void RefusesAnOlderFileTheTransformCannotUpgrade()
        {
            // A 0.9 file with no SystemInfo element, which the transform cannot turn into a file
            // the loader accepts.
            string file = Write("<configuration version='0.9.0.0'><Other/></configuration>");

            Exception e = Assert.Throws<Exception>(() => SystemInfo.Load(file));
            Assert.Contains("Can not convert", e.Message);
        }

        [Fact]
        public void RefusesANewerFile()
        {
            string file = Write("<configuration version='2.0.0.0' xmlns='http://www.ellalin.com/metrology/systeminfo1000'>" + Entries + "</configuration>");

            Exception e = Assert.Throws<Exception>(() => SystemInfo.Load(file));
            Assert.Contains("more recent version", e.Message);
        }

        [Fact]
        public void RefusesAFileTheSchemaRejects()
        {
            // Dropping HardwareID, with its leading space, leaves a Hardware element the schema
            // rejects while the rest stays well formed.
            string file = Write("<configuration version='1.0.0.0' xmlns='http://www.ellalin.com/metrology/systeminfo1000'>" +
                                Entries.Replace(" HardwareID='B1'", string.Empty) + "</configuration>");

            Exception e = Assert.Throws<Exception>(() => SystemInfo.Load(file));
            Assert.Contains("error in formatting", e.Message);
        }
    }
}
