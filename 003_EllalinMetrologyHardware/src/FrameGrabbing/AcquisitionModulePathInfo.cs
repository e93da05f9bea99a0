namespace Ellalin.Metrology.Hardware.FrameGrabbing
{
    /// <summary>
    /// The files of one acquisition module: its dll, its configuration file, and the folders
    /// they are found in.
    /// </summary>
    public class AcquisitionModulePathInfo
    {
        public AcquisitionModulePathInfo(string dllFileName, string configFileName)
            : this(dllFileName, configFileName, string.Empty, string.Empty)
        {
        }

        public AcquisitionModulePathInfo(string dllFileName, string configFileName, string configurationPath, string devPath)
        {
            DllFileName = dllFileName;
            ConfigFileName = configFileName;
            ConfigurationPath = configurationPath;
            DevPath = devPath;
        }

        public string DllFileName { get; set; }

        public string ConfigFileName { get; set; }

        public string ConfigurationPath { get; private set; }

        public string DevPath { get; private set; }
    }
}
