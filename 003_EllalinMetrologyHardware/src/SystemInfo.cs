using System;
using System.IO;
using Ellalin.Metrology.Common;
using Ellalin.Metrology.Common.Factory;
using Ellalin.Metrology.Common.Logging;
using Ellalin.Metrology.Common.Settings;
using Ellalin.Metrology.Instrument.Interfaces.Component;

namespace Ellalin.Metrology.Hardware
{
    /// <summary>
    /// SystemInfo
    /// </summary>
    public static class SystemInfo
    {
        private static SystemInfoImplementation systemInfo;

        static SystemInfo()
        {
            LoadImplementation();
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public static void Save()
        {
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public static void Load()
        {
            LoadImplementation();
        }

        /// <summary>
        /// Loads the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public static void Load(string fileName)
        {
            LoadImplementation(fileName);
        }

        private static void LoadImplementation()
        {
            systemInfo = new SystemInfoImplementation();
            try
            {
                systemInfo.Load();
            }
            catch (FileNotFoundException)
            {
                // This is bound to happen during software development, so it is not logged.
                systemInfo = null;
            }
        }

        private static void LoadImplementation(string fileName)
        {
            systemInfo = new SystemInfoImplementation();
            try
            {
                systemInfo.Load(fileName);
            }
            catch (FileNotFoundException)
            {
                // This is bound to happen during software development, so it is not logged.
                systemInfo = null;
            }
        }

        /// <summary>
        /// The Configuration Path contains the file paths for all configuration files.
        /// Does not include the file name.
        /// The file path must be set before loading.
        /// The next time the set is called the new file path can be used to load
        /// a set of new configuration files.
        /// </summary>
        /// <value></value>
        public static string ConfigurationPath
        {
            get
            {
                if (systemInfo != null)
                {
                    return systemInfo.ConfigurationPath;
                }
                else
                {
                    return String.Empty;
                }
            }
            set
            {
                if (systemInfo != null)
                {
                    systemInfo.ConfigurationPath = value;
                }
            }
        }

        /// <summary>
        /// Gets the hardware info collection.
        /// </summary>
        /// <value>The hardware info collection.</value>
        public static HardwareInfoCollection HardwareInfoCollection
        {
            get
            {
                return systemInfo != null ? systemInfo.HardwareInfoCollection : null;
            }
        }
    }
}
