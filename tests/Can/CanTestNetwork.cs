using System;
using System.IO;
using Ellalin.Metrology.Can.Network;
using Ellalin.Metrology.Common.Settings;
using Xunit;

namespace Ellalin.Metrology.Tests.Can
{
    /// <summary>
    /// Finds the sample configuration (config/Can) and builds CAN networks from it.
    /// </summary>
    internal static class CanTestNetwork
    {
        public const string VirtualConfig = "CanNetwork.config";
        public const string EllalinCanConfig = "CanNetwork.EllalinCan.config";

        /// <summary>
        /// The configuration folder: the nearest folder named config/Can above the test assembly.
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(typeof(CanTestNetwork).Assembly.Location));
                while (dir != null)
                {
                    string candidate = Path.Combine(Path.Combine(dir.FullName, "config"), "Can");
                    if (File.Exists(Path.Combine(candidate, VirtualConfig)))
                    {
                        return candidate;
                    }
                    dir = dir.Parent;
                }
                throw new DirectoryNotFoundException("Sample configuration config/Can not found.");
            }
        }

        /// <summary>
        /// The CAN network section of a sample configuration file.
        /// </summary>
        public static ConfigurationSection NetworkSection(string fileName)
        {
            ConfigurationSettings settings = new ConfigurationSettings(Path.Combine(ConfigPath, fileName));
            return settings.GetSection(@"Can\Network");
        }

        /// <summary>
        /// The CAN network section of a sample configuration file after replacing text in it
        /// (written to a temporary file that is deleted again).
        /// </summary>
        public static ConfigurationSection NetworkSection(string fileName, string oldText, string newText)
        {
            string text = File.ReadAllText(Path.Combine(ConfigPath, fileName));
            Assert.Contains(oldText, text);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            try
            {
                File.WriteAllText(path, text.Replace(oldText, newText));
                return new ConfigurationSettings(path).GetSection(@"Can\Network");
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Builds a network from the given network section, with the sample DCFs.
        /// </summary>
        public static CanOpenNetwork Make(ConfigurationSection networkSection)
        {
            return CanOpenNetworkFactory.MakeCanOpenNetwork(networkSection, Path.GetDirectoryName(ConfigPath));
        }

        /// <summary>
        /// Builds the network of the sample configuration as the instrument does: by the factory,
        /// with the configuration folder (holding Dcf/) as its path.
        /// </summary>
        public static CanOpenNetwork Make(string fileName)
        {
            return Make(NetworkSection(fileName));
        }
    }
}
